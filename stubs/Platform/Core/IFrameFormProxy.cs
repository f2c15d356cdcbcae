// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IFrameFormProxy
    {
        PELTELOR.ElreVia.Core.Views.IWinFormWrapper FrameForm { get; }
    }
}
