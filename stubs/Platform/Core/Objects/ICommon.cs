// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ICommon
    {
        PELTELOR.ElreVia.Core.Objects.ITranslationHelper TranslationHelper { get; }

        string DriverLibraryToUse { get; }

        bool CompilerVersionIncludesDataServerAwareness { get; }

        string RECIPEDEF_FB_EXTENSION { get; }

        bool TreatManagedLibManItemsAsPlaceholders { get; }

        PELTELOR.ElreVia.Core.Objects.IVisualProfileManager VisualProfileManager { get; }

        uint CurrentLanguageModelVersionOr0 { get; }

        PELTELOR.ElreVia.Core.Objects.IUtils Utils { get; }

        System.Guid GUID_PROJECTINFOOBJECT { get; }

        System.Guid GUID_VARDECLOBJECT { get; }

        void ShowPrompt(string warnMessage, PELTELOR.ElreVia.Core.PromptChoice oK, PELTELOR.ElreVia.Core.PromptResult unknown, string arg3);

        bool ContainsCode(string arg0);

        object GetOperator(PELTELOR.ElreVia.NWLObject.IBoxTreeBox arg0);

        bool OperatorLikeCall(PELTELOR.ElreVia.NWLObject.IBoxTreeBox arg0);

        PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings GetTargetSettings(int projectHandle, System.Guid objectGuid);

        string MakeValidIdentifier(string stPlaceholderName);

        System.Guid GetApplicationGuid(int nProjectHandle, System.Guid gdObject);

        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub GetParentDeviceObject(int rootLibManProjectHandle, System.Guid guidDevice);

        string ResolvePlaceholderLibrary(PELTELOR.ElreVia.Core.ILibraryResolutionContext ctx, int rootLibManProjectHandle, System.Guid guidDevice, string placeholderName, string stDefaultResolution, bool arg5, System.Guid resolverGuid, out string stResolutionInfo, out bool bResolved, out string stResolutionWithPreservedAsterisk);

        string GetDefaultNamespace(PELTELOR.ElreVia.LibManObject.IManagedLibrary effectiveResolution);

        bool IsASCII(string stName);

        bool CheckIdentifier(string stName);

        bool AcceptsTopLevel(int nProjectHandle);

        bool AcceptsParentObject(PELTELOR.ElreVia.Core.Objects.IObject parentObject);

        bool SupportsRecipeManagerByDevice(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject);

        void TryToInsertRecipeLibrary(int projectHandle, System.Guid objectGuid);

        bool AcceptsParentObjectRecipeMan(PELTELOR.ElreVia.Core.Objects.IObject parentObject, bool arg1);

        int CheckRelationShipRecipeMan(PELTELOR.ElreVia.Core.Objects.IObject parentObject, PELTELOR.ElreVia.Core.Objects.IObject[] childObjects);

        object GetIcon(int handle, System.Guid guid);

        string GetPOUTypeString(PELTELOR.ElreVia.Core.LanguageModel.ISignature signature);

        bool IsDevicePlaceholder(PELTELOR.ElreVia.Core.ILibraryResolutionContext ctx, int projectHandle, System.Guid objectGuid, string placeholderName, System.Guid resolverGuid);

        bool UnconditionalFixOfCDS39236();

        bool AcceptsParentObject(int nProjectHandle, PELTELOR.ElreVia.Core.Objects.IObject parentObject);

        bool AcceptsChildObject(System.Type childObjectType);

        int CheckRelationships(int projectHandle, PELTELOR.ElreVia.Core.Objects.IObject parentObject, PELTELOR.ElreVia.Core.Objects.IObject[] childObjects);

        long CreateItemId();

        PELTELOR.ElreVia.Core.IProject PrimaryProject();

        string Get2ndLevelFunctionBlockName(string stObjectName, string stBaseName, bool bForceOld);

        string GetNextDUTName(string name, string stBaseName, bool bOriginalType, ref int iDutNameCounter);

        void UpdateDataSourceItems(PELTELOR.ElreVia.Core.Objects.GenericObject2 entryApp, object walkInfo, PELTELOR.ElreVia.Core.LanguageModel.ISignature sign, bool arg3, System.Collections.ArrayList alAddedItems, bool arg5);

        void AddTypes(PELTELOR.ElreVia.Core.LanguageModel.ISignature sign, PELTELOR.ElreVia.Core.Objects.GenericObject2 signatureItem, object walkInfo, object listTypes, bool arg4);

        int CheckRelationships(PELTELOR.ElreVia.Core.Objects.IObject parentObject, PELTELOR.ElreVia.Core.Objects.IObject[] childObjects);

        string GetFunctionBlockName(string dataSourceName, string name, bool arg2, bool arg3);

        PELTELOR.ElreVia.Core.DataSourceAccessRights GetAccessRight(string arg0);

        string EvaluateConstantExpression(object walkInfo, int id, PELTELOR.ElreVia.Core.LanguageModel.IExpression initial);

        bool IsBaseType(PELTELOR.ElreVia.Core.LanguageModel.TypeClass arg0);

        string FindTextDeclOfSign(PELTELOR.ElreVia.Core.LanguageModel.ISignature signature);

        int GetDataServerCount(PELTELOR.ElreVia.Core.Objects.IObject parentObject);

        void GetArrayDimensions(PELTELOR.ElreVia.Core.LanguageModel.IArrayType arrayType, PELTELOR.ElreVia.Core.LanguageModel.ICompileContext compileContext, PELTELOR.ElreVia.Core.LanguageModel.ISignature signDeclaring, out int[] aLowerBounds, out int[] aUpperBounds);

        System.Guid ApplicationGuidMos(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mosVisualization);

        System.Guid ApplicationGuid(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObjectDataServer);

        bool AcceptsParentObjectDataServer(PELTELOR.ElreVia.Core.Objects.IObject parentObject, bool arg1);

        int CheckRelationShipDataServer(PELTELOR.ElreVia.Core.Objects.IObject parentObject, PELTELOR.ElreVia.Core.Objects.IObject[] childObjects);

        int CheckRelationShipDataSource(PELTELOR.ElreVia.Core.Objects.IObject parentObject, PELTELOR.ElreVia.Core.Objects.IObject[] childObjects);

        bool AcceptsParentObjectDataSource(PELTELOR.ElreVia.Core.Objects.IObject parentObject, bool arg1);

        uint LanguageModelVersion(int majorVer, int minorVer);

        PELTELOR.ElreVia.DataSourceObject.IDataSourceItem[] GetItems(System.Guid applicationGuid, System.Guid arg1, bool bStructuredView, bool bWithAddressInfo);

        string GetReplacement(string value, short nTextPosition, int nLength, string stReplacement);

        bool IsValidIdentifier(string stName);

        bool AcceptsParentObjectRecipeDef(PELTELOR.ElreVia.Core.Objects.IObject parentObject, bool arg1);

        int CheckRelationShipRecipeDefinition(PELTELOR.ElreVia.Core.Objects.IObject parentObject, PELTELOR.ElreVia.Core.Objects.IObject[] childObjects);

        bool ParseDisplayName(string stDisplayName, out string stTitle, out object version, out string stCompany);

        string GetApplicationName(System.Guid applicationGuid);
        PELTELOR.ElreVia.Core.Objects.IConstants Constants { get; }
    }
}
