// Stand-in for the platform (declared from what its callers use): the repository sources of the
// visualization styles repository.
using System.Collections;

namespace PELTELOR.ElreVia.VisualStyles
{
    public interface IRepositorySourceCollection : IEnumerable
    {
        int Count { get; }

        IRepositorySource this[int nIndex] { get; }

        IRepositorySource AddRepositorySource(string stName, string stRootFolder, bool bInternal);

        void RemoveRepositorySource(IRepositorySource src, bool bDestroy);

        void MoveRepositorySource(IRepositorySource src, int nIndex);
    }
}
