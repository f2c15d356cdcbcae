// Stand-in for the platform's IOnlineManager interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager11 : IOnlineManager10
    {
        bool SetCustomOnlineApplication(System.Guid applicationGuid, PELTELOR.ElreVia.Core.Online.ICustomOnlineApplication customOnlineApp);

        void RemoveCustomOnlineApplication(System.Guid applicationGuid);

        bool SetStackFrameInStackRelativeVarRef(PELTELOR.ElreVia.Core.Online.IOnlineApplication onlineApp, PELTELOR.ElreVia.Core.LanguageModel.IVarRef3 varRef);
    }
}
