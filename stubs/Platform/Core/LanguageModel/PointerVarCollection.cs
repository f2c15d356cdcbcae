// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class PointerVarCollection
    {
        public PointerVarCollection(ISignature signature, IConverterContext converterContext, string arg2)
        {
        }
        public bool TryGetType(string parentNodeName, out string stType)
        {
            throw new NotImplementedException();
        }
    }
}
