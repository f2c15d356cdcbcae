// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IArchivable2 : PELTELOR.ElreVia.Core.Objects.IArchivable
    {
    }
}
