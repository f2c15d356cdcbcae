// Stand-in for the platform's list of device repository sources.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IRepositorySourceCollection : ICollection
    {
        IRepositorySource this[int nIndex] { get; }
    }
}
