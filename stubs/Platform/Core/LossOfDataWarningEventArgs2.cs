// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>The listener chooses to upgrade the storage profile or to undo the operation.</summary>
    public class LossOfDataWarningEventArgs2 : LossOfDataWarningEventArgs
    {
        public LossOfDataWarningEventArgs2(int nProjectHandle, Guid objectGuid, Type objectType)
            : base(nProjectHandle, objectGuid, objectType)
        {
        }

        public bool UpgradeProfile { get; set; }

        public bool UndoOperation { get; set; }
    }
}
