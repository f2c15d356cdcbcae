/*
 * Describes one variable declaration for a generated program: its name, its type as text, a
 * VarFlag, an optional initial value and a set of attributes kept sorted by name. The code
 * generators create these objects and pass them to DeclareVariable. Both extra constructors chain
 * to the three-argument one, which stores the fixed parts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    [DebuggerDisplay("Variable {_name}: {_type}")]
    public class Variable
    {
        private readonly string _name;
        private readonly string _type;
        private readonly VarFlag _varType;
        /// <summary>
        /// Stays null unless the expression overload or the setter supplies a value.
        /// </summary>
        private IExpression _optInitial;

        internal Variable(string name, string type, VarFlag varType, IExpression optInitial)
            : this(name, type, varType)
        {
            Debug.Assert(name != null);
            Debug.Assert(type != null);
            _optInitial = optInitial;
        }

        internal Variable(string name, string type, VarFlag varType, Attribute attribute)
            : this(name, type, varType)
        {
            Debug.Assert(name != null);
            Debug.Assert(type != null);
            Debug.Assert(attribute != null);
            _attributes.Add(attribute);
        }

        /// <summary>
        /// The set is created by its field initializer before any constructor body runs, so the
        /// attribute overload can add to it.
        /// </summary>
        private readonly SortedSet<Attribute> _attributes = new SortedSet<Attribute>();
        internal Variable(string name, string type, VarFlag varType)
        {
            Debug.Assert(name != null);
            Debug.Assert(type != null);
            _name = name;
            _type = type;
            _varType = varType;
        }

        internal void AddAttribute(Attribute attr)
        {
            Debug.Assert(attr != null);
            // Attribute compares by name only, so adding a second attribute with an existing name
            // is ignored and the first one is kept.
            _attributes.Add(attr);
        }

        internal string Name
        {
            get { return _name; }
        }

        internal string Type
        {
            get { return _type; }
        }

        internal VarFlag VarType
        {
            get { return _varType; }
        }

        internal IEnumerable<Attribute> Attributes
        {
            // Enumerates attributes in ascending name order, as the sorted set keeps them.
            get { return _attributes; }
        }

        internal IExpression OptInitialValue
        {
            get { return _optInitial; }
            set { _optInitial = value; }
        }
    }
}
