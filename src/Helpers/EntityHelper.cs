using System;
using System.IO;
using System.Xml.Serialization;

namespace CymeLio.Helpers
{
    public static class EntityHelper
    {
        /// <summary>
        /// Writes the object's public read/write properties as XML text.
        /// </summary>
        public static string SerializeXml(object entity)
        {
            XmlSerializer serializer = new XmlSerializer(entity.GetType());
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, entity);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Reads back an object written by SerializeXml.
        /// </summary>
        public static T DeserializeEntityXml<T>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Returns the value's EnumTextValueAttribute text, or its name when it has none.
        /// </summary>
        public static string GetEnumTextValue(Enum value)
        {
            System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());
            object[] attributes = fi.GetCustomAttributes(typeof(EnumTextValueAttribute), false);
            if (attributes.Length > 0)
                return ((EnumTextValueAttribute)attributes[0]).Text;
            else
                return value.ToString();
        }
    }
}
