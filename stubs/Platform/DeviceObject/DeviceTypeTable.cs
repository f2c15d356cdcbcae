// Stand-in for the platform's device object: the data types a device description declares (its
// Types element: StructType or BitfieldType with Component elements, ArrayType with a base type
// and borders), which give the sub-elements of a parameter of such a type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceTypeTable
    {
        public class Component
        {
            public string Identifier;
            public string Type;
            public string Default;
            public string VisibleName;
            public string Description;
        }

        private readonly Dictionary<string, List<Component>> _types = new Dictionary<string, List<Component>>(StringComparer.OrdinalIgnoreCase);

        public DeviceTypeTable()
        {
        }

        /// <summary>
        /// The types of a description's Types element (none for null).
        /// </summary>
        public DeviceTypeTable(XElement types)
        {
            if (types == null)
                return;
            foreach (XElement type in types.Elements())
            {
                string stName = (string)type.Attribute("name");
                if (string.IsNullOrEmpty(stName))
                    continue;
                var components = new List<Component>();
                if (type.Name.LocalName == "StructType" || type.Name.LocalName == "BitfieldType")
                {
                    foreach (XElement component in type.Elements().Where(e => e.Name.LocalName == "Component"))
                        components.Add(new Component
                        {
                            Identifier = (string)component.Attribute("identifier"),
                            Type = (string)component.Attribute("type"),
                            Default = Child(component, "Default"),
                            VisibleName = Child(component, "VisibleName"),
                            Description = Child(component, "Description")
                        });
                }
                else if (type.Name.LocalName == "ArrayType")
                {
                    int nLower, nUpper;
                    XElement dimension = type.Elements().FirstOrDefault(e => e.Name.LocalName == "FirstDimension");
                    if (dimension != null && int.TryParse(Child(dimension, "LowerBorder"), out nLower) && int.TryParse(Child(dimension, "UpperBorder"), out nUpper))
                        for (int i = nLower; i <= nUpper; i++)
                            components.Add(new Component { Identifier = "[" + i + "]", Type = (string)type.Attribute("basetype") });
                }
                _types[stName] = components;
            }
        }

        private static string Child(XElement element, string stName)
        {
            XElement child = element.Elements().FirstOrDefault(e => e.Name.LocalName == stName);
            return child == null ? null : child.Value.Trim();
        }

        /// <summary>
        /// The components of a structure or array type ("localTypes:Name" or "Name", or
        /// "ARRAY[0..6] OF Name"); none for a standard type or one the table does not hold.
        /// </summary>
        public IList<Component> GetComponents(string stType)
        {
            if (string.IsNullOrEmpty(stType))
                return new Component[0];
            int nColon = stType.IndexOf(':');
            string stName = nColon >= 0 ? stType.Substring(nColon + 1) : stType;
            Match array = Regex.Match(stName, @"^\s*ARRAY\s*\[\s*(-?\d+)\s*\.\.\s*(-?\d+)\s*\]\s*OF\s+(.+?)\s*$", RegexOptions.IgnoreCase);
            if (array.Success)
            {
                string stBase = array.Groups[3].Value;
                if (stBase.IndexOf(':') < 0 && GetComponents(stBase).Count > 0)
                    stBase = "localTypes:" + stBase;
                else if (stBase.IndexOf(':') < 0)
                    stBase = "std:" + stBase;
                var elements = new List<Component>();
                for (int i = int.Parse(array.Groups[1].Value); i <= int.Parse(array.Groups[2].Value); i++)
                    elements.Add(new Component { Identifier = "[" + i + "]", Type = stBase });
                return elements;
            }
            List<Component> components;
            return _types.TryGetValue(stName, out components) ? (IList<Component>)components : new Component[0];
        }

        /// <summary>
        /// The bits of a standard type ("std:UDINT" is 32), 0 for any other.
        /// </summary>
        public static long GetStandardBitSize(string stType)
        {
            string stName = (stType ?? string.Empty).ToUpperInvariant();
            int nColon = stName.IndexOf(':');
            if (nColon >= 0)
                stName = stName.Substring(nColon + 1);
            switch (stName)
            {
                case "BOOL": case "BIT": return 1;
                case "BYTE": case "SINT": case "USINT": return 8;
                case "WORD": case "INT": case "UINT": return 16;
                case "DWORD": case "DINT": case "UDINT": case "REAL": case "TIME": return 32;
                case "LWORD": case "LINT": case "ULINT": case "LREAL": return 64;
                default: return 0;
            }
        }
    }
}
