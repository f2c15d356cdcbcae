// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IRepositorySourceCollection : IEnumerable<object>
    {
        object this[int nIndex] { get; }
        int Count { get; }

        void RemoveRepositorySource(object src, bool bDestroy);

        void AddRepositorySource(string stName, string stVisuRepository, bool bInternal);

        void MoveRepositorySource(object src, int nIndex);
    }
}
