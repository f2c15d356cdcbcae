// Stand-in for the platform's compiler: the scope of an application in the stand-in language model,
// its signatures, global variables and compiler defines.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class Scope : IScope2
    {
        readonly Dictionary<int, ISignature> _signatures = new Dictionary<int, ISignature>();
        readonly List<IVariable> _globals = new List<IVariable>();
        readonly HashSet<string> _defines = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        int _nGlobalSize;

        public Scope(ushort globalArea)
        {
            GlobalArea = globalArea;
        }

        /// <summary>The data area of the global variables.</summary>
        public ushort GlobalArea { get; private set; }

        public void Add(ISignature signature)
        {
            _signatures.Add(signature.Id, signature);
        }

        /// <summary>Adds a global variable in the global area (aligned to its size, at most 4) and returns it.</summary>
        public Variable AddGlobal(string stName, TypeClass tc)
        {
            int nSize = CodeAdapter.TypeSize(tc);
            int nAlign = Math.Min(Math.Max(nSize, 1), 4);
            int nOffset = (_nGlobalSize + nAlign - 1) / nAlign * nAlign;
            _nGlobalSize = nOffset + nSize;
            var variable = new Variable(stName, new CompiledType(tc), new DataLocation(GlobalArea, nOffset, false));
            _globals.Add(variable);
            return variable;
        }

        public void Define(string stDefine)
        {
            _defines.Add(stDefine);
        }

        public ISignature this[int nSignatureId]
        {
            get
            {
                ISignature signature;
                return _signatures.TryGetValue(nSignatureId, out signature) ? signature : null;
            }
        }

        public ISignature[] FindSignature(string stName)
        {
            return _signatures.Values.Where(s => string.Equals(s.Name, stName, StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        public ISignature[] FindSignature(IExpression baseExpression)
        {
            return FindSignature(Convert.ToString(baseExpression));
        }

        public IVariable[] FindVariable(string stName)
        {
            return _globals.Where(v => string.Equals(v.Name, stName, StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        public bool IsDefined(string stDefine)
        {
            return _defines.Contains(stDefine);
        }
    }
}
