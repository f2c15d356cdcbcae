// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core
{
    public class NsHelperCacheManager
    {
        public static NsHelperCacheManager.NsHelperCacheInstance GetInstance()
        {
            throw new NotImplementedException();
        }
        public class NsHelperCacheInstance
        {
            public void ClearInstance()
            {
                throw new NotImplementedException();
            }

            public string[] GetNameSpace(ITreeTableModel arg0, string libraryId)
            {
                throw new NotImplementedException();
            }
        }
    }
}
