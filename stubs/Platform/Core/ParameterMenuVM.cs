// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ParameterMenuVM
    {
        public ParameterMenuVM(object wizardManager, object languageModelMgr, bool arg2)
        {
        }
        public void Dispose()
        {
            throw new NotImplementedException();
        }

        public void Initialise()
        {
            throw new NotImplementedException();
        }
    }
}
