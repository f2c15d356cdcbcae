// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface IRepositorySourceCollection : IEnumerable<object>
    {
        PELTELOR.ElreVia.DeviceObject.IRepositorySource this[int nIndex] { get; }
        int Count { get; }

        void RemoveRepositorySource(object src, bool bDestroy);

        void AddRepositorySource(string stName, string stVisuRepository, bool bInternal);

        void MoveRepositorySource(object src, int nIndex);
    }
}
