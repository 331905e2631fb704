/*
 * One-way WPF converter from parameter properties to their display strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using UI.Core.Factory.DynamicProperties;

namespace UI.Core.Converters
{
    /// <summary>
    /// Turns a list's properties into a combo box's items: their values as text.
    /// </summary>
    public class ComboBoxItemsSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a sequence of DynamicPropertyBase, null included, gives an empty
            // list; each GetValue result is formatted with the binding's culture.
            return (value as IEnumerable<DynamicPropertyBase> ?? Enumerable.Empty<DynamicPropertyBase>())
                .Select(x => System.Convert.ToString(x.GetValue(), culture))
                .ToList();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: the text list cannot be mapped back.
            throw new NotSupportedException();
        }
    }
}
