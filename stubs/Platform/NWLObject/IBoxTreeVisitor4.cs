// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeVisitor4 : PELTELOR.ElreVia.Core.Objects.IBoxTreeVisitor3
    {
    }
}
