// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication10 : PELTELOR.ElreVia.Core.Online.IOnlineApplication9
    {
        PELTELOR.ElreVia.Core.Online.ApplicationState ApplicationState { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ICallStackEntry[] CallStack { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation CurrentPosition { get; }

        System.Guid CodeId { get; }

        System.Guid DataId { get; }

        PELTELOR.ElreVia.Core.Online.IOnlineApplicationInfo ReadApplicationInfo();
    }
}
