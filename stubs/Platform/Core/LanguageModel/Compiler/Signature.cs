// Stand-in for the platform's compiler: the signature of a POU of the stand-in language model, its
// kind, variables and attributes (with their values), its library, base and interfaces (by name,
// found through the context it belongs to), its methods (sub-signatures). Its local variables lie
// in the frame of a call, below the frame pointer, in the order they are added.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class Signature : ISignature6, IContainingSignature
    {
        readonly List<IVariable> _locals = new List<IVariable>();
        readonly List<IVariable> _inputs = new List<IVariable>();
        readonly List<IVariable> _outputs = new List<IVariable>();
        readonly List<IVariable> _inOuts = new List<IVariable>();
        readonly List<ISignature> _subSignatures = new List<ISignature>();
        readonly Dictionary<string, string> _attributeValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        int _nCalleeSize;

        public Signature(int nId, string stName, Operator pouType, params string[] attributes)
        {
            Id = nId;
            Name = stName;
            POUType = pouType;
            Attributes = attributes;
            ObjectGuid = Guid.NewGuid();
        }

        public int Id { get; private set; }

        public string Name { get; private set; }

        public string OrgName
        {
            get { return Name; }
        }

        public Operator POUType { get; private set; }

        public string[] Attributes { get; private set; }

        /// <summary>Adds the attribute (once) with its value ("" for an attribute without one).</summary>
        public void SetAttribute(string stName, string stValue)
        {
            if (!HasAttribute(stName))
                Attributes = Attributes.Concat(new[] { stName }).ToArray();
            _attributeValues[stName] = stValue ?? string.Empty;
        }

        /// <summary>Adds a declared variable to the inputs, outputs, in-outs or (else) the other variables.</summary>
        public void AddVariable(Operator block, IVariable variable)
        {
            if (variable is Variable)
                ((Variable)variable).PrecompileId = All.Length + 1;
            switch (block)
            {
                case Operator.VarInput:
                    _inputs.Add(variable);
                    break;
                case Operator.VarOutput:
                    _outputs.Add(variable);
                    break;
                case Operator.VarInOut:
                    _inOuts.Add(variable);
                    break;
                default:
                    _locals.Add(variable);
                    break;
            }
        }

        /// <summary>The name of the base (EXTENDS) and of the interfaces (IMPLEMENTS), as declared.</summary>
        public string BaseName { get; set; }

        public string[] InterfaceNames { get; set; }

        /// <summary>The type of the result of a function or method; null for a POU without one.</summary>
        public ICompiledType ReturnType { get; set; }

        /// <summary>Finds a signature by its name as the context of this one sees it.</summary>
        public Func<string, ISignature> Resolve { get; set; }

        public Guid ObjectGuid { get; set; }

        /// <summary>Adds a local variable in the frame (aligned to its size, at most 4) and returns it.</summary>
        public Variable AddLocal(string stName, TypeClass tc)
        {
            var variable = new Variable(stName, new CompiledType(tc), null);
            Place(variable);
            _locals.Add(variable);
            return variable;
        }

        void Place(Variable variable)
        {
            int nSize = CodeAdapter.TypeSize(variable.CompiledType.Class);
            int nAlign = Math.Min(Math.Max(nSize, 1), 4);
            _nCalleeSize = (_nCalleeSize + nSize + nAlign - 1) / nAlign * nAlign;
            variable.DataLocation = new DataLocation(0, -_nCalleeSize, true);
        }

        /// <summary>Places the declared variables of elementary types in the frame, in the order of All.</summary>
        public void PlaceInFrame()
        {
            foreach (Variable variable in All.OfType<Variable>().Where(v => v.CompiledType.Class <= TypeClass.TimeOfDay && v.CompiledType.Class != TypeClass.Bit))
                Place(variable);
        }

        /// <summary>The frame size of the local variables, rounded up to 4 bytes.</summary>
        public int CalleeSize
        {
            get { return (_nCalleeSize + 3) / 4 * 4; }
        }

        public int Size
        {
            get { return 0; }
        }

        public IVariable[] Locals
        {
            get { return _locals.ToArray(); }
        }

        public IVariable[] Inputs
        {
            get { return _inputs.ToArray(); }
        }

        public IVariable[] AllInputs
        {
            get { return _inputs.ToArray(); }
        }

        public IVariable[] Outputs
        {
            get { return _outputs.ToArray(); }
        }

        public IVariable[] InOuts
        {
            get { return _inOuts.ToArray(); }
        }

        public IVariable[] Constant
        {
            get { return new IVariable[0]; }
        }

        public IVariable[] All
        {
            get { return _inputs.Concat(_outputs).Concat(_inOuts).Concat(_locals).ToArray(); }
        }

        public IVariable this[object stVarName]
        {
            get { return All.FirstOrDefault(v => string.Equals(v.Name, Convert.ToString(stVarName), StringComparison.OrdinalIgnoreCase)); }
        }

        public bool HasAttribute(object stAttributeName)
        {
            return Attributes.Contains(Convert.ToString(stAttributeName), StringComparer.OrdinalIgnoreCase);
        }

        public Func<string, string> GetAttributeValue
        {
            get { return stName => { string stValue; return stName != null && _attributeValues.TryGetValue(stName, out stValue) ? stValue : null; }; }
        }

        /// <summary>The kind of the POU is told by its flags; the stand-in knows no other flag.</summary>
        public bool GetFlag(SignatureFlag flag)
        {
            switch (flag)
            {
                case SignatureFlag.Interface:
                case SignatureFlag.FB_Interface:
                    return POUType == Operator.Interface;
                case SignatureFlag.FunctionBlock:
                    return POUType == Operator.FB;
                case SignatureFlag.Function:
                case SignatureFlag.IsFunction:
                    return POUType == Operator.Function;
                case SignatureFlag.Method:
                case SignatureFlag.IsMethod:
                    return POUType == Operator.Method;
                default:
                    return false;
            }
        }

        /// <summary>Makes the signature a sub-signature (a method) of this one.</summary>
        public void AddSubSignature(Signature signature)
        {
            signature.ParentObjectGuid = ObjectGuid;
            signature.ParentSignatureId = Id;
            _subSignatures.Add(signature);
        }

        public ISignature[] SubSignatures
        {
            get { return _subSignatures.ToArray(); }
        }

        public ISignature GetSubSignature(string stName)
        {
            return _subSignatures.FirstOrDefault(s => string.Equals(s.Name, stName, StringComparison.OrdinalIgnoreCase));
        }

        public string InstanceBaseName
        {
            get { return Name; }
        }

        public int BaseSignatureId
        {
            get { ISignature baseSignature = BaseSignature as ISignature; return baseSignature != null ? baseSignature.Id : -1; }
        }

        public object BaseSignature
        {
            get { return BaseName != null && Resolve != null ? Resolve(BaseName) : null; }
        }

        public int ParentSignatureId { get; private set; } = -1;

        public Guid ParentObjectGuid { get; private set; }

        public IEnumerable<int> InterfaceIds
        {
            get
            {
                if (InterfaceNames == null || Resolve == null)
                    return new int[0];
                return InterfaceNames.Select(Resolve).Where(s => s != null).Select(s => s.Id).ToArray();
            }
        }

        /// <summary>The display name of the library the signature is declared in; empty in an application.</summary>
        public string LibraryPath { get; set; }

        /// <summary>The library's display name; null for a signature of an application.</summary>
        public object LibraryId
        {
            get { return string.IsNullOrEmpty(LibraryPath) ? null : LibraryPath; }
        }

        public byte[] TaskReferenceList
        {
            get { return null; }
        }

        public IVariable[] AllOutputs
        {
            get { return Outputs; }
        }

        public IDataLocation FPDataLocation
        {
            get { return null; }
        }

        public IMessages Messages
        {
            get { return null; }
        }

        public IVariable[] Temps
        {
            get { return new IVariable[0]; }
        }

        public Guid MessageGuid
        {
            get { return Guid.Empty; }
        }

        #region ISignature2..6: the interfaces and the base by their names; no checksums or precompile ids of its own

        static IExpression NameOf(string stName)
        {
            return new VariableExpression(new Variable(stName, null, null), -1);
        }

        IExpression[] ISignature2.InterfaceExpressions
        {
            get { return (InterfaceNames ?? new string[0]).Select(NameOf).ToArray(); }
        }

        INameExpression ISignature2.NameExpression
        {
            get { return null; }
        }

        IExpression ISignature2.BaseExpression
        {
            get { return BaseName == null ? null : NameOf(BaseName); }
        }

        IEnumerable<object> ISignature2.Messages
        {
            get { return new object[0]; }
        }

        string ISignature4.ChecksumNoInit
        {
            get { return null; }
        }

        string ISignature4.Checksum
        {
            get { return null; }
        }

        int ISignature4.PackMode
        {
            get { return 0; }
        }

        IEnumerable<int> ISignature6.PrecompileInterfaceSignatureIds
        {
            get { return InterfaceIds; }
        }

        int ISignature6.PrecompileBaseSignatureId
        {
            get { return BaseSignatureId; }
        }

        int ISignature6.PrecompileParentId
        {
            get { return ParentSignatureId; }
        }

        int ISignature6.PrecompileId
        {
            get { return Id; }
        }

        bool ISignature6.IsCompiledLibraryObject
        {
            get { return false; }
        }

        object ISignature6.this[int offset]
        {
            get { return null; }
        }

        #endregion
    }
}
