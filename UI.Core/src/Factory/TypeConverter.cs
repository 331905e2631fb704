using System;
using System.Globalization;

namespace UI.Core.Factory
{
    public static class TypeConverter
    {
        /// <summary>
        /// The value as the given type. A null value, or one that does not convert, gives the
        /// type's default: null for a reference type, zero for a number.
        /// </summary>
        public static object Convert(Type type, object value)
        {
            try
            {
                if (value != null)
                {
                    return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
            }

            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }
}
