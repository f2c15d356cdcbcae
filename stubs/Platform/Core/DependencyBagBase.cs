// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DependencyBagBase
    {
        public PELTELOR.ElreVia.Core.IServiceNotAvailableBehavior ServiceNotAvailableBehavior { get; set; }

        public System.Lazy<PELTELOR.ElreVia.Core.Security.ISecurityManager3> CreateGetService(System.Action<object> arg0, object deferToNull)
        {
            throw new System.NotImplementedException();
        }

        public System.Lazy<PELTELOR.ElreVia.Core.Device.IDeviceRepository7> DeferCreate(System.Action arg0)
        {
            throw new System.NotImplementedException();
        }
        public PELTELOR.ElreVia.Core.ILanguageModelMgrProvider LanguageModelMgrProvider { get; set; }

        public PELTELOR.ElreVia.Core.IFdtIntegrationProvider FdtIntegrationProvider { get; set; }

        public PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProviderImplProvider GenericInterfaceExtensionProviderImplProvider { get; set; }

        public PELTELOR.ElreVia.Core.IOptionStorageProvider OptionStorageProvider { get; set; }

        public PELTELOR.ElreVia.Core.IEngineProvider EngineProvider { get; set; }

        public PELTELOR.ElreVia.Core.IObjectMgrProvider ObjectMgrProvider { get; set; }

        public PELTELOR.ElreVia.Core.ITargetSettingsProviderProvider TargetSettingsProviderProvider { get; set; }

        public PELTELOR.ElreVia.Core.ITargetSettingsMgrProvider TargetSettingsMgrProvider { get; set; }

        public PELTELOR.ElreVia.Core.IDeviceObjectFactoryProvider DeviceObjectFactoryProvider { get; set; }

        public PELTELOR.ElreVia.Core.IFeatureSettingsMgrProvider FeatureSettingsMgrProvider { get; set; }

        public PELTELOR.ElreVia.Core.IProfileInformation ProfileInformation { get; set; }

        public PELTELOR.ElreVia.Core.IFrameFormProxy FrameFormProxy { get; set; }

        public PELTELOR.ElreVia.Core.IMessageServiceProvider MessageServiceProvider { get; set; }
    }
}
