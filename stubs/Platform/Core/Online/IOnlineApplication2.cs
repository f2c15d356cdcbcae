// Stand-in for the platform's IOnlineApplication interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication2 : IOnlineApplication
    {
        PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter CreateAppOnDeviceService(PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service, string stParentApplication);

        void CreateAppOnDevice(string stParentApplication);

        void ReinitAppOnDevice(string stParentAppName, bool bForceCreate);

        bool FlowControlEnabled { get; set; }

        event System.EventHandler FlowControlEnabledChanged;

        PELTELOR.ElreVia.Core.Online.ApplicationState ApplicationState { get; }

        PELTELOR.ElreVia.Core.OperatingState OperatingState { get; }

        PELTELOR.ElreVia.Core.Online.ICallStackEntry[] CallStack { get; }

        string CurrentInstancePath { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef CurrentInstanceVarRef { get; }

        int CurrentHitCount { get; }

        int StatusTaskIndex { get; set; }

        bool ExecutionpointsRemainActive { get; set; }

        PELTELOR.ElreVia.Core.Online.IOnlineDevice GetDevice();

        PELTELOR.ElreVia.Core.Online.IOnlineVarRef[] PreparedVarRefs { get; }
    }
}
