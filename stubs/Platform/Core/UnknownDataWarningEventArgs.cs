// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>An object was read back without all of its data.</summary>
    public class UnknownDataWarningEventArgs : EventArgs
    {
        public UnknownDataWarningEventArgs(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }
    }
}
