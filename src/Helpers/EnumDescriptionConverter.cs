/*
 * Acts as a one-way binding converter that shows an enum value's Description text. It falls back
 * to the member name when the member has no attributes, and returns an empty string whenever the
 * lookup throws.
 */
using CymeLio.Model;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Data;

namespace CymeLio.Helpers
{
    public class EnumDescriptionConverter : IValueConverter
    {
        private string GetEnumDescription(Enum enumObj)
        {
            System.Reflection.FieldInfo fieldInfo = enumObj.GetType().GetField(enumObj.ToString());
            // Only the first attribute is used. If it is not a DescriptionAttribute, the as-cast
            // yields null, and the exception that follows is caught by Convert.
            object[] attribArray = fieldInfo.GetCustomAttributes(false);

            if (attribArray.Length == 0)
            {
                return enumObj.ToString();
            }
            else
            {
                DescriptionAttribute attrib = attribArray[0] as DescriptionAttribute;
                return attrib.Description;
            }
        }

        /// <summary>
        /// A null value, a value that is not an enum, or a value with no member of that name all
        /// throw inside this try, and each case gives "".
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                Enum myEnum = (Enum)value;
                return GetEnumDescription(myEnum);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Returns an empty string for any input.
        /// </summary>
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return String.Empty;
        }
    }
}
