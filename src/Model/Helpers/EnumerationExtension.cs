/*
 * Supplies XAML with the members of an enum type as a list for binding. The constructor stores the
 * type through the EnumType setter, which unwraps a nullable enum and rejects any type that is not
 * an enum. ProvideValue then builds one EnumerationMember for each value that Enum.GetValues
 * returns, pairing the raw value with the text from GetDescription.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Markup;

namespace CymeLio.Model.Helpers
{
    public class EnumerationExtension : MarkupExtension
    {
        private Type _enumType;


        public EnumerationExtension(Type enumType)
        {
            if (enumType == null)
                throw new ArgumentNullException("enumType");

            EnumType = enumType;
        }

        public Type EnumType
        {
            get { return _enumType; }
            private set
            {
                if (_enumType == value)
                    return;

                // Nullable enums are accepted; their underlying enum type is what gets stored.
                var enumType = Nullable.GetUnderlyingType(value) ?? value;

                if (enumType.IsEnum == false)
                    throw new ArgumentException("Type must be an Enum.");

                _enumType = enumType;
            }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var enumValues = Enum.GetValues(EnumType);

            return (from object enumValue in enumValues
                    select new EnumerationMember { Value = enumValue, Description = GetDescription(enumValue) }).ToArray();
        }

        private string GetDescription(object enumValue)
        {
            // Looks up the enum field named by the value and reads its DescriptionAttribute. When
            // the field has no such attribute, the member name is shown, so an undecorated member
            // Foo appears as "Foo".
            var descriptionAttribute = EnumType.GetField(enumValue.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;

            return descriptionAttribute != null ? descriptionAttribute.Description : enumValue.ToString();
        }

        public class EnumerationMember
        {
            public string Description { get; set; }
            public object Value { get; set; }
        }
    }
}
