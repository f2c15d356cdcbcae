// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Bus.Core.Model
{
    public class OnlineCommandHelper
    {
        public static void NotifyLogout()
        {
            throw new System.NotImplementedException();
        }

        public static void NotifyEditorIfLoggedIn()
        {
            throw new System.NotImplementedException();
        }
    }
}
