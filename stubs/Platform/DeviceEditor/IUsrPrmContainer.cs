// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IUsrPrmContainer
    {
        Dictionary<int, byte[]> DataImage { get; }

        Dictionary<int, byte[]> DefDataImage { get; }

        bool Symbolic { get; }
    }
}
