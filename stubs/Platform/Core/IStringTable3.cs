// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IStringTable3 : PELTELOR.ElreVia.Core.Objects.IStringTable2
    {
    }
}
