// Stand-in for the platform's system instances: each property is the instance that the component
// manager serves for its interface.
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Core
{
    public static class SystemInstances
    {
        public static IEngine Engine
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IEngine>(); }
        }

        public static IMessageService MessageService
        {
            get { return Engine.MessageService; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IObjectManager>(); }
        }

        public static IMessageStorage MessageStorage
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IMessageStorage>(); }
        }

        public static ILanguageModelManager LanguageModelMgr
        {
            get { return ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>(); }
        }

        public static Online.IOnlineManager OnlineMgr
        {
            get { return ComponentManager.Singleton.GetSystemInstance<Online.IOnlineManager>(); }
        }

        public static IOptionStorage OptionStorage
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IOptionStorage>(); }
        }

        public static TargetSettings.ITargetSettingsManager TargetSettingsMgr
        {
            get { return ComponentManager.Singleton.GetSystemInstance<TargetSettings.ITargetSettingsManager>(); }
        }

        /// <summary>The frame's window, or null without one.</summary>
        public static IWin32Window FrameForm
        {
            get { return Engine.Frame == null ? null : Engine.Frame.Form; }
        }
    }
}
