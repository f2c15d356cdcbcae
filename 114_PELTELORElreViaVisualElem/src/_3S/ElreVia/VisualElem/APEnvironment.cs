// Direct access to the components the
// visual elements use, through its DependencyBag (injected once on first use).
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.LibManObject;

using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.AlarmConfigurationObjects;


namespace PELTELOR.ElreVia.VisualElem
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; with a factory and no mode argument is thread-safe, so concurrent first
        /// calls build a single DependencyBag. If the DependencyBag constructor throws, Lazy caches
        /// the exception and every later access rethrows it.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Returns null when the provider is null instead of throwing, which lets optional
        /// components be absent.
        /// </summary>
        static T TryCreate<T>(ISingleInstanceProvider<T> provider) where T : class
        {
            return provider != null ? provider.Create() : null;
        }

        /// <summary>
        /// Reads the frame form through a proxy object, whereas the other properties read the Value
        /// of a provider.
        /// </summary>
        public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }

        /// <summary>
        /// Properties with a getter read the provider's Value on each access; nothing is cached in
        /// this class.
        /// </summary>
        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }

        public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }

        public static ILanguageModelManager21 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

        public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }

        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

        public static ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }

        public static IMessageStorage MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }

        public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }

        public static IApplicationConfigurationEvaluator ApplicationConfigurationEvaluator { get { return s_bag.Value.ApplicationConfigurationEvaluatorProvider.Value; } }

        public static IObjectManagerUtilities3 ObjectMgrUtilities { get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; } }

        public static IVisualizationProfileManager6 VisualProfileMgr { get { return s_bag.Value.VisualProfileMgrProvider.Value; } }

        public static IDpiAdapter DpiAdapter { get { return s_bag.Value.DpiAdapterProvider.Value; } }

        /// <summary>
        /// The Create methods ask their provider on every call. A null provider makes them throw
        /// NullReferenceException, unlike the Try variants here.
        /// </summary>
        public static IVisualObjectSearchAlgorithms2 CreateVisualizationAlgorithmHelper() { return s_bag.Value.VisualizationAlgorithmHelperProvider.Create(); }

        public static IVisualInterfaceService2 CreateVisualInterfaceService() { return s_bag.Value.VisualInterfaceServiceProvider.Create(); }

        /// <summary>
        /// The only typed factory here that tolerates a missing provider, returning null then;
        /// callers must check for null.
        /// </summary>
        public static ITargetVisuLight TryCreateTargetVisuLight() { return TryCreate(s_bag.Value.TargetVisuLightProvider); }

        public static IGlobalTextListSearcher CreateGlobalTextListSearcher() { return s_bag.Value.GlobalTextListSearcherProvider.Create(); }

        public static IMessageCategory VisualMessageCategory { get { return s_bag.Value.VisualMessageCategoryProvider.Value; } }

        public static IGlobalImagePoolSearcher CreateGlobalImagePoolSearcher() { return s_bag.Value.GlobalImagePoolSearcherProvider.Create(); }

        public static IPropertyViewNodeItemFactory CreatePropertyViewNodeItemFactory() { return s_bag.Value.PropertyViewNodeItemFactoryProvider.Create(); }

        public static IVisuUserMgmtUtilities CreateUtilitiesVisuUserMgmt() { return s_bag.Value.UtilitiesVisuUserMgmtProvider.Create(); }

        public static IArchiveWriter CreateBinaryArchiveWriter() { return s_bag.Value.BinaryArchiveWriterProvider.Create(); }

        public static IArchiveReader CreateBinaryArchiveReader() { return s_bag.Value.BinaryArchiveReaderProvider.Create(); }

        public static IInputAssistantService CreateInputAssistantService() { return s_bag.Value.InputAssistantServiceProvider.Create(); }

        public static IInputAssistantCategory CreateAvailableFrameElementsWithPathsInProjectInputAssistantCategory() { return s_bag.Value.AvailableFrameElementsWithPathsInProjectInputAssistantCategoryProvider.Create(); }

        /// <summary>
        /// When no factories provider is set, this returns an empty array, so callers can enumerate
        /// the result without a null check.
        /// </summary>
        public static IEnumerable<IInputActionFactory> CreateInputActionFactories() { return s_bag.Value.InputActionFactoriesProvider != null ? s_bag.Value.InputActionFactoriesProvider.Create() : new IInputActionFactory[0]; }

        public static IStyleEntriesVisualElementAttributesEvaluator CreateStyleEntriesVisualElementAttributesEvaluator() { return s_bag.Value.StyleEntriesVisualElementAttributesEvaluatorProvider.Create(); }

        /// <summary>
        /// Looks up an implementation by type GUID. What happens when nothing is registered for the
        /// GUID is decided by the provider's TryCreate.
        /// </summary>
        public static IVisualElemDelegate TryCreateVisualElemDelegate(Guid typeGuid) { return s_bag.Value.AnyVisualElemDelegateProvider.TryCreate(typeGuid); }

        public static IComplexPropertyChangeListener TryCreateComplexPropertyChangeListener(Guid typeGuid) { return s_bag.Value.AnyComplexPropertyChangeListenerProvider.TryCreate(typeGuid); }

        public static IImagePoolSearcher2 CreateImagePoolSearcher() { return s_bag.Value.ImagePoolSearcherProvider.Create(); }

        public static IAvailableHotkeysProvider CreateAllStandardKeysHotkeyProvider() { return s_bag.Value.AllStandardKeysHotkeyProviderProvider.Create(); }

        public static IStyleUtilities StyleUtilities { get { return s_bag.Value.StyleUtilitiesProvider.Value; } }

        public static IVisualElementRepository VisualElementRepository { get { return s_bag.Value.VisualElementRepositoryProvider.Value; } }

        public static IHotkeysNameChecker CreateHotkeysNameChecker() { return s_bag.Value.HotkeysNameCheckerProvider.Create(); }

        public static IInputAssistantCategory CreateAvailableLanguagesInProjectInputAssistantCategory() { return s_bag.Value.AvailableLanguagesInProjectInputAssistantCategoryProvider.Create(); }

        public static IInputAssistantCategory CreateAvailableLanguagesInLibrariesInputAssistantCategory() { return s_bag.Value.AvailableLanguagesInLibrariesInputAssistantCategoryProvider.Create(); }

        public static IInputAssistantCategory CreateAvailableVisualizationsInProjectInputAssistantCategory() { return s_bag.Value.AvailableVisualizationsInProjectInputAssistantCategoryProvider.Create(); }

        public static IInputAssistantCategory CreateAvailableVisualizationsInLibrariesInputAssistantCategory() { return s_bag.Value.AvailableVisualizationsInLibrariesInputAssistantCategoryProvider.Create(); }

        public static IVisualSourcePosition6 CreateVisualSourcePosition() { return s_bag.Value.VisualSourcePositionProvider.Create(); }

        public static IDiffGenericModificationsTable CreateDiffModificationsTable() { return s_bag.Value.DiffModificationsTableProvider.Create(); }

        public static IFlatVisualElementList CreateFlatVisualElementWrapper() { return s_bag.Value.FlatVisualElementWrapperProvider.Create(); }

        public static IIECTextEditor CreateIECTextEditor() { return s_bag.Value.IECTextEditorProvider.Create(); }

        public static IActionObject2 CreateActionObject() { return s_bag.Value.ActionObjectProvider.Create(); }

        public static IMetaObject CreateMetaObject() { return s_bag.Value.MetaObjectProvider.Create(); }

        public static ISTImplementationObject CreateSTImplementationObject() { return s_bag.Value.STImplementationObjectProvider.Create(); }

        public static ISingleLineIECTextEditor6 CreateSingleLineIECTextEditor() { return s_bag.Value.SingleLineIECTextEditorProvider.Create(); }

        public static IVisualizationTextsLocalization CreateActiveProfileLocalizationHelper() { return s_bag.Value.ActiveProfileLocalizationHelperProvider.Create(); }

        public static ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }

        public static IInputAssistantCategory CreateAvailableTracesInProjectInputAssistantCategory() { return s_bag.Value.AvailableTracesInProjectInputAssistantCategoryProvider.Create(); }

        public static IInputAssistantCategory CreateAvailableActiveXInputAssistantCategory() { return s_bag.Value.AvailableActiveXInputAssistantCategoryProvider.Create(); }

        public static IImagePoolUtilities CreateImagePoolUtilitiesExternAccess() { return s_bag.Value.ImagePoolUtilitiesExternAccessProvider.Create(); }

        public static IPropertyViewEditorFactory TryCreatePropertyViewEditorFactory(Guid typeGuid) { return s_bag.Value.AnyPropertyViewEditorFactoryProvider.TryCreate(typeGuid); }

        public static IPropertyViewRendererFactory TryCreatePropertyViewRendererFactory(Guid typeGuid) { return s_bag.Value.AnyPropertyViewRendererFactoryProvider.TryCreate(typeGuid); }

        public static IPropertyViewEditor TryCreatePropertyViewEditor(Guid typeGuid) { return s_bag.Value.AnyPropertyViewEditorProvider.TryCreate(typeGuid); }

        /// <summary>
        /// Uses the same provider as TryCreatePropertyViewEditor, but through Create instead of
        /// TryCreate.
        /// </summary>
        public static IPropertyViewEditor CreatePropertyViewEditor(Guid typeGuid) { return s_bag.Value.AnyPropertyViewEditorProvider.Create(typeGuid); }

        /// <summary>
        /// This and CreateVisualInformationService return the same interface from two separate
        /// providers, so callers must pick the one they need.
        /// </summary>
        public static IVisualInformationService2 CreateVisualizationInformationService() { return s_bag.Value.VisualizationInformationServiceProvider.Create(); }

        public static IInputAssistantCategory CreateApplicationInputAssistantCategory() { return s_bag.Value.ApplicationInputAssistantCategoryProvider.Create(); }

        public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory() { return s_bag.Value.VariablesInputAssistantCategoryProvider.Create(); }

        public static IMultipleSelectionDialog3 CreateMultipleSelectionDialog() { return s_bag.Value.MultipleSelectionDialogProvider.Create(); }

        /// <summary>
        /// Untyped creation by type GUID, so the caller casts the result to the expected interface.
        /// </summary>
        public static object Create(Guid typeGuid) { return s_bag.Value.AnyProvider.Create(typeGuid); }

        public static IRequiredExternalMethods8 CreateRequiredExternalMethods() { return s_bag.Value.RequiredExternalMethodsProvider.Create(); }

        public static ITokenBasedReplacer TokenBasedReplacer { get { return s_bag.Value.TokenBasedReplacerProvider.Value; } }

        public static ILanguageModelUtilities LanguageModelUtilities { get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; } }

        public static IInputAssistantCategory CreateParameterInputAssistantCategory() { return s_bag.Value.ParameterInputAssistantCategoryProvider.Create(); }

        public static IIntelliSenseBuilder CreateIntelliSenseBuilder() { return s_bag.Value.IntelliSenseBuilderProvider.Create(); }

        public static IParamHelper ParamHelper { get { return s_bag.Value.ParamHelperProvider.Value; } }

        public static IFontPicker CreateFontPicker() { return s_bag.Value.FontPickerProvider.Create(); }

        public static ITraceTypeHelper2 TraceTypeHelper { get { return s_bag.Value.TraceTypeHelperProvider.Value; } }

        public static ITraceConfigurationUtilities2 TraceConfigurationUtilities { get { return s_bag.Value.TraceConfigurationUtilitiesProvider.Value; } }

        public static IElementReplacementAction CreateElementReplacementAction() { return s_bag.Value.ElementReplacementActionProvider.Create(); }

        public static IOfflineDeviceTraceManager DeviceTraceMgr { get { return s_bag.Value.DeviceTraceMgrProvider.Value; } }

        public static IVisualElem CreateGenericVisualElem() { return s_bag.Value.GenericVisualElemProvider.Create(); }

        public static IUnitConversionInputAssistantCategory CreateAvailableUnitConversionsInputAssistantCategory() { return s_bag.Value.AvailableUnitConversionsInputAssistantCategoryProvider.Create(); }

        /// <summary>
        /// Returns the same interface as CreateVisualizationAlgorithmHelper but from a separate
        /// provider, so the two are not interchangeable by name.
        /// </summary>
        public static IVisualObjectSearchAlgorithms2 CreateCachingVisualizationAlgorithmHelper() { return s_bag.Value.CachingVisualizationAlgorithmHelperProvider.Create(); }

        public static ILibraryLoader6 LibraryLoader { get { return s_bag.Value.LibraryLoaderProvider.Value; } }

        public static IStyleElementImageUtilities CreateStyleElemImageUtil() { return s_bag.Value.StyleElemImageUtilProvider.Create(); }

        public static IDynamicEnumMemberVisibilityChecker TryCreateDynamicEnumMemberVisibilityChecker(Guid typeGuid) { return s_bag.Value.AnyDynamicEnumMemberVisibilityCheckerProvider.TryCreate(typeGuid); }

        public static IAlarmManagerToolkit CreateAlarmManagerToolkit() { return s_bag.Value.AlarmManagerToolkitProvider.Create(); }

        public static ITextListEnumerationInfo CreateTextListEnumerationInfo() { return s_bag.Value.TextListEnumerationInfoProvider.Create(); }

        public static IInputAssistantCategory CreateAvailableDateTimeInputAssistantCategory() { return s_bag.Value.AvailableDateTimeInputAssistantCategoryProvider.Create(); }

        public static IVisualInformationService2 CreateVisualInformationService() { return s_bag.Value.VisualInformationServiceProvider.Create(); }

        /// <summary>
        /// A message category separate from VisualMessageCategory, read from its own provider.
        /// </summary>
        public static IMessageCategory CompilerMessageCategory { get { return s_bag.Value.CompilerMessageCategoryProvider.Value; } }
    }
}
