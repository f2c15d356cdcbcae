// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class NsHelperCacheManager
    {
        public static PELTELOR.ElreVia.Core.NsHelperCacheManager.NsHelperCacheInstance GetInstance()
        {
            throw new System.NotImplementedException();
        }
        public class NsHelperCacheInstance
        {
            public void ClearInstance()
            {
                throw new System.NotImplementedException();
            }

            public string[] GetNameSpace(PELTELOR.ElreVia.Controls.Controls.ITreeTableModel arg0, string libraryId)
            {
                throw new System.NotImplementedException();
            }
        }
    }
}
