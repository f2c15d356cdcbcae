// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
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

        static ILanguageModelManager s_languageModelMgr;

        /// <summary>The language model manager system instance (part 070) unless one is set.</summary>
        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_languageModelMgr ?? ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>(); }
            set { s_languageModelMgr = value; }
        }

        public static IOnlineMgr OnlineMgr { get; set; }

        static IOptionStorage s_optionStorage;

        /// <summary>The option storage system instance (part 083) unless one is set.</summary>
        public static IOptionStorage OptionStorage
        {
            get { return s_optionStorage ?? ComponentManager.Singleton.GetSystemInstance<IOptionStorage>(); }
            set { s_optionStorage = value; }
        }

        public static IWin32Window FrameForm { get; set; }

        public static ITargetSettingsMgr TargetSettingsMgr { get; set; }
    }
}
