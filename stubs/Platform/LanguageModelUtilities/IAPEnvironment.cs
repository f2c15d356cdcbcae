// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.STSnippetProvider;
using PELTELOR.ElreVia.DataSourceObject;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IAPEnvironment
    {
        PELTELOR.ElreVia.PackageManagement.IPackageEngine PackageEngine { get; }

        ICompilerVersionMgr CompilerVersionMgr { get; }

        PELTELOR.ElreVia.LanguageModelUtilities.IObjectMgr ObjectMgr { get; }

        IEngine Engine { get; }

        IDeviceRepository DeviceRepository { get; }

        ILibraryLoader LibraryLoader { get; }

        IManagedLibraryManager ManagedLibraryMgr { get; }

        IMessageService MessageService { get; }

        IObjectMgrUtilities ObjectMgrUtilities { get; }

        ILogging LoggingOrNull { get; }

        ILanguageModelMgr LanguageModelMgr { get; }

        IRefactoringService RefactoringService { get; }

        IOnlineMgr OnlineMgr { get; }

        IEnumerable<INavigatorControlExtension> NavigatorControlExtensions { get; }

        IVisualElementRepository VisualElementRepository { get; }

        IStyleUtilities StyleUtilities { get; }

        ITargetSettingsMgr TargetSettingsMgr { get; }

        IBPMgrOrNull BPMgrOrNull { get; }

        Guid CFCSelectorElementTypeGuid { get; }

        Guid CFCComposerElementTypeGuid { get; }

        Guid CFCBoxElementTypeGuid { get; }

        ICustomDeviceIdentificationFilterOrNull CustomDeviceIdentificationFilterOrNull { get; }

        Guid CFCOutputElementTypeGuid { get; }

        Guid CFCInputElementTypeGuid { get; }

        ILocalizationManagerOrNull LocalizationManagerOrNull { get; }

        string ProfileName { get; }

        IUserManagement UserManagement { get; }

        IBPMgr BPMgr { get; }

        ILanguageModelUtilities LanguageModelUtilities { get; }

        IOptionStorage OptionStorage { get; }

        IMessageStorage MessageStorage { get; }

        IParamHelper ParamHelper { get; }

        Guid CFCSourceConnectionMarkTypeGuid { get; }

        Guid CFCSinkConnectionMarkTypeGuid { get; }

        Guid CFCCommentElementTypeGuid { get; }

        Guid CFCReturnElementTypeGuid { get; }

        Guid CFCLabelElementTypeGuid { get; }

        Guid CFCJumpElementTypeGuid { get; }

        IOnlineUIServices5 OnlineUIMgrOrNull { get; }

        object CompilerMessageCategory { get; }

        ITextListObjectChangeNotifier TextListObjectChangeNotifier { get; }

        IEnumerable<IDeviceCategoryFilterFactory> CreateDeviceCategoryFactories();

        IEnumerable<IDeviceCatalogueFactory> CreateDeviceCatalogueFactories();

        ITextListEnumerationInfo CreateTextListEnumerationInfo();

        IVisualInterfaceService CreateVisualInterfaceService();

        IVarDeclObject CreateVarDeclObject();

        IVisualObjectSearchAlgorithms2 CreateVisualizationAlgorithmHelper();

        ITargetVisuLight TryCreateTargetVisuLight();

        IStyleEntriesVisualElementAttributesEvaluator CreateStyleEntriesVisualElementAttributesEvaluator();

        IStyleElementImageUtilities CreateStyleElemImageUtil();

        ICustomGatewaySelector TryCreateFirstCustomGatewaySelector();

        ICFCMonitoringConnection CreateCFCMonitoringConnection();

        ICFCText CreateCFCText();

        ICFCPin CreateCFCInputPin();

        ICFCPin CreateCFCInOutPin();

        ICFCPin CreateCFCOutputPin();

        IAvailableHotkeysProvider CreateAllStandardKeysHotkeyProvider();

        IHotkeysNameChecker CreateHotkeysNameChecker();

        IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl();

        IComplexPropertyChangeListener TryCreateComplexPropertyChangeListener(Guid guid);

        IVisualElemDelegate TryCreateVisualElemDelegate(Guid guid);

        IPropertyViewNodeItemFactory CreatePropertyViewNodeItemFactory();

        ISTSnippetProvider CreateSTSnippetProvider();

        ITextDocument CreateTextDocument();

        IImagePoolSearcher CreateImagePoolSearcher();

        ITraceVariable CreateTraceVariable();

        IProjectConverter CreateProjectConverter(Guid guidProjectConverter);

        ISTImplementationObject CreateSTImplementationObject();

        IRecipeDefinitionChecker TryCreateRecipeDefinitionChecker();

        IDataSourceExtensionProvider TryCreateDataSourceExtensionProvider(Guid guid);

        IArchiveWriter CreateBinaryArchiveWriter();
    }
}
