// Stand-in for the platform (declared from what its callers use): the repository sources of the
// visual element repository.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IRepositorySourceCollection : IEnumerable<IRepositorySource>
    {
        IRepositorySource this[int nIndex] { get; }

        int Count { get; }

        void RemoveRepositorySource(IRepositorySource src, bool bDestroy);

        void AddRepositorySource(string stName, string stRootFolder, bool bInternal);

        void MoveRepositorySource(IRepositorySource src, int nIndex);
    }
}
