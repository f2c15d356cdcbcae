// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.LibraryManagement
{
    public class EthercatSlaveEditorPage
    {
        public static void CheckData(Guid objectGuid, int iProjectHandle)
        {
            throw new NotImplementedException();
        }
    }
}
