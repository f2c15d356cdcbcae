// Stand-in for the platform (declared from what its callers and implementers use): the current
// and the default configuration image of a device's user parameters, by node index.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IUsrPrmContainer
    {
        Dictionary<int, byte[]> DataImage { get; set; }

        Dictionary<int, byte[]> DefDataImage { get; set; }

        void SetToDefault();

        bool Symbolic { get; }
    }
}
