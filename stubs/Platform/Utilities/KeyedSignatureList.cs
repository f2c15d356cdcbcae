// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Utilities
{
    public class KeyedSignatureList
    {
        public KeyedSignatureList()
        {
        }
        public bool TryGetValue(ISignature6 compilerSignature, out object topLevel)
        {
            throw new NotImplementedException();
        }

        public void Add(object topLevelSignature)
        {
            throw new NotImplementedException();
        }
    }
}
