// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Bus.Core.Model
{
    public class OnlineCommandHelper
    {
        public static void NotifyLogout()
        {
            throw new NotImplementedException();
        }

        public static void NotifyEditorIfLoggedIn()
        {
            throw new NotImplementedException();
        }
    }
}
