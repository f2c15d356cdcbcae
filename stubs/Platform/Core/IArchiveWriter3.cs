// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IArchiveWriter3 : IArchiveWriter2
    {
        void SetOptions(bool arg0);
    }
}
