using System;
using System.Globalization;
using System.Windows.Data;

namespace UI.Core.Converters
{
    /// <summary>
    /// Gives Disabled: false when the value is among the comma-separated values of the
    /// parameter, else true.
    /// </summary>
    public class EnableControlConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !ControlVisibilityConverter.IsListed(value, parameter as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
