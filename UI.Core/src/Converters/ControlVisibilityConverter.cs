using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace UI.Core.Converters
{
    /// <summary>
    /// Visible when the value is among the comma-separated values of the parameter, else
    /// Collapsed. A missing or empty parameter is no rule: Visible.
    /// </summary>
    public class ControlVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var values = parameter as string;
            return string.IsNullOrEmpty(values) || IsListed(value, values) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        internal static bool IsListed(object value, string values)
        {
            var text = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            return (values ?? string.Empty).Split(',').Any(x => string.Equals(x.Trim(), text, StringComparison.Ordinal));
        }
    }
}
