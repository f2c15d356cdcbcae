// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public delegate void SVNodesPastingInterceptionHandler(object sender, PELTELOR.ElreVia.Core.Objects.SVNodesPastingEventArgs e);
}
