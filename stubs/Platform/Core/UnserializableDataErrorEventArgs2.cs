// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>The listener chooses to upgrade the storage profile or to undo the operation.</summary>
    public class UnserializableDataErrorEventArgs2 : UnserializableDataErrorEventArgs
    {
        public UnserializableDataErrorEventArgs2(int nProjectHandle, Guid objectGuid, Type objectType)
            : base(nProjectHandle, objectGuid, objectType)
        {
        }

        public bool UpgradeProfile { get; set; }

        public bool UndoOperation { get; set; }
    }
}
