// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibraryManagement
{
    public class EthercatSlaveEditorPage
    {
        public static void CheckData(System.Guid objectGuid, int iProjectHandle)
        {
            throw new System.NotImplementedException();
        }
    }
}
