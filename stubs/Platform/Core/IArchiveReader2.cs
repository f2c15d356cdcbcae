// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IArchiveReader2 : PELTELOR.ElreVia.Core.Objects.IArchiveReader
    {
        object Load(PELTELOR.ElreVia.Core.ISharedDataStorage sharedDataStorage);

        void Fill(PELTELOR.ElreVia.Core.MetaObject moTmp, PELTELOR.ElreVia.Core.ISharedDataStorage sharedDataStorage);
    }
}
