// Stand-in for the platform's visualization styles repository: its folders, in order.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualStyles
{
    public interface IRepositorySources : IEnumerable<IRepositorySource>
    {
        IRepositorySource this[int nIndex] { get; }

        int Count { get; }

        IRepositorySource AddRepositorySource(string stName, string stRootFolder, bool bInternal);

        void RemoveRepositorySource(IRepositorySource source, bool bDestroy);

        void MoveRepositorySource(IRepositorySource source, int nIndex);
    }
}
