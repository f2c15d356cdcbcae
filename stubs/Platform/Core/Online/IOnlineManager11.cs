// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager11 : IOnlineManager10
    {
        bool SetStackFrameInStackRelativeVarRef(IOnlineApplication onlineApp, IVarRef3 varRef);
    }
}
