// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.Core
{
    public class DependencyBagBase
    {
        public IServiceNotAvailableBehavior ServiceNotAvailableBehavior { get; set; }

        public Lazy<ISecurityManager3> CreateGetService(Action<object> arg0, object deferToNull)
        {
            throw new NotImplementedException();
        }

        public Lazy<IDeviceRepository7> DeferCreate(Action arg0)
        {
            throw new NotImplementedException();
        }
        public ILanguageModelMgrProvider LanguageModelMgrProvider { get; set; }

        public IFdtIntegrationProvider FdtIntegrationProvider { get; set; }

        public IGenericInterfaceExtensionProviderImplProvider GenericInterfaceExtensionProviderImplProvider { get; set; }

        public IOptionStorageProvider OptionStorageProvider { get; set; }

        public IEngineProvider EngineProvider { get; set; }

        public IObjectMgrProvider ObjectMgrProvider { get; set; }

        public ITargetSettingsProviderProvider TargetSettingsProviderProvider { get; set; }

        public ITargetSettingsMgrProvider TargetSettingsMgrProvider { get; set; }

        public IDeviceObjectFactoryProvider DeviceObjectFactoryProvider { get; set; }

        public IFeatureSettingsMgrProvider FeatureSettingsMgrProvider { get; set; }

        public IProfileInformation ProfileInformation { get; set; }

        public IFrameFormProxy FrameFormProxy { get; set; }

        public IMessageServiceProvider MessageServiceProvider { get; set; }
    }
}
