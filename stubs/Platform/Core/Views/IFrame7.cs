// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IFrame7 : PELTELOR.ElreVia.Core.Views.IFrame6
    {
        PELTELOR.ElreVia.Core.IFrameConfiguration Configuration { get; }
    }
}
