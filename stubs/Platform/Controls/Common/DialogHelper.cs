// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Common
{
    public class DialogHelper
    {
        public static void RestoreStateWithPosition(object fse, System.Guid dialogGuid)
        {
            throw new System.NotImplementedException();
        }

        public static void StoreState(object fse, System.Guid dialogGuid)
        {
            throw new System.NotImplementedException();
        }
    }
}
