using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace UI.Core.Converters
{
    /// <summary>
    /// Collapsed when the value is among the comma-separated values of the parameter, else
    /// Visible.
    /// </summary>
    public class ControlInvisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ControlVisibilityConverter.IsListed(value, parameter as string) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
