/*
 * Attributes and helpers for enum display texts and data-column metadata, plus a generic old/new
 * value event payload. The two static methods turn an enum type into value/text pairs: one as a
 * plain list keyed by the boxed enum value, the other as a bindable list keyed by int.
 * DataFieldNameAttribute and ColumnEnumAttribute only store what their constructors receive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;

namespace CymeLio.Helpers
{
    /// <summary>
    /// Holds one text for an enum field; GetValuesAndDescriptionsBindingList reads it back from the
    /// field by reflection.
    /// </summary>
    public class EnumTextValueAttribute : Attribute
    {
        private readonly string enumTextValue;

        public string Text { get { return enumTextValue; } }

        public EnumTextValueAttribute(string text)
        {
            enumTextValue = text;
        }

        /// <summary>
        /// Enum.GetValues returns members sorted by unsigned value, so EnumCountrySide gives Kelet
        /// (1), Kozep (2), Nyugat (4) in that order. The text for each value comes from
        /// EntityHelper.GetEnumTextValue.
        /// </summary>
        public static List<KeyValuePair<object, string>> GetValuesAndDescription(Type enumType)
        {
          List< KeyValuePair<object,string> > vals=new List<KeyValuePair<object, string>>();
           
          Array values= Enum.GetValues(enumType);
          // Each element of the array is a boxed enum value, so the loop variable can be typed as
          // Enum.
          foreach (Enum value in values)
          {
              vals.Add(new KeyValuePair<object, string>(value,EntityHelper.GetEnumTextValue(value)));
          }
       
          
          return vals;
        }

        /// <summary>
        /// Walks field names in Enum.GetNames order and adds only fields that carry
        /// EnumTextValueAttribute. Members marked only with DescriptionAttribute, as the enums here
        /// are, are left out, so such a type yields an empty list.
        /// </summary>
        public static BindingList<EnumValueAndDescription> GetValuesAndDescriptionsBindingList(Type enumType)
        {
            BindingList<EnumValueAndDescription> list = new BindingList<EnumValueAndDescription>();

            var fields=Enum.GetNames(enumType);
            foreach(string fieldname in fields)
            {
              var info= enumType.GetField(fieldname);
         
              // inherit is false, and when several attributes are present only the first one found
              // is used.
              object[] attributes = info.GetCustomAttributes(typeof(EnumTextValueAttribute), false);
              if (attributes.Length > 0)
              {
                  EnumTextValueAttribute attr = (EnumTextValueAttribute)attributes[0];
                  // GetValue(null) reads the static enum field as a boxed enum, and unboxing it to
                  // int works only when the enum's underlying type is int.
                  int value = (int)info.GetValue(null);

                  list.Add(new EnumValueAndDescription(value, attr.Text));
              }
            }
     
            return list;
        }
    }

    /// <summary>
    /// A row for data binding that pairs an int value with its display text.
    /// </summary>
    public class EnumValueAndDescription
    {
        public int Value { get;set; }
        public string Description { get; set; }

        public EnumValueAndDescription(int value, string desc)
        {
            Value = value;
            Description = desc;
        }
    }

    /// <summary>
    /// Holds one data field name string, exposed read-only through Text.
    /// </summary>
    public sealed class DataFieldNameAttribute : Attribute
    {
        private readonly string dataFieldName;

        public string Text { get { return dataFieldName; } }

        public DataFieldNameAttribute(string text)
        {
            dataFieldName = text;
        }
    }
    
    /// <summary>
    /// Describes a data column: name, CLR type, DbType, key, identity and nullability flags, and
    /// length.
    /// </summary>
    public sealed class ColumnEnumAttribute : Attribute
    {
        private string name;
        private Type systemType; 
        private DbType dbType;
        private Boolean isPrimaryKey;
        private Boolean isIdentity;
        private Boolean allowDbNull;
        private int length;


        public ColumnEnumAttribute(string name, Type systemType, DbType dbType, Boolean isPrimaryKey, Boolean isIdentity, Boolean allowDbNull, int length)
        {
          Name = name;
          SystemType = systemType;
          DbType = dbType;
          IsPrimaryKey = isPrimaryKey;
          IsIdentity = isIdentity;
          AllowDbNull = allowDbNull;
          Length = length;
        }


        /// <summary>
        /// Without a length argument, Length is set to -1.
        /// </summary>
        public ColumnEnumAttribute(string name, Type systemType, System.Data.DbType dbType, Boolean isPrimaryKey, Boolean isIdentity, Boolean allowDbNull)
            : this(name, systemType, dbType, isPrimaryKey, isIdentity, allowDbNull,-1)
        {}

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public Type SystemType
        {
            get { return systemType; }
            set { systemType = value; }
        }

        public DbType DbType
        {
            get { return dbType; }
            set { dbType = value; }
        }

        public bool IsPrimaryKey
        {
            get { return isPrimaryKey; }
            set { isPrimaryKey = value; }
        }

        public bool IsIdentity
        {
            get { return isIdentity; }
            set { isIdentity = value; }
        }

        public bool AllowDbNull
        {
            get { return allowDbNull; }
            set { allowDbNull = value; }
        }
     
        public int Length
        {
            get { return length; }
            set { length = value; }
        }
      
    }

    /// <summary>
    /// Immutable pair of the value before and after a state change, fixed in the constructor.
    /// </summary>
    public class GenericStateChangedEventArgs<T> : EventArgs
    {
        private T oldValue;
        private T newValue;

        public GenericStateChangedEventArgs(T oldValue, T newValue)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        public T OldValue
        {
            get { return oldValue; }
        }

        public T NewValue
        {
            get { return newValue; }
        }
    }
}
