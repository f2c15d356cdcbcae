// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IArchiveWriter2 : PELTELOR.ElreVia.Core.Objects.IArchiveWriter
    {
        void Save(object obj);

        void Save(PELTELOR.ElreVia.Core.Objects.IArchivable obj, PELTELOR.ElreVia.Core.ISharedDataStorage sharedDataStorage);

        void Save(object exportObject, PELTELOR.ElreVia.Core.Components.Profile profile, object reporter);

        void Save(PELTELOR.ElreVia.Core.IArchivable2 arg0, PELTELOR.ElreVia.Core.ISharedDataStorage sharedDataStorage, PELTELOR.ElreVia.Core.Components.Profile profile, PELTELOR.ElreVia.Core.SaveArchiveReporter reporter);

        void Initialize(object stream, System.Text.Encoding uTF8);
    }
}
