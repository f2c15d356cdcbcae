// Stand-in for the platform's compiler: a declared variable of the stand-in language model, its
// type, location and attributes (with their values).
using System;
using System.Linq;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class Variable : IVariable4
    {
        readonly System.Collections.Generic.Dictionary<string, string> _attributeValues = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Variable(string stName, ICompiledType type, IDataLocation location, params string[] attributes)
        {
            Name = stName;
            CompiledType = type;
            DataLocation = location;
            Attributes = attributes;
        }

        public string Name { get; private set; }

        public string OrgName
        {
            get { return Name; }
        }

        public ICompiledType CompiledType { get; private set; }

        public IType Type
        {
            get { return CompiledType; }
        }

        public IDataLocation DataLocation { get; private set; }

        public string[] Attributes { get; private set; }

        public IExpression Initial
        {
            get { return null; }
        }

        public string Comment
        {
            get { return string.Empty; }
        }

        public IDirectVariable Address
        {
            get { return null; }
        }

        public ISourcePosition SourcePosition
        {
            get { return null; }
        }

        public IOriginalType OriginalType
        {
            get { return null; }
        }

        public Func<string, string> GetAttributeValue
        {
            get { return stName => { string stValue; return stName != null && _attributeValues.TryGetValue(stName, out stValue) ? stValue : null; }; }
        }

        public bool HasAttribute(object stAttribute)
        {
            return Attributes.Contains(Convert.ToString(stAttribute), StringComparer.OrdinalIgnoreCase);
        }

        public bool HasFlag(VarFlag flag)
        {
            return false;
        }

        public bool GetFlag(VarFlag flag)
        {
            return false;
        }

        public void WriteValue(object preparedValue, IGlobalContext globalContext)
        {
            throw new NotImplementedException();
        }

        public void WriteValueAsString(string stVariableValue, IGlobalContext globalContext)
        {
            throw new NotImplementedException();
        }

        string IVariable2.GetAttributeValue(string stName)
        {
            return GetAttributeValue(stName);
        }

        void IVariable2.AddAttribute(string stName, string stValue)
        {
            if (!HasAttribute(stName))
                Attributes = Attributes.Concat(new[] { stName }).ToArray();
            _attributeValues[stName] = stValue ?? string.Empty;
        }

        int IVariable4.PrecompileId
        {
            get { return 0; }
        }
    }
}
