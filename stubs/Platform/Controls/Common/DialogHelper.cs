// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Common
{
    public class DialogHelper
    {
        public static void RestoreStateWithPosition(object fse, Guid dialogGuid)
        {
            throw new NotImplementedException();
        }

        public static void StoreState(object fse, Guid dialogGuid)
        {
            throw new NotImplementedException();
        }
    }
}
