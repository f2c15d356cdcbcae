// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class TypeUnifier<T>
    {
        public virtual string GetArrayType(T type, ISignature contextSignature) { throw new NotImplementedException(); }

        public virtual int GetSize(T type, ISignature contextSignature) { throw new NotImplementedException(); }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }
    }
}
