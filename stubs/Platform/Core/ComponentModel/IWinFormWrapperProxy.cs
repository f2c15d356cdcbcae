// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.ComponentModel
{
    public interface IWinFormWrapperProxy
    {
        PELTELOR.ElreVia.Core.Views.IWinFormWrapper FrameForm { get; }
    }
}
