// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class UnknownDataWarningEventArgs : EventArgs
    {
        public UnknownDataWarningEventArgs(int nProjectHandle, Guid raiseUnknownDataWarningForObjectGuid)
        {
        }
    }
}
