// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IFrameFormProxy
    {
        IWinFormWrapper FrameForm { get; }
    }
}
