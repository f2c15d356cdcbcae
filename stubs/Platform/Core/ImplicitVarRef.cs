// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class ImplicitVarRef
    {
        public ImplicitVarRef(Guid applicationGuid, object arg1, IAbsoluteAddressInfo implicitRetainAddress)
        {
        }
    }
}
