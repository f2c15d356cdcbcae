// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Core
{
    public class SystemInstances
    {
        public static IEngine Engine { get; set; }

        public static IMessageService MessageService { get; set; }

        public static IObjectManager ObjectMgr { get; set; }

        public static IMessageStorage MessageStorage { get; set; }

        public static ILanguageModelManager LanguageModelMgr { get; set; }

        public static IOnlineMgr OnlineMgr { get; set; }

        public static IOptionStorage OptionStorage { get; set; }

        public static IWin32Window FrameForm { get; set; }

        public static ITargetSettingsMgr TargetSettingsMgr { get; set; }
    }
}
