// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IAdapterList : IEnumerable<IAdapter>
    {
        IAdapter this[int arg0] { get; }
    }
}
