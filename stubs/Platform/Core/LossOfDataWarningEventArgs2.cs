// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class LossOfDataWarningEventArgs2 : LossOfDataWarningEventArgs
    {
        public LossOfDataWarningEventArgs2(int nProjectHandle, Guid objectGuid, object arg2)
        {
        }
        public bool UndoOperation { get; set; }

        public bool UpgradeProfile { get; set; }
    }
}
