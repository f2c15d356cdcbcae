// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceScan;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IToLList
    {
        IList<IScannedDevice> AsReadOnly();
    }
}
