// Stand-in for the platform (declared from what its callers use).
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IArchiveWriter2 : IArchiveWriter
    {

        void Save(IArchivable obj, ISharedDataStorage sharedDataStorage);

        void Save(object exportObject, Profile profile, object reporter);

        void Save(IArchivable2 arg0, ISharedDataStorage sharedDataStorage, Profile profile, SaveArchiveReporter reporter);
    }
}
