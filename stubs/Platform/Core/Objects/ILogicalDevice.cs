// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ILogicalDevice
    {
        IList<IMappedDevice> MappedDevices { get; }

        bool IsPhysical { get; }

        bool IsLogical { get; }
    }
}
