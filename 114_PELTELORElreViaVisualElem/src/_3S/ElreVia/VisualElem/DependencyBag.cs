/*
 * Collects, on one object, the providers through which the visual element code reaches many
 * outside services, each held in a public property with a private setter. The constructor passes
 * the new instance and its runtime type to ComponentModel.Singleton.InjectDependencies. No code in
 * the class assigns a property, so that call is the only path by which they get values. How each
 * property is to be filled is described solely by its attribute: a single instance chosen by
 * interface type, a specific instance chosen by an identifier string, or an any-instance,
 * multiple-instance or frame-form request. Attribute and property type are kept in step
 * throughout, with Shared = true always paired with ISharedSingleInstanceProvider.
 */
using System;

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
    /// <summary>
    /// Declared without an access modifier, so the class is internal to its assembly. It implements
    /// IDependencyInjectable.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {

        /// <summary>
        /// Construction is the only point where injection is requested, so creating a DependencyBag
        /// is the whole setup and there is no separate initialization method for a caller to
        /// forget. Each new instance makes its own request with itself as the target.
        /// </summary>
        public DependencyBag()
        {
            // GetType() returns the runtime type rather than DependencyBag itself, so the type
            // handed over is that of the object actually built, including any derived class.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// The body is empty, so this class does no validation or follow-up setup of the received
        /// providers once injection reports completion.
        /// </summary>
        public void InjectionComplete()
        {

        }

        /// <summary>
        /// A plain InjectSingleInstance carries no identifier, so the generic argument (here
        /// IMessageServiceWithKeys) is the only thing naming the wanted service. Two such
        /// properties with the same interface would have attributes that cannot be told apart.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// The frame-form request takes no options, and its property is a proxy type rather than
        /// one of the provider generics that every other property in the bag uses.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager21> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }


        /// <summary>
        /// Here an identifier string is combined with Shared = true. The property type follows
        /// Shared, not the kind of attribute: specific-instance requests use
        /// ISharedSingleInstanceProvider when shared and ISingleInstanceProvider otherwise.
        /// </summary>
        [InjectSpecificInstance("{a5c89243-982c-48a0-a732-871b6e664b87}", Shared = true)]
        public ISharedSingleInstanceProvider<IApplicationConfigurationEvaluator> ApplicationConfigurationEvaluatorProvider { get; private set; }

        [InjectSpecificInstance("{41892ae0-6612-4007-9931-dd544013765f}", Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IVisualizationProfileManager6> VisualProfileMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDpiAdapter> DpiAdapterProvider { get; private set; }


        /// <summary>
        /// IVisualObjectSearchAlgorithms2 is also requested by
        /// CachingVisualizationAlgorithmHelperProvider under a different identifier. The two
        /// properties therefore share a type and are told apart only by the string in their
        /// attributes, so they cannot be merged by type.
        /// </summary>
        [InjectSpecificInstance("{a27d413d-c3a5-4a98-8cd6-cad2d059da44}")]
        public ISingleInstanceProvider<IVisualObjectSearchAlgorithms2> VisualizationAlgorithmHelperProvider { get; private set; }

        [InjectSpecificInstance("{45b724b3-d433-4d3d-bd0d-71042292ed0b}")]
        public ISingleInstanceProvider<IVisualInterfaceService2> VisualInterfaceServiceProvider { get; private set; }

        /// <summary>
        /// Optional = true appears on this property and on InputActionFactoriesProvider only; every
        /// other attribute in the bag leaves Optional unset.
        /// </summary>
        [InjectSpecificInstance("{53494e0c-d7f0-4c55-98df-d4005c12c4d8}", Optional = true)]
        public ISingleInstanceProvider<ITargetVisuLight> TargetVisuLightProvider { get; private set; }

        [InjectSpecificInstance("{3fd0bdd1-f4c3-4e69-b5f6-1c9de5476845}")]
        public  ISingleInstanceProvider<IGlobalTextListSearcher> GlobalTextListSearcherProvider { get; private set; }

        /// <summary>
        /// VisualMessageCategoryProvider and CompilerMessageCategoryProvider both wrap
        /// IMessageCategory as shared providers. The identifier string is the only detail in their
        /// attributes that separates them.
        /// </summary>
        [InjectSpecificInstance("{8287e7e9-1ebd-4310-b0f8-4e70247e8c0e}", Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> VisualMessageCategoryProvider { get; private set; }

        [InjectSpecificInstance("{eec06958-b52a-493d-ae6b-46bde39ba11c}")]
        public ISingleInstanceProvider<IGlobalImagePoolSearcher> GlobalImagePoolSearcherProvider { get; private set; }


        [InjectSpecificInstance("{2464f36c-faa7-4680-ab6d-44da67ca9035}")]
        public ISingleInstanceProvider<IPropertyViewNodeItemFactory> PropertyViewNodeItemFactoryProvider { get; private set; }

        [InjectSpecificInstance("{977ba4bf-d4ce-4529-99a6-b5ffbf12bf18}")]
        public ISingleInstanceProvider<IVisuUserMgmtUtilities> UtilitiesVisuUserMgmtProvider { get; private set; }

        /// <summary>
        /// The archive writer and reader are separate unshared requests with their own identifiers;
        /// nothing in the bag ties the two together.
        /// </summary>
        [InjectSpecificInstance("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}")]
        public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }

        [InjectSpecificInstance("{fc219efa-ad09-425e-9f61-dd7d291245d0}")]
        public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

        [InjectSpecificInstance("{d2f02edb-8505-46aa-a9fa-c12b12910f74}")]
        public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

        /// <summary>
        /// This is the first of ten properties typed
        /// ISingleInstanceProvider&lt;IInputAssistantCategory&gt;. Their attributes differ only in
        /// the identifier string, which is therefore the sole detail separating one category
        /// request from another.
        /// </summary>
        [InjectSpecificInstance("{b47a43da-45e5-4321-acf0-54f787aaac83}")]
        public ISingleInstanceProvider<IInputAssistantCategory> AvailableFrameElementsWithPathsInProjectInputAssistantCategoryProvider { get; private set; }

        /// <summary>
        /// This is the only multiple-instances request in the bag. It is typed
        /// IMultipleInstancesProvider rather than a single-instance provider and is also marked
        /// Optional.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IInputActionFactory> InputActionFactoriesProvider { get; private set; }

        [InjectSpecificInstance("{08c77af1-81ae-481c-a350-839d6b136966}")]
        public ISingleInstanceProvider<IStyleEntriesVisualElementAttributesEvaluator> StyleEntriesVisualElementAttributesEvaluatorProvider { get; private set; }

        /// <summary>
        /// The InjectAnyInstance attributes in this class carry neither an identifier nor Shared,
        /// and each is paired with IAnyInstanceProvider. The interface argument alone describes
        /// what a matching instance must implement.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IVisualElemDelegate> AnyVisualElemDelegateProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<IComplexPropertyChangeListener> AnyComplexPropertyChangeListenerProvider { get; private set; }

        [InjectSpecificInstance("{9fa073fa-1519-4c3e-9695-624712fc4c88}")]
        public ISingleInstanceProvider<IImagePoolSearcher2> ImagePoolSearcherProvider { get; private set; }
        
        [InjectSpecificInstance("{cb73a13e-6ccc-4bc6-8859-f5aa98bb116b}")]
        public ISingleInstanceProvider<IAvailableHotkeysProvider> AllStandardKeysHotkeyProviderProvider { get; private set; }

        [InjectSpecificInstance("{7e7c31cb-c794-49bf-9b2c-a600d0e832e8}", Shared = true)]
        public ISharedSingleInstanceProvider<IStyleUtilities> StyleUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IVisualElementRepository> VisualElementRepositoryProvider { get; private set; }

        [InjectSpecificInstance("{74ba1014-ac96-4c3a-a2d6-96ee1b1b32cf}")]
        public  ISingleInstanceProvider<IHotkeysNameChecker> HotkeysNameCheckerProvider { get; private set; }

        [InjectSpecificInstance("{1d6d1215-2bec-4096-a92b-0bef27b9b7eb}")]
        public ISingleInstanceProvider<IInputAssistantCategory> AvailableLanguagesInProjectInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{6bd9f8eb-1c91-4fb7-a4b5-26b31e6852ac}")]
        public ISingleInstanceProvider<IInputAssistantCategory> AvailableLanguagesInLibrariesInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{b981dcd0-21ec-4768-9c1a-317f4ad7cd6c}")]
        public ISingleInstanceProvider<IInputAssistantCategory> AvailableVisualizationsInProjectInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{0ca12f01-4be6-4d03-92da-a403ef548192}")]
        public ISingleInstanceProvider<IInputAssistantCategory> AvailableVisualizationsInLibrariesInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{9396b9a4-7fbe-41c6-a8aa-aca7f0fdc04f}")]
        public ISingleInstanceProvider<IVisualSourcePosition6> VisualSourcePositionProvider { get; private set; }

        [InjectSpecificInstance("{4f50d56b-3093-4c7b-840b-5a0f4c5ac66e}")]
        public ISingleInstanceProvider<IDiffGenericModificationsTable> DiffModificationsTableProvider { get; private set; }

        [InjectSpecificInstance("{e9944537-8140-42d4-aea4-ce359ee646d6}")]
        public ISingleInstanceProvider<IFlatVisualElementList> FlatVisualElementWrapperProvider { get; private set; }

        [InjectSpecificInstance("{92eabb95-1c9a-4b26-9012-3d9e8a470be5}")]
        public ISingleInstanceProvider<IIECTextEditor> IECTextEditorProvider { get; private set; }

        [InjectSpecificInstance("{8ac092e5-3128-4e26-9e7e-11016c6684f2}")]
        public ISingleInstanceProvider<IActionObject2> ActionObjectProvider { get; private set; }

        [InjectSpecificInstance("{81297157-7ec9-45ce-845e-84cab2b88ade}")]
        public ISingleInstanceProvider<IMetaObject> MetaObjectProvider { get; private set; }

        [InjectSpecificInstance("{3b83b776-fb25-43b8-99f2-3c507c9143fc}")]
        public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider { get; private set; }

        [InjectSpecificInstance("{caa263f7-7301-49c4-8777-36d1300afbb5}")]
        public ISingleInstanceProvider<ISingleLineIECTextEditor6> SingleLineIECTextEditorProvider { get; private set; }

        [InjectSpecificInstance("{f5389f6f-27d7-497b-94d3-811b8ce5da53}")]
        public ISingleInstanceProvider<IVisualizationTextsLocalization> ActiveProfileLocalizationHelperProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSpecificInstance("{a0fa4cc4-7af2-4ebd-84b6-711670bbf143}")]
        public ISingleInstanceProvider<IInputAssistantCategory> AvailableTracesInProjectInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{72904bdf-d9af-44e1-8434-bfa9fcb29345}")]
        public ISingleInstanceProvider<IInputAssistantCategory> AvailableActiveXInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{c6458530-2590-43fa-9582-b2e314a2c9ac}")]
        public ISingleInstanceProvider<IImagePoolUtilities> ImagePoolUtilitiesExternAccessProvider { get; private set; }

        /// <summary>
        /// The three property-view requests use any-instance injection, as the delegate and
        /// change-listener providers do, instead of specific identifiers.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IPropertyViewEditorFactory> AnyPropertyViewEditorFactoryProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<IPropertyViewRendererFactory> AnyPropertyViewRendererFactoryProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<IPropertyViewEditor> AnyPropertyViewEditorProvider { get; private set; }

        [InjectSpecificInstance("{7124ff99-556f-4800-8928-ede4382006c8}")]
        public ISingleInstanceProvider<IVisualInformationService2> VisualizationInformationServiceProvider { get; private set; }

        [InjectSpecificInstance("{44872ae4-8066-4d0b-b00e-636add4d7724}")]
        public ISingleInstanceProvider<IInputAssistantCategory> ApplicationInputAssistantCategoryProvider { get; private set; }

        /// <summary>
        /// IVariablesInputAssistantCategory, like IUnitConversionInputAssistantCategory further
        /// down, is its own interface type. This property is therefore not among those separated
        /// only by an identifier string.
        /// </summary>
        [InjectSpecificInstance("{f769cd81-01ce-4a23-b68f-9da743f87fd5}")]
        public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{065fd6db-d61b-4480-b979-a38a5ad6ad43}")]
        public ISingleInstanceProvider<IMultipleSelectionDialog3> MultipleSelectionDialogProvider { get; private set; }

        /// <summary>
        /// The type argument is Object, so this provider's declared type places no interface
        /// restriction on the instance it refers to.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<Object> AnyProvider { get; private set; }

        [InjectSpecificInstance("{6e8a09ac-ad1d-4366-baab-704271ba8de7}")]
        public ISingleInstanceProvider<IRequiredExternalMethods8> RequiredExternalMethodsProvider { get; private set; }

        [InjectSpecificInstance("{5ad43649-7a58-4136-9d10-e30374e5b9c5}", Shared = true)]
        public ISharedSingleInstanceProvider<ITokenBasedReplacer> TokenBasedReplacerProvider { get; private set; }

        /// <summary>
        /// This request is made by type alone and is shared, while the neighbouring token replacer
        /// and parameter helper pair an identifier with Shared. Both forms end in the same
        /// ISharedSingleInstanceProvider type.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

        [InjectSpecificInstance("{4e3d7936-ab2b-4cfc-acfb-45f33f350485}")]
        public ISingleInstanceProvider<IInputAssistantCategory> ParameterInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{da319510-d724-48b0-8081-eef7095df53d}")]
        public ISingleInstanceProvider<IIntelliSenseBuilder> IntelliSenseBuilderProvider { get; private set; }

        [InjectSpecificInstance("{352c5672-4b3f-4768-a3f9-c114027f5870}", Shared = true)]
        public ISharedSingleInstanceProvider<IParamHelper> ParamHelperProvider { get; private set; }

        [InjectSpecificInstance("{887ece94-b3fc-4613-9e00-0c08a6977325}")]
        public ISingleInstanceProvider<IFontPicker> FontPickerProvider { get; private set; }

        [InjectSpecificInstance("{300bd1ec-c424-4866-9450-25e331ff1ade}", Shared = true)]
        public ISharedSingleInstanceProvider<ITraceTypeHelper2> TraceTypeHelperProvider { get; private set; }

        [InjectSpecificInstance("{0fac7459-bbb2-4e42-9d8a-13d126a09d40}", Shared = true)]
        public ISharedSingleInstanceProvider<ITraceConfigurationUtilities2> TraceConfigurationUtilitiesProvider { get; private set; }

        [InjectSpecificInstance("{84889670-b24e-47e5-abf6-76af2afeda47}")]
        public ISingleInstanceProvider<IElementReplacementAction> ElementReplacementActionProvider { get; private set; }

        [InjectSpecificInstance("{4611170c-e69b-434c-a029-1acd3b5b31ab}", Shared = true)]
        public ISharedSingleInstanceProvider<IOfflineDeviceTraceManager> DeviceTraceMgrProvider { get; private set; }

        [InjectSpecificInstance("{f86c2928-8614-4cca-824b-e819ac4d58c4}")]
        public ISingleInstanceProvider<IVisualElem> GenericVisualElemProvider { get; private set; }

        [InjectSpecificInstance("{a63a082d-7687-4c89-ba87-fb7474d78b37}")]
        public ISingleInstanceProvider<IUnitConversionInputAssistantCategory> AvailableUnitConversionsInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{bdf35711-9d78-4929-a9b3-fbea729d6915}")]
        public ISingleInstanceProvider<IVisualObjectSearchAlgorithms2> CachingVisualizationAlgorithmHelperProvider { get; private set; }

        /// <summary>
        /// This is a shared request by type alone, with no identifier. A second ILibraryLoader6
        /// property declared the same way would carry an identical attribute.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader6> LibraryLoaderProvider { get; private set; }

        [InjectSpecificInstance("{0B15AAB9-6B65-4269-8359-34B861D0DE48}")]
        public ISingleInstanceProvider<IStyleElementImageUtilities> StyleElemImageUtilProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<IDynamicEnumMemberVisibilityChecker> AnyDynamicEnumMemberVisibilityCheckerProvider { get; private set; }

        [InjectSpecificInstance("{D533FF5C-8CCA-4962-8368-B37DFDA6E111}")]
        public ISingleInstanceProvider<IAlarmManagerToolkit> AlarmManagerToolkitProvider { get; private set; }

        [InjectSpecificInstance("{DAC349F5-1AA4-42ED-9997-BD76E930A734}")]
        public ISingleInstanceProvider<ITextListEnumerationInfo> TextListEnumerationInfoProvider { get; private set; }

        [InjectSpecificInstance("{56856847-F700-4D92-9FDC-BEBEFC2FAC0B}")]
        public ISingleInstanceProvider<IInputAssistantCategory> AvailableDateTimeInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{7124FF99-556F-4800-8928-EDE4382006C8}")]
        public ISingleInstanceProvider<IVisualInformationService2> VisualInformationServiceProvider { get; private set; }

        /// <summary>
        /// This is the last property. Like every shared specific-instance request in the bag, it
        /// pairs Shared = true with ISharedSingleInstanceProvider, and a new shared request added
        /// here has to keep that same pairing.
        /// </summary>
        [InjectSpecificInstance("{97f48d64-a2a3-4856-b640-75c046e37ea9}", Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> CompilerMessageCategoryProvider { get; private set; }

    

    }
}
