// Stand-in for the host program's control library (CNCSoftware.Controls): the converters the
// change-at-point tooltip calls.
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Data;

namespace CNCSoftware.Controls.Converters
{
    /// <summary>
    /// Turns an enum value into its description: the string "&lt;EnumType&gt;_&lt;Member&gt;_Description" of
    /// the strongly-typed resource class given as parameter, or null when that class has no such
    /// string.
    /// </summary>
    public class EnumToResxStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not Enum || parameter is not Type resourceType)
            {
                return null;
            }
            var resources = resourceType.GetProperty("ResourceManager", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null) as ResourceManager;
            return resources?.GetString($"{value.GetType().Name}_{value}_Description", culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Formats a double with the number of decimal places given as parameter.
    /// </summary>
    public class DoubleToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not double number)
            {
                return null;
            }
            return parameter is int decimals ? number.ToString("F" + decimals, culture) : number.ToString(culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
