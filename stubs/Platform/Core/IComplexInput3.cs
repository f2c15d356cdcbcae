// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IComplexInput3 : PELTELOR.ElreVia.Core.IComplexInput2
    {
    }
}
