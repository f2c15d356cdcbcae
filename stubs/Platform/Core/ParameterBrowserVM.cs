// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ParameterBrowserVM
    {
        public ParameterBrowserVM(object wizardManager)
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
