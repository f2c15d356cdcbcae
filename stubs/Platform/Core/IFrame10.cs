// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IFrame10 : PELTELOR.ElreVia.Core.Views.IFrame9
    {
    }
}
