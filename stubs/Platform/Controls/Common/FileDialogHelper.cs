// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Common
{
    public class FileDialogHelper
    {
        public static void RestoreState(object dlg, System.Guid rEGISTRY_ID)
        {
            throw new System.NotImplementedException();
        }

        public static void StoreState(object dlg, System.Guid rEGISTRY_ID)
        {
            throw new System.NotImplementedException();
        }
    }
}
