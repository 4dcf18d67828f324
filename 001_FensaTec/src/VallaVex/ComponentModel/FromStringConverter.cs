using System;
using System.ComponentModel;
using System.Globalization;

namespace VallaVex.ComponentModel
{
    /// <summary>
    /// Converts a string to the type given at construction: enum members by name, other types
    /// through <see cref="Convert.ChangeType(object, Type, IFormatProvider)"/>.
    /// </summary>
    public class FromStringConverter : TypeConverter
    {
        readonly Type type;

        public FromStringConverter(Type type)
        {
            this.type = type;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }

            return Convert.ChangeType(text, type, culture ?? CultureInfo.InvariantCulture);
        }
    }
}
