using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using UI.Core.EventMessenger;

namespace UI.Core.Converters
{
    /// <summary>
    /// Evaluates a whole "id:values" expression joined by AND and OR, AND binding first, against
    /// each id's current value: Visible when it holds, else Collapsed. A term whose id is not an
    /// integer counts as holding.
    /// </summary>
    public class ValueControlVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var expression = (parameter as string ?? string.Empty).Replace(" ", "");
            var holds = expression.Split(new[] { "OR" }, StringSplitOptions.None)
                .Any(group => group.Split(new[] { "AND" }, StringSplitOptions.None).All(TermHolds));

            return holds ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static bool TermHolds(string term)
        {
            var parts = term.Split(':');
            if (!int.TryParse(parts[0], out var id))
            {
                return true;
            }

            return parts.Length > 1 && ControlVisibilityConverter.IsListed(Messenger.Instance.GetValue(id), parts[1]);
        }
    }
}
