// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager11 : PELTELOR.ElreVia.Core.Online.IOnlineManager10
    {
        bool SetStackFrameInStackRelativeVarRef(PELTELOR.ElreVia.Core.Online.IOnlineApplication onlineApp, PELTELOR.ElreVia.Core.LanguageModel.IVarRef3 varRef);
    }
}
