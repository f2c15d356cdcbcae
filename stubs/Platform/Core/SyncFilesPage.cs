// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SyncFilesPage
    {
        public SyncFilesPage()
        {
        }
        public void Initialize(PELTELOR.ElreVia.Core.Components.ICommunicationEditor arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
