// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IArchiveReader
    {
        bool ThrowIfTypeIsMissing { get; set; }

        IArchivable Load();

        void Initialize(object stream);

        void Fill(object moTmp);
    }
}
