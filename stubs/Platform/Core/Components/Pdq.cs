// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class Pdq
    {
        public static object CreateWizardUC(bool arg0)
        {
            throw new NotImplementedException();
        }
    }
}
