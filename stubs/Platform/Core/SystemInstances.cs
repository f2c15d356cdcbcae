// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SystemInstances
    {
        public static PELTELOR.ElreVia.Core.IEngine Engine { get; set; }

        public static PELTELOR.ElreVia.Core.IMessageService MessageService { get; set; }

        public static PELTELOR.ElreVia.Core.Objects.IObjectManager ObjectMgr { get; set; }

        public static PELTELOR.ElreVia.Core.Messages.IMessageStorage MessageStorage { get; set; }

        public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager LanguageModelMgr { get; set; }

        public static PELTELOR.ElreVia.Core.IOnlineMgr OnlineMgr { get; set; }

        public static PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage { get; set; }

        public static System.Windows.Forms.IWin32Window FrameForm { get; set; }

        public static PELTELOR.ElreVia.Core.ITargetSettingsMgr TargetSettingsMgr { get; set; }
    }
}
