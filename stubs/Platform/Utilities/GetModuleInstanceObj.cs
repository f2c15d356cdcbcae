// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Utilities
{
    public class GetModuleInstanceObj
    {
        public GetModuleInstanceObj(Action arg0)
        {
        }
        public IModuleInstanceObject Invoke(bool arg0)
        {
            throw new NotImplementedException();
        }
    }
}
