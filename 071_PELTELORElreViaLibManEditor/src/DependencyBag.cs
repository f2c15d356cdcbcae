/*
 * Gathers the services and extensions the library manager editor uses and has the component model
 * fill them in. The constructor passes the instance and its runtime type to
 * ComponentModel.Singleton.InjectDependencies, which populates every attribute-marked property.
 * Because the setters are private, only injection sets them. InjectSpecificInstance picks one
 * implementation by GUID, InjectSingleInstance picks by interface alone, and
 * InjectMultipleInstances collects every implementation. Shared = true pairs with the
 * ISharedSingleInstanceProvider and ISharedMultipleInstancesProvider property types, and
 * properties marked Optional may have no implementation behind them.
 */
#region #using Directives

using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.DeviceObject;
#endregion


namespace PELTELOR.ElreVia.LibManEditor
{
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// GetType() rather than typeof(DependencyBag) gives the injector the runtime type, so
			// its attribute-marked properties are the ones seen.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		#region #Events
		#endregion

		#region #Functions

		#region IDependencyInjectable Members

		/// <summary>
		/// Nothing to do after injection; all the work is in the attributes on the properties
		/// below.
		/// </summary>
		public void InjectionComplete()
		{
		}

		#endregion
		#endregion

		#region #Properties
		#region Instance Injections
		/// <summary>
		/// Bound to the undo manager implementation with this GUID, not to whichever implementation
		/// of IUndoManager comes first.
		/// </summary>
		[InjectSpecificInstance("{80b00ace-b8b1-454a-83f8-f96f29308ec6}")]
		public ISingleInstanceProvider<IUndoManager> UndoMgrProvider { get; private set; }

		/// <summary>
		/// Optional, unlike the target settings manager below, so feature settings may have no
		/// manager behind this provider.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }

		[InjectSpecificInstance("{085afe48-c5d8-4ea5-ab0d-b35701fa6009}")]
		public ISingleInstanceProvider<IProjectInfoObject> ProjectInfoObjectProvider { get; private set; }

		[InjectSpecificInstance("{78562ae7-5a2e-4542-9033-c5c093009235}")]
		public ISingleInstanceProvider<IVersion> VersionImplProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		[InjectSpecificInstance("{d21a3fc9-711a-4446-bc4f-afdb13d4d084}")]
		public ISingleInstanceProvider<IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider { get; private set; }

		[InjectSpecificInstance("{f769cd81-01ce-4a23-b68f-9da743f87fd5}")]
		public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }

		[InjectSpecificInstance("{b06828cd-f400-4f26-ab61-ee945b3e0264}")]
		public ISingleInstanceProvider<IInstanceCallsInputAssistantCategory> InstanceCallsInputAssistantCategoryProvider { get; private set; }

		[InjectSpecificInstance("{8ce8ae5c-8702-49e1-b826-77e806a95c31}")]
		public ISingleInstanceProvider<ISTImplementationKeywordsInputAssistantCategory> STImplementationKeywordsInputAssistantCategoryProvider { get; private set; }

		[InjectSpecificInstance("{8b56a3e9-657d-4547-831f-fd3f143d9031}")]
		public ISingleInstanceProvider<IConversionOperatorsInputAssistantCategory> ConversionOperatorsInputAssistantCategoryProvider { get; private set; }

		[InjectSpecificInstance("{d2f02edb-8505-46aa-a9fa-c12b12910f74}")]
		public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

		/// <summary>
		/// The object manager is shared and bound by interface only, with no GUID.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

		[InjectSpecificInstance("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}")]
		public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }

		[InjectSpecificInstance("{fc219efa-ad09-425e-9f61-dd7d291245d0}")]
		public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

		/// <summary>
		/// Combines a specific GUID with Shared = true, hence the shared provider type, as does the
		/// managed library manager below.
		/// </summary>
		[InjectSpecificInstance("{b303f5ce-75ff-4668-a777-7da8debb449c}", Shared = true)]
		public ISharedSingleInstanceProvider<ILibraryPlaceholderResolution2> PlaceholderResolutionProvider { get; private set; }

		[InjectSpecificInstance("{2846ad45-4ab1-4511-8fb7-fa0376c588d6}", Shared = true)]
		public ISharedSingleInstanceProvider<IManagedLibraryManager11> ManagedLibraryMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILibraryLoader15> LibraryLoaderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSpecificInstance("{45b724b3-d433-4d3d-bd0d-71042292ed0b}")]
		public ISingleInstanceProvider<IVisualInterfaceService> VisualInterfaceServiceProvider { get; private set; }

		[InjectSpecificInstance("{37311807-6228-42fd-8258-23b4c2669f54}")]
		public ISingleInstanceProvider<INavigatorControl> NavigatorControlProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IVisualizationProfileManager4> VisualProfileMgrProvider { get; private set; }

		[InjectSpecificInstance("{caa263f7-7301-49c4-8777-36d1300afbb5}")]
		public ISingleInstanceProvider<ISingleLineIECTextEditor> SingleLineIECTextEditorProvider { get; private set; }

		/// <summary>
		/// The engine is injected through its IEngine3 interface as a shared single instance.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

		/// <summary>
		/// Optional specific instances: this one and the device catalogue filter below carry a GUID
		/// but may be absent.
		/// </summary>
		[InjectSpecificInstance("{bb638ad5-b61d-4e5e-af2a-c68e0100bfeb}", Optional=true)]
		public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IReloadedSourceLibraries> ReloadedSourceLibrariesProvider { get; private set; }

		[InjectSpecificInstance("{03c2b5ae-3177-4457-8f3f-24b86bb94f8b}", Optional=true)]
		public ISingleInstanceProvider<IDeviceCatalogueFilter> PLCFilterProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

		/// <summary>
		/// Injects a proxy for the main window rather than a provider, for use as a dialog owner.
		/// </summary>
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		/// <summary>
		/// Collects all library filter providers as a shared set, which may be empty since it is
		/// optional.
		/// </summary>
		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<ILibraryFilterProvider> LibraryFilterProvidersProvider { get; private set; }

		/// <summary>
		/// Injected type information, neither a provider nor bound to a GUID.
		/// </summary>
		[InjectAnyTypeInformation]
		public IAnyTypeInformation AnyTypeInfo { get; private set; }

        /// <summary>
        /// Editor extensions and view factories are non-shared multiple instances, each optional.
        /// </summary>
        [InjectMultipleInstances(Optional=true)]
        public IMultipleInstancesProvider<ILibManEditorExtension> LibManEditorExtensionsProvider { get; private set; }

        [InjectMultipleInstances(Optional=true)]
        public IMultipleInstancesProvider<ILibManEditorViewFactory> LibManEditorViewFactoriesProvider { get; private set; }

        /// <summary>
        /// Download link providers and view factory selectors are shared and optional sets.
        /// </summary>
        [InjectMultipleInstances(Optional = true, Shared = true)]
        public ISharedMultipleInstancesProvider<ILibraryDownloadUrlProvider> LibraryDownloadUrlProvidersProvider { get; private set; }

        [InjectMultipleInstances(Optional=true,Shared=true)]
        public ISharedMultipleInstancesProvider<ICustomizedLibManEditorViewFactorySelector> CustomizedLibManEditorViewFactorySelectorsProvider { get; private set; }

		/// <summary>
		/// A second target settings dependency, the provider interface, besides the manager
		/// injected earlier.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
		#endregion
		#endregion
	}
}
