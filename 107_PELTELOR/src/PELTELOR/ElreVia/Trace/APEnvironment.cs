/*
 * Gives the trace code one static entry point to the platform services and factories it uses. A
 * lazily built DependencyBag holds one provider per service, and its tagged properties get their
 * values through the injection call in its constructor. Each static member here first reads
 * s_bag.Value, so the first access from anywhere triggers that construction. Properties read the
 * Value of a shared provider, Create methods call Create on a non-shared one, and one method asks
 * a multi-instance provider for its first entry. Adding a service means adding a tagged provider
 * property to the bag and a matching member here.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Trace
{
    internal static class APEnvironment
    {
        /// <summary>
        /// A Lazy built with only a factory uses the thread-safe ExecutionAndPublication mode, so
        /// concurrent first callers share one DependencyBag. In that mode an exception thrown by
        /// the constructor is cached and rethrown on every later access, so a failed injection is
        /// not retried for the life of the process.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() =>
        {
            return new DependencyBag();
        });

        /// <summary>
        /// Nothing is cached in this class beyond the bag itself; every property access goes back
        /// to its provider's Value, so whatever the provider hands out at that moment is returned.
        /// </summary>
        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

        /// <summary>
        /// Unlike its neighbours, this reads a plain injected object rather than a provider, so
        /// there is no Value or Create step.
        /// </summary>
        public static String ProfileName => s_bag.Value.ProfileInformation.ProfileName;

        /// <summary>
        /// Some members spell out full namespaces and others rely on the using directives; both
        /// forms name the same interfaces, so either style works when adding a member.
        /// </summary>
        public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager16 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static IEngine8 Engine => s_bag.Value.EngineProvider.Value;

        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

        public static IOnlineManager2 OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

        public static PELTELOR.ElreVia.Core.Messages.IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;

        public static PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;

        /// <summary>
        /// Factory members like this one call Create on a non-shared provider instead of reading
        /// Value. Keep that split when adding members: a bag property declared as
        /// ISharedSingleInstanceProvider is read through Value, an ISingleInstanceProvider through
        /// Create.
        /// </summary>
        public static PELTELOR.ElreVia.InputAssistant.IInputAssistantService CreateInputAssistantService()
        {
            return s_bag.Value.InputAssistantServiceProvider.Create();
        }

        public static PELTELOR.ElreVia.InputAssistant.IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory()
        {
            return s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
        }

        public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory2 CreateParameterInputAssistantCategory()
        {
            return s_bag.Value.ParameterInputAssistantCategoryProvider.Create();
        }

        public static PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor8 CreateSingleLineIECTextEditor()
        {
            return s_bag.Value.SingleLineIECTextEditorProvider.Create();
        }

        public static PELTELOR.ElreVia.InputAssistant.IIntelliSenseBuilder CreateIntelliSenseBuilder()
        {
            return s_bag.Value.IntelliSenseBuilderProvider.Create();
        }

        /// <summary>
        /// The trace object factories from here to CreateTraceVariable each go to their own
        /// specifically identified provider, so settings, records, manager info and variables come
        /// from separate bindings even though they are used together.
        /// </summary>
        public static PELTELOR.ElreVia.TraceObject.ITraceSettings CreateTraceSettings()
        {
            return s_bag.Value.TraceSettingsProvider.Create();
        }

        public static PELTELOR.ElreVia.TraceObject.ITraceRecord6 CreateTraceRecord()
        {
            return s_bag.Value.TraceRecordProvider.Create();
        }

        public static PELTELOR.ElreVia.Core.Online.ITraceMgrInfo CreateTraceMgrInfo()
        {
            return s_bag.Value.TraceMgrInfoProvider.Create();
        }

        public static PELTELOR.ElreVia.TraceObject.ITraceVariable2 CreateTraceVariable()
        {
            return s_bag.Value.TraceVariableProvider.Create();
        }

        /// <summary>
        /// Read through Value like the manager properties above, because its bag property is a
        /// shared single-instance provider.
        /// </summary>
        public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;

        public static PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities2 LanguageModelUtilities => s_bag.Value.LanguageModelUtilitiesProvider.Value;

        public static PELTELOR.ElreVia.LibManObject.ILibraryLoader6 LibraryLoader => s_bag.Value.LibraryLoaderProvider.Value;

        /// <summary>
        /// Its provider is the only single-instance one injected with Optional set; the OrNull name
        /// marks that, unlike the other properties, a result may be missing.
        /// </summary>
        public static PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfileManager VisualProfileMgrOrNull => s_bag.Value.VisualProfileMgrProvider.Value;

        /// <summary>
        /// The three diff factories return viewer, modifications table and list algorithm objects
        /// from separate specific-instance providers; none of them is shared, so each call goes
        /// through Create.
        /// </summary>
        public static PELTELOR.ElreVia.ProjectCompare.IDiffGenericViewer CreateGenericDiffView()
        {
            return s_bag.Value.GenericDiffViewProvider.Create();
        }

        public static PELTELOR.ElreVia.ProjectCompare.IDiffGenericModificationsTable CreateDiffModificationsTable()
        {
            return s_bag.Value.DiffModificationsTableProvider.Create();
        }

        public static IDiffGenericListModificationAlgorithm CreateDiffGenericListModification()
        {
            return s_bag.Value.DiffGenericListModificationProvider.Create();
        }

        public static PELTELOR.ElreVia.OnlineUI.IOnlineUIServices2 OnlineUIMgr => s_bag.Value.OnlineUIMgrProvider.Value;

        public static PELTELOR.ElreVia.DeviceObject.IDeviceManager DeviceMgr => s_bag.Value.DeviceMgrProvider.Value;

        /// <summary>
        /// The XML and binary factories return the same IArchiveReader and IArchiveWriter types, so
        /// the caller picks the format by choosing the factory; the returned type does not tell
        /// them apart.
        /// </summary>
        public static PELTELOR.ElreVia.Core.Objects.IArchiveReader CreateXmlArchiveReader()
        {
            return s_bag.Value.XmlArchiveReaderProvider.Create();
        }

        public static PELTELOR.ElreVia.Core.Objects.IArchiveWriter CreateXmlArchiveWriter()
        {
            return s_bag.Value.XmlArchiveWriterProvider.Create();
        }

        /// <summary>
        /// The provider behind this is injected with InjectMultipleInstances and Optional set, so
        /// zero, one or several implementations can be present; CreateFirst is asked for the first
        /// of them, and the Try name marks that there may be none.
        /// </summary>
        public static ISystemTaskCycleTimeProvider TryCreateFirstSystemTaskCycleTimeProvider() {
            return s_bag.Value.SystemTaskCycleTimeProvidersProvider.CreateFirst();
        }

        /// <summary>
        /// DpiAdapter comes from a shared single-instance provider with no identifier, like the
        /// manager properties near the top.
        /// </summary>
        public static IDpiAdapter DpiAdapter => s_bag.Value.DpiAdapterProvider.Value;

        public static Core.Objects.IArchiveWriter CreateBinaryArchiveWriter() {
            return s_bag.Value.BinaryArchiveWriterProvider.Create();
        }

        public static Core.Objects.IArchiveReader CreateBinaryArchiveReader() {
            return s_bag.Value.BinaryArchiveReaderProvider.Create();
        }

        /// <summary>
        /// ParamHelper and the next four members read providers tagged with a specific identifier
        /// and with Shared set, so they pair InjectSpecificInstance with a shared provider and are
        /// read through Value.
        /// </summary>
        public static DeviceObject.IParamHelper ParamHelper => s_bag.Value.ParamHelperProvider.Value;
      
        public static TraceObject.ITraceConfigurationUtilities2 TraceConfigurationUtilities => s_bag.Value.TraceConfigurationUtilitiesProvider.Value;

        public static TraceObject.ITraceTypeHelper2 TraceTypeHelper => s_bag.Value.TraceTypeHelperProvider.Value;

        public static ObjectManagerUtilities.IObjectManagerUtilities3 ObjectMgrUtilities => s_bag.Value.ObjectMgrUtilitiesProvider.Value;

        public static IOfflineDeviceTraceManager DeviceTraceMgr => s_bag.Value.DeviceTraceMgrProvider.Value;

        /// <summary>
        /// The eight settings and diagram factories from here to the end each call Create on a
        /// specifically identified provider without Shared.
        /// </summary>
        public static IAppearanceSettings CreateAppearanceSettings() {
            return s_bag.Value.AppearanceSettingsProvider.Create();
        }

        public static IDiagramSettings CreateDiagramSettings() {
            return s_bag.Value.DiagramSettingsProvider.Create();
        }

        public static IAxisSettings2 CreateAxisSettings() {
            return s_bag.Value.AxisSettingsProvider.Create();
        }

        public static IFontDesc2 CreateFontDesc() {
            return s_bag.Value.FontDescProvider.Create();
        }

        public static ITraceDiagramAppearance CreateTraceDiagramAppearance() {
            return s_bag.Value.TraceDiagramAppearanceProvider.Create();
        }

        public static ITraceDiagramCollection CreateTraceDiagramCollection() {
            return s_bag.Value.TraceDiagramCollectionProvider.Create();
        }

        public static ITraceDiagramVariableCollection CreateTraceDiagramVariableCollection() {
            return s_bag.Value.TraceDiagramVariableCollectionProvider.Create();
        }

        public static ITraceDefaultConfiguration CreateTraceDefaultConfiguration() {
            return s_bag.Value.TraceDefaultConfigurationProvider.Create();
        }
    }

    /// <summary>
    /// Dependency bag.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// The properties below have private setters and are assigned nowhere else in this class,
        /// so their values come from this call, which receives this instance and its runtime type.
        /// Through APEnvironment's Lazy, this runs at most once.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Nothing needs to run once injection ends, because the bag only holds providers and
        /// APEnvironment resolves services from them on demand.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Shared entries without an identifier pair InjectSingleInstance(Shared = true) with
        /// ISharedSingleInstanceProvider; APEnvironment exposes each of them as a property that
        /// reads Value.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider {get; private set;}

        /// <summary>
        /// The only property here holding a value rather than a provider; it is tagged
        /// InjectActiveProfile, and APEnvironment reads ProfileName straight from it.
        /// </summary>
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation {get; private set;}

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager16> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine8> EngineProvider {get; private set;}

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider {get; private set;}

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager2> OnlineMgrProvider {get; private set;}

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider {get; private set;}

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider {get; private set;}

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        /// <summary>
        /// Specific-instance entries without Shared use ISingleInstanceProvider and back the Create
        /// methods in APEnvironment; each carries its own identifier string on the attribute.
        /// </summary>
        [InjectSpecificInstance("{d2f02edb-8505-46aa-a9fa-c12b12910f74}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IInputAssistantService> InputAssistantServiceProvider { get; private set; }

        [InjectSpecificInstance("{f769cd81-01ce-4a23-b68f-9da743f87fd5}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{4e3d7936-ab2b-4cfc-acfb-45f33f350485}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory2> ParameterInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{caa263f7-7301-49c4-8777-36d1300afbb5}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor8> SingleLineIECTextEditorProvider { get; private set; }

        [InjectSpecificInstance("{da319510-d724-48b0-8081-eef7095df53d}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IIntelliSenseBuilder> IntelliSenseBuilderProvider { get; private set; }

        [InjectSpecificInstance("{8aaaee37-d2e1-4e99-b58f-acd4f8bf698f}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.TraceObject.ITraceSettings> TraceSettingsProvider { get; private set; }

        [InjectSpecificInstance("{988743cb-81f4-49a7-8a04-2490e2ab1c5e}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.TraceObject.ITraceRecord6> TraceRecordProvider { get; private set; }

        [InjectSpecificInstance("{d76bb3dd-c9fd-4ad7-9f75-9d9ac6387a89}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Online.ITraceMgrInfo> TraceMgrInfoProvider { get; private set; }

        [InjectSpecificInstance("{b6a18d24-a045-4a81-a2ac-7044c6f553c0}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.TraceObject.ITraceVariable2> TraceVariableProvider { get; private set; }

        /// <summary>
        /// A shared entry like the managers above, so APEnvironment.TargetSettingsProvider reads
        /// its Value.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities2> LanguageModelUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.LibManObject.ILibraryLoader6> LibraryLoaderProvider { get; private set; }

        /// <summary>
        /// Optional is set here, while every other single-instance entry in the bag leaves it
        /// unset.
        /// </summary>
        [InjectSingleInstance(Shared=true, Optional=true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfileManager> VisualProfileMgrProvider { get; private set; }

        [InjectSpecificInstance("{4ab31b8f-5888-43b3-ae11-04940adfb1aa}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.ProjectCompare.IDiffGenericViewer> GenericDiffViewProvider { get; private set; }

        [InjectSpecificInstance("{4f50d56b-3093-4c7b-840b-5a0f4c5ac66e}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.ProjectCompare.IDiffGenericModificationsTable> DiffModificationsTableProvider { get; private set; }

        [InjectSpecificInstance("{86434326-e182-4aca-9153-be6473404a00}")]
        public ISingleInstanceProvider<IDiffGenericListModificationAlgorithm> DiffGenericListModificationProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.OnlineUI.IOnlineUIServices2> OnlineUIMgrProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.DeviceObject.IDeviceManager> DeviceMgrProvider { get; private set; }

        /// <summary>
        /// This and XmlArchiveWriterProvider share their interface types with
        /// BinaryArchiveReaderProvider and BinaryArchiveWriterProvider; only the identifiers and
        /// property names separate the XML and binary variants.
        /// </summary>
        [InjectSpecificInstance("{0062bbb3-1cc2-4e64-b515-cab76c9f7ebb}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveReader> XmlArchiveReaderProvider { get; private set; }

        [InjectSpecificInstance("{faf50513-65d5-400a-9c60-0f93d2fe68a2}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveWriter> XmlArchiveWriterProvider { get; private set; }

        /// <summary>
        /// The only multi-instance entry in the bag; it is marked Optional, and APEnvironment uses
        /// it only through CreateFirst.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<TraceObject.ISystemTaskCycleTimeProvider> SystemTaskCycleTimeProvidersProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Views.IDpiAdapter> DpiAdapterProvider { get; private set; }

        [InjectSpecificInstance("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}")]
        public ISingleInstanceProvider<Core.Objects.IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }

        [InjectSpecificInstance("{fc219efa-ad09-425e-9f61-dd7d291245d0}")]
        public ISingleInstanceProvider<Core.Objects.IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

        /// <summary>
        /// Specific-instance entries can also set Shared = true, and the property type is then the
        /// shared provider, as for the five entries from here through DeviceTraceMgrProvider.
        /// </summary>
        [InjectSpecificInstance("{352c5672-4b3f-4768-a3f9-c114027f5870}", Shared = true)]
        public ISharedSingleInstanceProvider<DeviceObject.IParamHelper> ParamHelperProvider { get; private set; }

        [InjectSpecificInstance("{0fac7459-bbb2-4e42-9d8a-13d126a09d40}", Shared = true)]
        public ISharedSingleInstanceProvider<TraceObject.ITraceConfigurationUtilities2> TraceConfigurationUtilitiesProvider {get; private set; }

        [InjectSpecificInstance("{300bd1ec-c424-4866-9450-25e331ff1ade}", Shared = true)]
        public ISharedSingleInstanceProvider<TraceObject.ITraceTypeHelper2> TraceTypeHelperProvider { get; private set; }

        [InjectSpecificInstance("{41892ae0-6612-4007-9931-dd544013765f}", Shared = true)]
        public ISharedSingleInstanceProvider<ObjectManagerUtilities.IObjectManagerUtilities3> ObjectMgrUtilitiesProvider {get; private set;}

        [InjectSpecificInstance("{4611170c-e69b-434c-a029-1acd3b5b31ab}", Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IOfflineDeviceTraceManager> DeviceTraceMgrProvider {get; private set;}

        /// <summary>
        /// These eight providers, through TraceDefaultConfigurationProvider, are specific-instance
        /// entries without Shared, and each backs one Create method at the end of APEnvironment.
        /// </summary>
        [InjectSpecificInstance("{99DFF181-10AD-4b60-AF8A-66AB1D5EEBE9}")]
        public ISingleInstanceProvider<IAppearanceSettings> AppearanceSettingsProvider { get; private set; }

        [InjectSpecificInstance("{61889F9A-966B-4cce-8523-BDFA9A5AB097}")]
        public ISingleInstanceProvider<IDiagramSettings> DiagramSettingsProvider { get; private set; }

        [InjectSpecificInstance("{6ACE1446-1A6B-4117-97C0-65C2081A8054}")]
        public ISingleInstanceProvider<IAxisSettings2> AxisSettingsProvider { get; private set; }

        [InjectSpecificInstance("{3371A5FA-E13C-4960-9E27-0A2C6BA51CD5}")]
        public ISingleInstanceProvider<IFontDesc2> FontDescProvider { get; private set; }

        [InjectSpecificInstance("{0EBF0881-00E4-43F4-9E5D-C297518B153E}")]
        public ISingleInstanceProvider<ITraceDiagramAppearance> TraceDiagramAppearanceProvider { get; private set; }

        [InjectSpecificInstance("{09C4E4DE-82A7-4BC3-B8AC-0EED481C722D}")]
        public ISingleInstanceProvider<ITraceDiagramCollection> TraceDiagramCollectionProvider { get; private set; }

        [InjectSpecificInstance("{732A698E-182D-4C08-BE90-B42C1A34EBAE}")]
        public ISingleInstanceProvider<ITraceDiagramVariableCollection> TraceDiagramVariableCollectionProvider { get; private set; }

        [InjectSpecificInstance("{50BE7D3B-4043-48D9-9020-CEDB72F03468}")]
        public ISingleInstanceProvider<ITraceDefaultConfiguration> TraceDefaultConfigurationProvider { get; private set; }
    }
}
