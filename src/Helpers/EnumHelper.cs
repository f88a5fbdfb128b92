/*
 * Adds the DescriptionAttr extension, which StateFormatted uses to get an enum value's Description
 * text or, when there is none, its member name.
 */
using System.ComponentModel;
using System.Windows.Markup;

namespace CymeLio.Helpers
{
    public static class EnumHelper
    {
        public static string DescriptionAttr<T>(this T source)
        {
            // Assumes that source is a named enum member, because GetField must find a field named
            // by ToString.
            System.Reflection.FieldInfo fi = source.GetType().GetField(source.ToString());

            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(
                typeof(DescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return source.ToString();
        }
    }
}
