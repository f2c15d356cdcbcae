// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IAPEnvironment
    {
        PELTELOR.ElreVia.Core.IPackageEngine PackageEngine { get; }

        PELTELOR.ElreVia.LanguageModelUtilities.ICompilerVersionMgr CompilerVersionMgr { get; }

        PELTELOR.ElreVia.LanguageModelUtilities.IObjectMgr ObjectMgr { get; }

        PELTELOR.ElreVia.Core.IEngine Engine { get; }

        PELTELOR.ElreVia.DeviceObject.IDeviceRepository DeviceRepository { get; }

        PELTELOR.ElreVia.Core.ILibraryLoader LibraryLoader { get; }

        PELTELOR.ElreVia.LibManObject.IManagedLibraryManager ManagedLibraryMgr { get; }

        PELTELOR.ElreVia.Core.IMessageService MessageService { get; }

        PELTELOR.ElreVia.LanguageModelUtilities.IObjectMgrUtilities ObjectMgrUtilities { get; }

        PELTELOR.ElreVia.Logging.ILogging LoggingOrNull { get; }

        PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelMgr LanguageModelMgr { get; }

        PELTELOR.ElreVia.Refactoring.IRefactoringService RefactoringService { get; }

        PELTELOR.ElreVia.LanguageModelUtilities.IGatewayConnectionCustomizerOrNull GatewayConnectionCustomizerOrNull { get; }

        PELTELOR.ElreVia.Core.IOnlineMgr OnlineMgr { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.NavigatorControl.INavigatorControlExtension> NavigatorControlExtensions { get; }

        PELTELOR.ElreVia.Core.IVisualElementRepository VisualElementRepository { get; }

        PELTELOR.ElreVia.Core.IStyleUtilities StyleUtilities { get; }

        PELTELOR.ElreVia.Core.ITargetSettingsMgr TargetSettingsMgr { get; }

        PELTELOR.ElreVia.LanguageModelUtilities.IBPMgrOrNull BPMgrOrNull { get; }

        System.Guid CFCSelectorElementTypeGuid { get; }

        System.Guid CFCComposerElementTypeGuid { get; }

        System.Guid CFCBoxElementTypeGuid { get; }

        PELTELOR.ElreVia.LanguageModelUtilities.ICustomDeviceIdentificationFilterOrNull CustomDeviceIdentificationFilterOrNull { get; }

        System.Guid CFCOutputElementTypeGuid { get; }

        System.Guid CFCInputElementTypeGuid { get; }

        PELTELOR.ElreVia.LanguageModelUtilities.ILocalizationManagerOrNull LocalizationManagerOrNull { get; }

        string ProfileName { get; }

        PELTELOR.ElreVia.UserManagement.IUserManagement UserManagement { get; }

        PELTELOR.ElreVia.LanguageModelUtilities.IBPMgr BPMgr { get; }

        PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities LanguageModelUtilities { get; }

        PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage { get; }

        PELTELOR.ElreVia.Core.Messages.IMessageStorage MessageStorage { get; }

        PELTELOR.ElreVia.DeviceObject.IParamHelper ParamHelper { get; }

        PELTELOR.ElreVia.LanguageModelUtilities.IHiddenObjectAdorners HiddenObjectAdorners { get; }

        System.Guid CFCSourceConnectionMarkTypeGuid { get; }

        System.Guid CFCSinkConnectionMarkTypeGuid { get; }

        System.Guid CFCCommentElementTypeGuid { get; }

        System.Guid CFCReturnElementTypeGuid { get; }

        System.Guid CFCLabelElementTypeGuid { get; }

        System.Guid CFCJumpElementTypeGuid { get; }

        PELTELOR.ElreVia.OnlineUI.IOnlineUIServices5 OnlineUIMgrOrNull { get; }

        object CompilerMessageCategory { get; }

        PELTELOR.ElreVia.TextList.ITextListObjectChangeNotifier TextListObjectChangeNotifier { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Device.IDeviceCategoryFilterFactory> CreateDeviceCategoryFactories();

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.IDeviceCatalogueFactory> CreateDeviceCatalogueFactories();

        PELTELOR.ElreVia.TextList.ITextListEnumerationInfo CreateTextListEnumerationInfo();

        PELTELOR.ElreVia.Core.Objects.IVisualInterfaceService CreateVisualInterfaceService();

        PELTELOR.ElreVia.VarDeclObject.IVarDeclObject CreateVarDeclObject();

        PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2 CreateVisualizationAlgorithmHelper();

        PELTELOR.ElreVia.VisualObject.ITargetVisuLight TryCreateTargetVisuLight();

        PELTELOR.ElreVia.VisualElem.IStyleEntriesVisualElementAttributesEvaluator CreateStyleEntriesVisualElementAttributesEvaluator();

        PELTELOR.ElreVia.Core.IStyleElementImageUtilities CreateStyleElemImageUtil();

        PELTELOR.ElreVia.Core.ICustomGatewaySelector TryCreateFirstCustomGatewaySelector();

        PELTELOR.ElreVia.CFCObject.ICFCMonitoringConnection CreateCFCMonitoringConnection();

        PELTELOR.ElreVia.CFCObject.ICFCText CreateCFCText();

        PELTELOR.ElreVia.CFCObject.ICFCPin CreateCFCInputPin();

        PELTELOR.ElreVia.CFCObject.ICFCPin CreateCFCInOutPin();

        PELTELOR.ElreVia.CFCObject.ICFCPin CreateCFCOutputPin();

        PELTELOR.ElreVia.VisualObject.IAvailableHotkeysProvider CreateAllStandardKeysHotkeyProvider();

        PELTELOR.ElreVia.VisualObject.IHotkeysNameChecker CreateHotkeysNameChecker();

        PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl();

        PELTELOR.ElreVia.Core.IComplexPropertyChangeListener TryCreateComplexPropertyChangeListener(System.Guid guid);

        PELTELOR.ElreVia.Core.IVisualElemDelegate TryCreateVisualElemDelegate(System.Guid guid);

        PELTELOR.ElreVia.PropertyView.IPropertyViewNodeItemFactory CreatePropertyViewNodeItemFactory();

        PELTELOR.ElreVia.Core.ISTSnippetProvider CreateSTSnippetProvider();

        PELTELOR.ElreVia.TextDocument.ITextDocument CreateTextDocument();

        PELTELOR.ElreVia.ImagePool.IImagePoolSearcher CreateImagePoolSearcher();

        PELTELOR.ElreVia.TraceObject.ITraceVariable CreateTraceVariable();

        PELTELOR.ElreVia.Core.IProjectConverter CreateProjectConverter(System.Guid guidProjectConverter);

        PELTELOR.ElreVia.STObject.ISTImplementationObject CreateSTImplementationObject();

        PELTELOR.ElreVia.Core.IRecipeDefinitionChecker TryCreateRecipeDefinitionChecker();

        PELTELOR.ElreVia.Core.Objects.IDataSourceExtensionProvider TryCreateDataSourceExtensionProvider(System.Guid guid);

        PELTELOR.ElreVia.Core.Objects.IArchiveWriter CreateBinaryArchiveWriter();
    }
}
