/*
 * Holds one name and value pair that generated programs and variables carry as attributes.
 * Ordering looks only at the name, so a sorted set treats two attributes with the same name as one
 * entry.
 */
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    [DebuggerDisplay("Attribute: {_name} -> {_value}")]
    class Attribute : IComparable<Attribute>
    {
        private string _name;
        private string _value;

        internal Attribute(string name, string value)
        {
            Debug.Assert(name != null);
            Debug.Assert(value != null);
            _name = name;
            _value = value;
        }

        /// <summary>
        /// The value defaults to String.Empty, so a name-only attribute still passes the non-null
        /// assert of the main constructor.
        /// </summary>
        internal Attribute(string name)
            : this(name, String.Empty)
        {
        }

        internal string Name
        {
            get { return _name; }
        }

        internal string Value
        {
            get { return _value; }
        }

        /// <summary>
        /// A null other sorts before this one, so the method returns 1. The value is ignored:
        /// ("x","1") and ("x","2") compare as 0.
        /// </summary>
        public int CompareTo(Attribute other)
        {
            if (other == null)
                return 1;
            return _name.CompareTo(other._name);
        }
    }
}
