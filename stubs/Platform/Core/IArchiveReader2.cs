// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IArchiveReader2 : IArchiveReader
    {
        object Load(ISharedDataStorage sharedDataStorage);

        void Fill(MetaObject moTmp, ISharedDataStorage sharedDataStorage);
    }
}
