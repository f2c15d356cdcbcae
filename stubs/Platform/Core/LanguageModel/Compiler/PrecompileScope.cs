// Stand-in for the platform's compiler: the scope of a signature in a precompile context (or the
// global scope of the context): a name is a variable of the signature or of its bases, of a global
// variable list, a method of the signature, or a signature of any context; a dotted name goes on
// into the components of the instance it starts with.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class PrecompileScope : IPrecompileScope5
    {
        readonly PreCompileContext _context;
        readonly ISignature _signature;

        public PrecompileScope(PreCompileContext context, ISignature signature)
        {
            _context = context;
            _signature = signature;
        }

        /// <summary>The signature and its bases, the signature first.</summary>
        static IEnumerable<ISignature> WithBases(ISignature signature)
        {
            var seen = new HashSet<ISignature>();
            for (ISignature s = signature; s != null && seen.Add(s); s = s.BaseSignature as ISignature)
                yield return s;
        }

        public bool FindDeclaration(string stName, out IVariable variable, out ISignature signature, out IPrecompileScope scope)
        {
            scope = this;
            foreach (ISignature s in WithBases(_signature).Concat(_context.GVLSignatures))
            {
                variable = s[stName];
                if (variable != null)
                {
                    signature = s;
                    return true;
                }
            }
            variable = null;
            signature = null;
            return false;
        }

        public bool FindDeclaration(object name, out IVariable property, out ISignature propContainer, out IPrecompileScope propContainingScope)
        {
            return FindDeclaration(Convert.ToString(name), out property, out propContainer, out propContainingScope);
        }

        public ISignature FindSignatureGlobal(string name)
        {
            return name == null ? null : _context.Resolve(name);
        }

        public ISignature FindSignatureGlobal(IExpression exp)
        {
            return exp == null ? null : FindSignatureGlobal(exp.ToString());
        }

        /// <summary>The signature by its name; the library name is the namespace of the library that declares it (empty for a project's own).</summary>
        public ISignature FindSignatureGlobal(object nameExpression, out string sLibraryName)
        {
            ISignature signature = nameExpression == null ? null : FindSignatureGlobal(nameExpression.ToString());
            string stLibrary = signature == null ? string.Empty : signature.LibraryPath ?? string.Empty;
            sLibraryName = stLibrary.Contains(",") ? stLibrary.Substring(0, stLibrary.IndexOf(',')).Trim() : string.Empty;
            return signature;
        }

        object IPrecompileScope5.FindSignatureGlobal(object baseExpression)
        {
            return baseExpression == null ? null : FindSignatureGlobal(baseExpression.ToString());
        }

        /// <summary>A method of the signature or of its bases.</summary>
        public ISignature FindSignatureLocal(string stName)
        {
            return WithBases(_signature).Select(s => s.GetSubSignature(stName)).FirstOrDefault(s => s != null);
        }

        public ISignature FindSignatureLocal(object name)
        {
            return FindSignatureLocal(Convert.ToString(name));
        }

        /// <summary>The variables the scope declares (those of the signature and its bases).</summary>
        public IIdentifierInfo[] GetAllDeclarations()
        {
            return WithBases(_signature).SelectMany(s => s.All.Select(v => (IIdentifierInfo)new IdentifierInfo(v.Name, s, v))).ToArray();
        }

        /// <summary>
        /// What the (dotted) name means here: the variable it ends in with the signature that
        /// declares it, or the signature it names; empty when nothing declares it.
        /// </summary>
        public IIdentifierInfo[] GetIdentifierInfo(string expression)
        {
            string[] parts = (expression ?? string.Empty).Trim().Split('.');
            IVariable variable;
            ISignature declaring;
            IPrecompileScope found;
            if (!FindDeclaration(parts[0], out variable, out declaring, out found))
            {
                ISignature signature = FindSignatureLocal(parts[0]) ?? FindSignatureGlobal(parts[0]);
                if (signature == null)
                    return new IIdentifierInfo[0];
                if (parts.Length == 1)
                    return new IIdentifierInfo[] { new IdentifierInfo(signature.Name, signature, null) };
                // A global variable list or a program named first: its variable.
                declaring = signature;
                variable = signature[parts[1]];
                parts = parts.Skip(1).ToArray();
            }
            for (int i = 1; i < parts.Length && variable != null; i++)
            {
                var type = variable.Type as IUserdefType;
                declaring = type == null ? null : type is UserdefType ? ((UserdefType)type).Signature : FindSignatureGlobal(type.ToString());
                variable = declaring == null ? null : WithBases(declaring).Select(s => s[parts[i]]).FirstOrDefault(v => v != null);
            }
            return variable == null ? new IIdentifierInfo[0] : new IIdentifierInfo[] { new IdentifierInfo(string.Join(".", parts), declaring, variable) };
        }
    }

    /// <summary>What a name means: a variable with the signature that declares it, or a signature.</summary>
    public class IdentifierInfo : IIdentifierInfo2
    {
        public IdentifierInfo(string stName, ISignature signature, IVariable variable)
        {
            Name = stName;
            Signature = signature;
            Variable = variable;
        }

        public string Name { get; private set; }

        public ISignature Signature { get; private set; }

        public IVariable Variable { get; private set; }

        public IType Type
        {
            get { return Variable == null ? null : Variable.Type; }
        }

        public IdentifierInfoFlags Flags
        {
            get { return Variable == null ? IdentifierInfoFlags.Signature : IdentifierInfoFlags.Variable; }
        }

        public string Comment
        {
            get { return Variable == null ? null : Variable.Comment; }
        }

        public IContainingSignature ContainingSignature
        {
            get { return Signature as IContainingSignature; }
        }
    }
}
