/*
 * Gives the device communication editor static access to the services it takes from the component
 * model. APEnvironment holds one lazily built DependencyBag. The first read of any member
 * constructs the bag, and its constructor asks the component model to fill every attributed
 * provider property. All later reads reuse that same bag. Shared services are read through a
 * provider's Value, while per-use objects come from Create or CreateFirst on the matching
 * provider. The component model singleton must be usable by the time any member is first touched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.CommonIcons;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Apart from the FirstOrDefault in FirstCommonIconsProviderOrNull, no member adds caching or
    /// checks of its own. Each goes straight to the bag's provider, so whatever the provider
    /// returns or throws reaches the caller unchanged.
    /// </summary>
    internal static class APEnvironment
    {
        #region Properties
        public static IMessageServiceWithKeys MessageService
        {
            get
            {
                // Reading s_bag.Value here, as in every member, builds and injects the bag on the
                // first access made from anywhere in this class.
                return s_bag.Value.MessageServiceProvider.Value;
            }
        }

        public static IWinFormWrapper FrameForm
        {
            get
            {
                // The form is fetched through the injected proxy on every read and is not stored
                // here, so callers get whatever form the proxy holds at that moment.
                return s_bag.Value.FrameFormProxy.FrameForm;
            }
        }

        public static string ProfileName
        {
            get
            {
                // ProfileInformation is injected directly rather than through a provider, because
                // its attribute is InjectActiveProfile; the name is read from it on each call.
                return s_bag.Value.ProfileInformation.ProfileName;
            }
        }

        public static ILogging LoggingOrNull
        {
            get
            {
                // The logging injection is marked Optional, which matches the OrNull name, so
                // callers should expect that no logger may be available.
                return s_bag.Value.LoggingProvider.Value;
            }
        }

        public static IOnlineManager3 OnlineMgr
        {
            get
            {
                return s_bag.Value.OnlineMgrProvider.Value;
            }
        }
        public static ISyncOnlineFileManager2 SyncOnlineFileMgr
        {
            get
            {
                return s_bag.Value.SyncOnlineFileMgrProvider.Value;
            }
        }
        #endregion

        #region Methods

        public static IUndoManager CreateUndoMgr()
        {
            // Unlike the properties, this goes through a specific-instance provider bound by GUID
            // to one registered implementation, and returns whatever that provider's Create hands
            // back rather than a shared Value.
            return s_bag.Value.UndoMgrProvider.Create();
        }
        /// <summary>
        /// autom. create; may be null
        /// </summary>
        public static IGatewayConfigInterface TryCreateCmpRouter()
        {
            // Each gateway TryCreate method follows this pattern. Its provider is tied by GUID to
            // one implementation of IGatewayConfigInterface, and the injection is Optional, which
            // is why the results are documented as possibly null.
            return s_bag.Value.CmpRouterProvider.Create();
        }
        public static IGatewayConfigInterface TryCreateComPortDrv()
        {
            return s_bag.Value.ComPortDrvProvider.Create();
        }
        public static IGatewayConfigInterface TryCreateShmDrv()
        {
            return s_bag.Value.ShmDrvProvider.Create();
        }
        public static IGatewayConfigInterface TryCreateUdpDrv()
        {
            return s_bag.Value.UdpDrvProvider.Create();
        }
        public static IGatewayConfigInterface TryCreateTcpDrv()
        {
            return s_bag.Value.TcpDrvProvider.Create();
        }
        public static IGatewayConfigInterface TryCreateUsbDrv()
        {
            return s_bag.Value.UsbDrvProvider.Create();
        }
        public static IGatewayConfigInterface TryCreateCanClient()
        {
            return s_bag.Value.CanClientProvider.Create();
        }

        public static IFeatureSettingsManager FeatureSettingsMgrOrNull
        {
            get
            {
                // Backed by an Optional injection, as the OrNull name signals.
                return s_bag.Value.FeatureSettingsMgrProvider.Value;
            }
        }

        public static IDeviceManager6 DeviceMgr
        {
            get
            {
                return s_bag.Value.DeviceMgrProvider.Value;
            }
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get
            {
                return s_bag.Value.TargetSettingsMgrProvider.Value;
            }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get
            {
                // The bag's property is named ProviderProvider because the injected service type
                // is itself a provider; this getter returns that service, not the injection
                // wrapper.
                return s_bag.Value.TargetSettingsProviderProvider.Value;
            }
        }

        public static IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory()
        {
            // This specific-instance injection carries no Optional flag, unlike the gateway and
            // license ones, so it has no may-be-null note.
            return s_bag.Value.POUsInputAssistantCategoryProvider.Create();
        }
        public static IInputAssistantService CreateInputAssistantService()
        {
            return s_bag.Value.InputAssistantServiceProvider.Create();
        }

        public static IObjectManager14 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        public static IUserManagement UserManagement
        {
            get
            {
                return s_bag.Value.UserManagementProvider.Value;
            }
        }

        public static IOptionStorage OptionStorage
        {
            get
            {
                return s_bag.Value.OptionStorageProvider.Value;
            }
        }

        /// <summary>
        /// autom. create; may be null
        /// </summary>
        public static ILicenseRepository TryCreateLicenseRepository()
        {
            // Optional injection bound by GUID, the same as the gateway drivers, hence the
            // may-be-null note.
            return s_bag.Value.LicenseRepositoryProvider.Create();
        }
        /// <summary>
        /// autom. create; may be null
        /// </summary>
        public static ILicenseRepositoryService TryCreateLicenseRepositoryService()
        {
            return s_bag.Value.LicenseRepositoryServiceProvider.Create();
        }

        public static IEngine3 Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }

        public static ILanguageModelManager2 LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }

        /// <returns> may be null</returns>
        public static ICustomGatewaySelector TryCreateFirstCustomGatewaySelector()
        {
            // CreateFirst takes the first of the registered custom gateway selectors. The
            // injection is Optional, so there may be none, which the may-be-null note reflects.
            return s_bag.Value.CustomGatewaySelectorsProvider.CreateFirst();
        }
        
        /// <returns> may be null</returns>
        public static ICustomImageProvider TryCreateFirstCustomImageProvider()
        {
            return s_bag.Value.CustomImageProvidersProvider.CreateFirst();
        }

        static public ICommonIconsProvider FirstCommonIconsProviderOrNull
        {
            get
            {
                // The shared multiple-instance provider yields a sequence here, and FirstOrDefault
                // turns an empty sequence into null. When several icon providers are registered,
                // only the first in the sequence's order is used.
                return s_bag.Value.CommonIconsProvidersProvider.Value.FirstOrDefault();
            }
        }

        static public IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
        {
            get
            {
                // Returns the whole adorner sequence unfiltered, so callers see every registered
                // adorner.
                return s_bag.Value.HiddenObjectAdornersProvider.Value;
            }
        }

        public static IDpiAdapter DpiAdapter
        {
            get
            {
                return s_bag.Value.DpiAdapterProvider.Value;
            }
        }

        public static ISecurityManager2 SecurityMgr
        {
            get
            {
                return s_bag.Value.SecurityMgrProvider.Value;
            }
        }
		
		public static ICustomDeviceIdentificationFilter CustomDeviceIdentificationFilterOrNull
        {
            get
            {
                // Optional injection, as the OrNull name signals.
                return s_bag.Value.CustomDeviceIdentificationFilterProvider.Value;
            }
        }

        public static IComPageCustomizer ComPageCustomizerOrNull
        {
            get
            {
                // Optional injection, as the OrNull name signals.
                return s_bag.Value.ComPageCustomizerProvider.Value;
            }
        }

        public static IX509UIService3 X509UIService3
        {
            get
            {
                return s_bag.Value.X509UIService3Provider.Value;
            }
        }
        #endregion

        #region static Fields
        /// <summary>
        /// A Lazy built with only a factory uses its default thread-safe mode, so concurrent first
        /// reads still create a single DependencyBag. If the constructor throws, Lazy caches the
        /// exception, and every later member access rethrows it.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
        #endregion
    }

    /// <summary>
    /// Holds one provider or injected object per dependency. The component model sets each
    /// attributed property through its private setter during construction, and APEnvironment only
    /// ever reads them.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passing this.GetType() lets the component model find the injection attributes on the
            // properties below. Because injection runs inside the constructor, the bag is
            // populated before Lazy hands it to APEnvironment.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        #region IDependencyInjectable Members

        /// <summary>
        /// Required by IDependencyInjectable. Nothing further is done once injection finishes,
        /// since the properties are only read later on demand.
        /// </summary>
        public void InjectionComplete()
        {
        }
        /// <summary>
        /// Shared single-instance providers are read through Value by APEnvironment. Optional marks
        /// this logging service as one that may be absent.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILogging> LoggingProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager3> OnlineMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISyncOnlineFileManager2> SyncOnlineFileMgrProvider { get; private set; }
        /// <summary>
        /// A specific-instance injection binds to the one implementation identified by the GUID
        /// string. This one has no Optional flag, unlike the gateway drivers that follow.
        /// </summary>
        [InjectSpecificInstance("{80b00ace-b8b1-454a-83f8-f96f29308ec6}")]
        public ISingleInstanceProvider<IUndoManager> UndoMgrProvider { get; private set; }

        /// <summary>
        /// All seven gateway driver providers share one interface type and are told apart only by
        /// their GUIDs; each is Optional and is used through the matching TryCreate method.
        /// </summary>
        [InjectSpecificInstance("{d15e8d7b-cfc7-40d7-83df-280f5d1a7a6b}", Optional = true)]
        public ISingleInstanceProvider<IGatewayConfigInterface> CmpRouterProvider { get; private set; }
        [InjectSpecificInstance("{c85c6465-1f7b-4a27-bc5e-5571019120cf}", Optional = true)]
        public ISingleInstanceProvider<IGatewayConfigInterface> ComPortDrvProvider { get; private set; }
        [InjectSpecificInstance("{911d4ac9-e70e-4e6d-8812-5d0c9426a0f8}", Optional = true)]
        public ISingleInstanceProvider<IGatewayConfigInterface> ShmDrvProvider { get; private set; }
        [InjectSpecificInstance("{a1bd4105-eae5-4165-a811-2f1f857212ee}", Optional = true)]
        public ISingleInstanceProvider<IGatewayConfigInterface> UdpDrvProvider { get; private set; }
        [InjectSpecificInstance("{a21bc4a1-b9c4-4ae2-b63c-f7784c548e64}", Optional = true)]
        public ISingleInstanceProvider<IGatewayConfigInterface> TcpDrvProvider { get; private set; }
        [InjectSpecificInstance("{3F4FF520-C2F4-4C04-9A48-64BF1070FC9E}", Optional = true)]
        public ISingleInstanceProvider<IGatewayConfigInterface> UsbDrvProvider { get; private set; }
        [InjectSpecificInstance("{1E283667-4879-4775-B1F2-02415C16C383}", Optional = true)]
        public ISingleInstanceProvider<IGatewayConfigInterface> CanClientProvider { get; private set; }
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager6> DeviceMgrProvider { get; private set; } 
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
        [InjectSpecificInstance("{d21a3fc9-711a-4446-bc4f-afdb13d4d084}")]
        public ISingleInstanceProvider<IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider { get; private set; }
        [InjectSpecificInstance("{d2f02edb-8505-46aa-a9fa-c12b12910f74}")]
        public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager14> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUserManagement> UserManagementProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
        [InjectSpecificInstance("{8e9708a1-9e3e-4af4-aa0f-c123090391aa}", Optional = true)]
        public ISingleInstanceProvider<ILicenseRepository> LicenseRepositoryProvider { get; private set; }
        [InjectSpecificInstance("{d08f44f0-2832-4d92-a074-c03ff4893bca}", Optional = true)]
        public ISingleInstanceProvider<ILicenseRepositoryService> LicenseRepositoryServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager2> LanguageModelMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
        /// <summary>
        /// The frame form arrives as a proxy, and APEnvironment reads its FrameForm property on
        /// demand.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }
        /// <summary>
        /// A non-shared multiple-instance provider; APEnvironment only ever asks it for the first
        /// instance, through CreateFirst.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ICustomGatewaySelector> CustomGatewaySelectorsProvider { get; private set; }
        /// <summary>
        /// Injected as the active profile object itself, not as a provider.
        /// </summary>
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ICustomImageProvider> CustomImageProvidersProvider { get; private set; }
        /// <summary>
        /// Shared multiple-instance providers expose their instances as a sequence through Value,
        /// which is empty-tolerant at the call site only where FirstOrDefault is used.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<ICommonIconsProvider> CommonIconsProvidersProvider { get; private set; }
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDpiAdapter> DpiAdapterProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISecurityManager2> SecurityMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true, Optional = true)]                	
        public ISharedSingleInstanceProvider<ICustomDeviceIdentificationFilter> CustomDeviceIdentificationFilterProvider { get; private set; }
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IComPageCustomizer> ComPageCustomizerProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IX509UIService3> X509UIService3Provider { get; private set; }

        #endregion
    }
}
