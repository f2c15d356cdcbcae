// A type node for a variable of the code
// that the converter generates for an element (not one of the element's own type nodes): it has
// no children, and its type and attributes are the variable's.
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode
{
    /// <summary>
    /// Lets a generated variable stand wherever the converter takes an ITypeNode. It is a leaf
    /// whose name, type, attributes and cast come from the IVariable, and whose path and id come
    /// from the constructor.
    /// </summary>
    public class LocalVarTypeNode : ITypeNode
    {
        protected readonly IConverterContext _converterContext;
        private readonly IVariable _variable;
        private readonly string _stPath;
        private readonly long _lCrcId;
        private ITypeNodeType _type;

        /// <summary>
        /// variable must not be null, because its Type is read here. The path and id are stored as
        /// given.
        /// </summary>
        public LocalVarTypeNode(IConverterContext converterContext, string stPath, IVariable variable, long lCrcId)
        {
            _converterContext = converterContext;
            _variable = variable;
            _stPath = stPath;
            _lCrcId = lCrcId;
            // The type is wrapped once and can be replaced through the setter. Attributes, by
            // contrast, builds a new wrapper on every read.
            _type = new VariableType(variable.Type);
        }

        public IVariable Variable { get { return _variable; } }

        /// <summary>
        /// OrgName is preferred when it is set, and Name is the fallback.
        /// </summary>
        public string Name { get { return _variable.OrgName ?? _variable.Name; } }

        public string CompletePath { get { return _stPath; } }

        public ITypeNodeAttributes Attributes { get { return new VariableAttributes(_variable); } }

        /// <summary>
        /// The constructor does not set this; whoever places the node in a tree assigns it.
        /// </summary>
        public ITypeNode Parent { get; set; }

        public int ChildCount { get { return 0; } }

        public long CRCIdNumber { get { return _lCrcId; } }

        /// <summary>
        /// Keeps the low 15 bits, so the result is never negative. For example, 0x12345 gives
        /// 0x2345, and 0x8001 gives 1.
        /// </summary>
        public short IdNumber { get { return (short)(_lCrcId & 0x7FFF); } }

        /// <summary>
        /// With no children, the node is its own flat copy.
        /// </summary>
        public ITypeNode FlatCopy { get { return this; } }

        public ITypeNodeType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>A variable of the generated code is none of the element's node kinds that a visitor visits.</summary>
        public void Accept(ITypeNodeVisitor visitor)
        {
        }

        public ITypeNode GetChild(int i)
        {
            // With ChildCount 0, every index is out of range.
            throw new ArgumentOutOfRangeException("i");
        }

        public bool PathEquals(ITypeNode other)
        {
            // Nodes are equal by path alone, ignoring case; the type and the id are not compared.
            return other != null && string.Equals(CompletePath, other.CompletePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The target language's cast of the value to the variable's type.</summary>
        public virtual string GetObjectCast(string stValue)
        {
            // The data type that the context's factory returns for the variable's type builds the
            // cast, with this node passed as the type information.
            return _converterContext.DataTypeFactory.GetDataType(_variable.Type).GetObjectCast(_converterContext, new TypeNodeTypeInformation(this, null), stValue);
        }

        public IEnumerator<ITypeNode> GetEnumerator()
        {
            // An empty enumerator, matching ChildCount 0.
            return new List<ITypeNode>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private class VariableType : ITypeNodeType
        {
            private readonly IType _type;

            public VariableType(IType type)
            {
                _type = type;
            }

            /// <summary>
            /// A variable without a type gives an empty name and the default TypeClass.
            /// </summary>
            public string Name { get { return _type != null ? _type.ToString() : string.Empty; } }

            public TypeClass Class { get { return _type != null ? _type.Class : default(TypeClass); } }
        }

        private class VariableAttributes : ITypeNodeAttributes
        {
            private readonly IVariable _variable;

            public VariableAttributes(IVariable variable)
            {
                _variable = variable;
            }

            public bool HasAttribute(string stName)
            {
                // Forwards to the variable on each call, so the answer reflects the variable's
                // current attributes.
                return _variable.HasAttribute(stName);
            }

            public string GetAttributeValue(string stName)
            {
                return _variable.GetAttributeValue != null ? _variable.GetAttributeValue(stName) : null;
            }
        }
    }
}
