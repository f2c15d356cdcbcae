// Stand-in for the platform's compiler: a compiled data type of the stand-in language model, its
// class and size (a pointer or reference to its base type). Its name is the name its class is
// declared with first (TypeClass names a class in several spellings).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class CompiledType : ICompiledType
    {
        static readonly Dictionary<TypeClass, string> s_names = typeof(TypeClass).GetFields(BindingFlags.Public | BindingFlags.Static)
            .GroupBy(f => (TypeClass)f.GetValue(null)).ToDictionary(g => g.Key, g => g.First().Name.ToUpperInvariant());

        readonly TypeClass _class;
        readonly int _nSize;
        readonly ICompiledType _baseType;

        public CompiledType(TypeClass tc)
            : this(tc, CodeAdapter.TypeSize(tc), null)
        {
        }

        public CompiledType(TypeClass tc, int nSize, ICompiledType baseType)
        {
            _class = tc;
            _nSize = nSize;
            _baseType = baseType;
        }

        public virtual TypeClass Class
        {
            get { return _class; }
        }

        public ICompiledType BaseType
        {
            get { return _baseType; }
        }

        /// <summary>A reference stands for the type it refers to.</summary>
        public IType DeRefType
        {
            get { return _class == TypeClass.Reference && _baseType != null ? _baseType : this; }
        }

        public bool IsInteger
        {
            get { return CodeAdapter.IsIntegerClass(_class); }
        }

        public int Size(IScope scope)
        {
            return _nSize;
        }

        public string Name
        {
            get { return s_names[_class]; }
        }

        public IType LMMType
        {
            get { return this; }
        }

        public string GetQualifiedName(int nProj, Guid gdApp)
        {
            return Name;
        }

        public string Value
        {
            get { return null; }
        }

        public string ModuleIdent
        {
            get { return null; }
        }

        public string ModuleClass
        {
            get { return null; }
        }

        public object ModulePdoGroup
        {
            get { return null; }
        }

        public bool ModulePdoGroupSpecified
        {
            get { return false; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
