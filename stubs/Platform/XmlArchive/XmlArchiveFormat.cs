// Stand-in for the platform's XML archive plug-in: the element names, type names and value texts that
// its writer and reader share.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.XmlArchive
{
    internal static class XmlArchiveFormat
    {
        public const string Archive = "Archive";
        public const string Object = "Object";
        public const string Value = "Value";
        public const string Null = "Null";
        public const string List = "List";
        public const string Dictionary = "Dictionary";
        public const string Entry = "Entry";
        public const string Name = "Name";
        public const string Type = "Type";
        public const string TypeGuid = "TypeGuid";

        /// <summary>Values written as one text: primitives, strings, enums and a few plain structs, other structs by their type converter (a size, a point, a colour).</summary>
        public static bool IsSimple(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(Guid) || type == typeof(DateTime) || type == typeof(TimeSpan) || ByConverter(type);
        }

        static bool ByConverter(Type type)
        {
            return type.IsValueType && TypeDescriptor.GetConverter(type).CanConvertFrom(typeof(string)) && TypeDescriptor.GetConverter(type).CanConvertTo(typeof(string));
        }

        public static string TypeName(Type type)
        {
            return type.Assembly == typeof(object).Assembly ? type.FullName : type.FullName + ", " + type.Assembly.GetName().Name;
        }

        /// <summary>Finds a type among the loaded assemblies first, since the parts are loaded from their files.</summary>
        public static Type ResolveType(string stName)
        {
            Type type = System.Type.GetType(stName,
                name => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name.Name) ?? Assembly.Load(name),
                (assembly, name, bIgnoreCase) => assembly != null ? assembly.GetType(name, false, bIgnoreCase) : System.Type.GetType(name, false, bIgnoreCase),
                false);
            if (type == null)
                throw new TypeLoadException("The archived type " + stName + " cannot be found.");
            return type;
        }

        public static string ToText(object value)
        {
            if (value is Guid)
                return ((Guid)value).ToString("B");
            if (value is DateTime)
                return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            if (value is TimeSpan)
                return ((TimeSpan)value).ToString("c", CultureInfo.InvariantCulture);
            if (value is double || value is float)
                return ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture);
            if (ByConverter(value.GetType()) && !value.GetType().IsPrimitive && !(value is decimal))
                return TypeDescriptor.GetConverter(value).ConvertToInvariantString(value);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static object FromText(string stText, Type type)
        {
            if (type.IsEnum)
                return Enum.Parse(type, stText);
            if (type == typeof(Guid))
                return new Guid(stText);
            if (type == typeof(DateTime))
                return DateTime.Parse(stText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (type == typeof(TimeSpan))
                return TimeSpan.ParseExact(stText, "c", CultureInfo.InvariantCulture);
            if (ByConverter(type) && !type.IsPrimitive && type != typeof(decimal))
                return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(stText);
            return Convert.ChangeType(stText, type, CultureInfo.InvariantCulture);
        }
    }
}
