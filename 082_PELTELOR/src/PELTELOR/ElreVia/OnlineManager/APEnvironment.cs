/*
 * Gives the online manager static access to the environment's services through one DependencyBag,
 * which lives in a static field for the rest of the process. Every property and Create method
 * starts with s_bag.Value, so whichever member is used first runs the bag's constructor, and that
 * constructor hands the bag to ComponentModel.Singleton.InjectDependencies to fill its attributed
 * properties. The properties read Value from shared providers, while the Create and TryCreate
 * methods call their provider again on every call, and nothing they return is cached here. The
 * frontend members go through the same bag as the backend ones.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Static entry point to the environment's services that the online manager uses. The bag is
	/// injected on the first access and then shared for the whole process.
	/// </summary>
	internal static class APEnvironment
	{
		/// <summary>
		/// Lazy&lt;T&gt; built with only a factory uses the thread-safe ExecutionAndPublication
		/// mode, so concurrent first accesses build and inject a single bag; if the constructor
		/// throws, Lazy keeps that exception and rethrows it on every later access.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		#region Backend Section

		/// <summary>
		/// Like the other single-instance properties, this reads the provider's Value on each call
		/// instead of keeping its own reference, so it reflects whatever the shared provider holds
		/// at that moment.
		/// </summary>
		public static IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		/// <summary>
		/// The online manager is this part's own system instance; its internal members
		/// (gateway client manager, monitoring) are reached through it.
		/// </summary>
		public static OnlineManager OnlineMgr
		{
			// The hard cast turns the injected IOnlineManager back into the concrete
			// OnlineManager; if the registered instance is any other implementation, the getter
			// throws InvalidCastException.
			get { return (OnlineManager)s_bag.Value.OnlineMgrProvider.Value; }
		}

		public static IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static ILanguageModelManager LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static ILanguageModelUtilities LanguageModelUtilities
		{
			get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
		}

		public static ICompilerVersionManager CompilerVersionMgr
		{
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}

		public static ITargetSettingsManager TargetSettingsMgr
		{
			get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
		}

		public static ITargetSettingsProvider TargetSettingsProvider
		{
			get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
		}

		public static IDeviceRepository DeviceRepository
		{
			get { return s_bag.Value.DeviceRepositoryProvider.Value; }
		}

		public static IDeviceManager DeviceMgr
		{
			get { return s_bag.Value.DeviceMgrProvider.Value; }
		}

		public static IBPManager BPMgr
		{
			get { return s_bag.Value.BPMgrProvider.Value; }
		}

		public static ISecurityManager3 SecurityMgr
		{
			get { return s_bag.Value.SecurityMgrProvider.Value; }
		}

		public static IOptionStorage OptionStorage
		{
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}

		/// <summary>
		/// Injected as optional: null when no customizer is installed.
		/// </summary>
		public static IGatewayConnectionCustomizer GatewayConnectionCustomizerOrNull
		{
			get { return s_bag.Value.GatewayConnectionCustomizerProvider.Value; }
		}

		public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
		{
			get { return s_bag.Value.HiddenObjectAdornersProvider.Value; }
		}

		public static string ProfileName
		{
			// The profile is injected as a plain IProfileInformation rather than through a
			// provider, so there is no Value step here.
			get { return s_bag.Value.ActiveProfile.ProfileName; }
		}

		public static IEnumerable<IGatewayClient> CreateGatewayClients()
		{
			// Calls Create on the multiple-instances provider each time and caches nothing; a
			// caller that needs the same set twice should keep the result rather than call again.
			return s_bag.Value.GatewayClientsProvider.Create();
		}

		public static IEnumerable<IGatewayConfigEditorFactory> CreateGatewayConfigEditorFactories()
		{
			return s_bag.Value.GatewayConfigEditorFactoriesProvider.Create();
		}

		public static IEnumerable<IInteractiveLoginHandler> CreateInteractiveLoginHandlers()
		{
			return s_bag.Value.InteractiveLoginHandlersProvider.Create();
		}

		public static IEnumerable<IOnlineFeatureChecker> CreateOnlineFeatureCheckers()
		{
			return s_bag.Value.OnlineFeatureCheckersProvider.Create();
		}

		public static IEnumerable<ISyncOnlineFileProvider> CreateSyncOnlineFileProviders()
		{
			return s_bag.Value.SyncOnlineFileProvidersProvider.Create();
		}

		/// <summary>
		/// Returns the whole sequence from the provider's Create, not a single blob provider;
		/// picking one from it is left to the caller.
		/// </summary>
		public static IEnumerable<ICompactDownloadBlobProvider> TryCreateFirstCompactDownloadBlob()
		{
			return s_bag.Value.CompactDownloadBlobProvidersProvider.Create();
		}

		/// <summary>
		/// Bound to one fixed instance id in the bag, so this yields that registered IArchiveWriter
		/// implementation and not just any writer.
		/// </summary>
		public static IArchiveWriter CreateXmlArchiveWriter()
		{
			return s_bag.Value.XmlArchiveWriterProvider.Create();
		}

		public static IArchiveReader CreateXmlArchiveReader()
		{
			return s_bag.Value.XmlArchiveReaderProvider.Create();
		}

		public static ILoggerTextTranslatorFactory CreateLoggerTextTranslatorFactory()
		{
			return s_bag.Value.LoggerTextTranslatorFactoryProvider.Create();
		}

		public static IDeviceAddressHandler2 CreateDeviceAddressHandler()
		{
			return s_bag.Value.DeviceAddressHandlerProvider.Create();
		}

		public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
		{
			return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
		}

		public static IAddressCalculator TryCreateAddressCalculator()
		{
			return s_bag.Value.AddressCalculatorProvider.Create();
		}

		/// <summary>
		/// Code386Provider is tied to one fixed instance id, while CreateCodegenerator below
		/// chooses the implementation from the GUID it is given.
		/// </summary>
		public static ICodegenerator CreateCode386()
		{
			return s_bag.Value.Code386Provider.Create();
		}

		public static ICodegenerator CreateCodegenerator(Guid typeGuid)
		{
			// typeGuid selects which registered ICodegenerator the any-instance provider builds.
			return s_bag.Value.CodegeneratorProvider.Create(typeGuid);
		}

		public static object Create(Guid typeGuid)
		{
			return s_bag.Value.AnyProvider.Create(typeGuid);
		}

		/// <summary>
		/// Same lookup as Create, but through AnyProvider.TryCreate; both return object, so callers
		/// cast the result themselves.
		/// </summary>
		public static object TryCreate(Guid typeGuid)
		{
			return s_bag.Value.AnyProvider.TryCreate(typeGuid);
		}

		#endregion

		#region Frontend Section

		public static IMessageService3 MessageService
		{
			// The as cast yields null instead of throwing when the injected message service does
			// not implement IMessageService3, so callers must check for null.
			get { return s_bag.Value.MessageServiceProvider.Value as IMessageService3; }
		}

		public static IWinFormWrapper FrameForm
		{
			// Goes through the injected proxy on every call instead of keeping the frame form, so
			// the value is whatever the proxy holds at that moment.
			get { return s_bag.Value.FrameFormProxy.FrameForm; }
		}

		#endregion
	}

	/// <summary>
	/// Specifies all component dependencies of the online manager.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Injection runs inside the constructor, so a bag is fully filled as soon as new returns;
		/// the private setters are left for the injector, which is given the bag and its runtime
		/// type.
		/// </summary>
		public DependencyBag()
		{
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		/// <summary>
		/// Required by IDependencyInjectable; the bag needs no further work once its properties are
		/// set.
		/// </summary>
		public void InjectionComplete() { }

		/// <summary>
		/// Shared = true marks the providers that APEnvironment reads through Value; the unshared
		/// providers further down are the ones it calls Create on.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IBPManager> BPMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ISecurityManager3> SecurityMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IGatewayConnectionCustomizer> GatewayConnectionCustomizerProvider { get; private set; }

		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

		[InjectActiveProfile]
		public IProfileInformation ActiveProfile { get; private set; }

		/// <summary>
		/// Not marked Optional, unlike the other gateway-related lists below.
		/// </summary>
		[InjectMultipleInstances]
		public IMultipleInstancesProvider<IGatewayClient> GatewayClientsProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IGatewayConfigEditorFactory> GatewayConfigEditorFactoriesProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IInteractiveLoginHandler> InteractiveLoginHandlersProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IOnlineFeatureChecker> OnlineFeatureCheckersProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<ISyncOnlineFileProvider> SyncOnlineFileProvidersProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<ICompactDownloadBlobProvider> CompactDownloadBlobProvidersProvider { get; private set; }

		/// <summary>
		/// Specific-instance providers are chosen by the fixed id in the attribute, and these ids
		/// must match the registered implementations exactly.
		/// </summary>
		[InjectSpecificInstance("{faf50513-65d5-400a-9c60-0f93d2fe68a2}")]
		public ISingleInstanceProvider<IArchiveWriter> XmlArchiveWriterProvider { get; private set; }

		[InjectSpecificInstance("{0062bbb3-1cc2-4e64-b515-cab76c9f7ebb}")]
		public ISingleInstanceProvider<IArchiveReader> XmlArchiveReaderProvider { get; private set; }

		[InjectSpecificInstance("{9B0A3E3E-17E2-43b7-9915-7E4F7F52D885}", Optional = true)]
		public ISingleInstanceProvider<ILoggerTextTranslatorFactory> LoggerTextTranslatorFactoryProvider { get; private set; }

		[InjectSpecificInstance("{E4609750-8D7E-4eff-A0C5-98572176C1AF}", Optional = true)]
		public ISingleInstanceProvider<IDeviceAddressHandler2> DeviceAddressHandlerProvider { get; private set; }

		[InjectSpecificInstance("{bb638ad5-b61d-4e5e-af2a-c68e0100bfeb}", Optional = true)]
		public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IAddressCalculator> AddressCalculatorProvider { get; private set; }

		[InjectSpecificInstance("{C746DD9C-011F-4ab9-A555-EB14C69F50CF}")]
		public ISingleInstanceProvider<ICodegenerator> Code386Provider { get; private set; }

		/// <summary>
		/// Any-instance providers take the GUID at call time, which is how CreateCodegenerator,
		/// Create and TryCreate choose what to build.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<ICodegenerator> CodegeneratorProvider { get; private set; }

		[InjectAnyInstance]
		public IAnyInstanceProvider<object> AnyProvider { get; private set; }

		/// <summary>
		/// Injected as plain IMessageService; APEnvironment.MessageService narrows it to
		/// IMessageService3.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageService> MessageServiceProvider { get; private set; }

		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }
	}
}
