// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class FBHelpViewModel
    {
        public FBHelpViewModel(object arg0)
        {
        }
        public void GetFBGraphic(object documentationKey)
        {
            throw new NotImplementedException();
        }
    }
}
