// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DataSourceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ICommon
    {
        ITranslationHelper TranslationHelper { get; }

        string DriverLibraryToUse { get; }

        bool CompilerVersionIncludesDataServerAwareness { get; }

        string RECIPEDEF_FB_EXTENSION { get; }

        bool TreatManagedLibManItemsAsPlaceholders { get; }

        IVisualProfileManager VisualProfileManager { get; }

        uint CurrentLanguageModelVersionOr0 { get; }

        IUtils Utils { get; }

        Guid GUID_PROJECTINFOOBJECT { get; }

        Guid GUID_VARDECLOBJECT { get; }

        void ShowPrompt(string warnMessage, PromptChoice oK, PromptResult unknown, string arg3);

        bool ContainsCode(string arg0);

        object GetOperator(IBoxTreeBox arg0);

        bool OperatorLikeCall(IBoxTreeBox arg0);

        ITargetSettings GetTargetSettings(int projectHandle, Guid objectGuid);

        string MakeValidIdentifier(string stPlaceholderName);

        Guid GetApplicationGuid(int nProjectHandle, Guid gdObject);

        IMetaObjectStub GetParentDeviceObject(int rootLibManProjectHandle, Guid guidDevice);

        string ResolvePlaceholderLibrary(ILibraryResolutionContext ctx, int rootLibManProjectHandle, Guid guidDevice, string placeholderName, string stDefaultResolution, bool arg5, Guid resolverGuid, out string stResolutionInfo, out bool bResolved, out string stResolutionWithPreservedAsterisk);

        string GetDefaultNamespace(IManagedLibrary effectiveResolution);

        bool IsASCII(string stName);

        bool CheckIdentifier(string stName);

        bool AcceptsTopLevel(int nProjectHandle);

        bool AcceptsParentObject(IObject parentObject);

        bool SupportsRecipeManagerByDevice(IMetaObject metaObject);

        void TryToInsertRecipeLibrary(int projectHandle, Guid objectGuid);

        bool AcceptsParentObjectRecipeMan(IObject parentObject, bool arg1);

        int CheckRelationShipRecipeMan(IObject parentObject, IObject[] childObjects);

        object GetIcon(int handle, Guid guid);

        string GetPOUTypeString(ISignature signature);

        bool IsDevicePlaceholder(ILibraryResolutionContext ctx, int projectHandle, Guid objectGuid, string placeholderName, Guid resolverGuid);

        bool UnconditionalFixOfCDS39236();

        bool AcceptsParentObject(int nProjectHandle, IObject parentObject);

        bool AcceptsChildObject(Type childObjectType);

        int CheckRelationships(int projectHandle, IObject parentObject, IObject[] childObjects);

        long CreateItemId();

        IProject PrimaryProject();

        string Get2ndLevelFunctionBlockName(string stObjectName, string stBaseName, bool bForceOld);

        string GetNextDUTName(string name, string stBaseName, bool bOriginalType, ref int iDutNameCounter);

        void UpdateDataSourceItems(GenericObject2 entryApp, object walkInfo, ISignature sign, bool arg3, ArrayList alAddedItems, bool arg5);

        void AddTypes(ISignature sign, GenericObject2 signatureItem, object walkInfo, object listTypes, bool arg4);

        int CheckRelationships(IObject parentObject, IObject[] childObjects);

        string GetFunctionBlockName(string dataSourceName, string name, bool arg2, bool arg3);

        DataSourceAccessRights GetAccessRight(string arg0);

        string EvaluateConstantExpression(object walkInfo, int id, IExpression initial);

        bool IsBaseType(TypeClass arg0);

        string FindTextDeclOfSign(ISignature signature);

        int GetDataServerCount(IObject parentObject);

        void GetArrayDimensions(IArrayType arrayType, ICompileContext compileContext, ISignature signDeclaring, out int[] aLowerBounds, out int[] aUpperBounds);

        Guid ApplicationGuidMos(IMetaObjectStub mosVisualization);

        Guid ApplicationGuid(IMetaObject metaObjectDataServer);

        bool AcceptsParentObjectDataServer(IObject parentObject, bool arg1);

        int CheckRelationShipDataServer(IObject parentObject, IObject[] childObjects);

        int CheckRelationShipDataSource(IObject parentObject, IObject[] childObjects);

        bool AcceptsParentObjectDataSource(IObject parentObject, bool arg1);

        uint LanguageModelVersion(int majorVer, int minorVer);

        IDataSourceItem[] GetItems(Guid applicationGuid, Guid arg1, bool bStructuredView, bool bWithAddressInfo);

        string GetReplacement(string value, short nTextPosition, int nLength, string stReplacement);

        bool IsValidIdentifier(string stName);

        bool AcceptsParentObjectRecipeDef(IObject parentObject, bool arg1);

        int CheckRelationShipRecipeDefinition(IObject parentObject, IObject[] childObjects);

        bool ParseDisplayName(string stDisplayName, out string stTitle, out object version, out string stCompany);

        string GetApplicationName(Guid applicationGuid);
        IConstants Constants { get; }
    }
}
