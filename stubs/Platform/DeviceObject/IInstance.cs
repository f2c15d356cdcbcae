// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IInstance
    {
        object Name { get; }

        string OperandExpr { get; set; }

        bool CreateVariable { get; set; }

        string Variable { get; }

        object ModifiableDiffView { get; }

        object ProjectDiffView { get; }

        void Download(System.Uri url, System.Windows.Forms.Form arg1);

        System.Drawing.Color FindKnownColor(int iColor);

        bool IsKnownColor(string canonicalName);

        System.Collections.Generic.IDictionary<string, PELTELOR.ElreVia.PackageManagement.IUpdateInfo> GetUpdateDictionary();

        void StopTimer();

        System.Collections.Generic.IDictionary<string, PELTELOR.ElreVia.PackageManagement.IUpdateInfo> EndSearchForNewPackageUpdates(System.IAsyncResult result);

        System.IAsyncResult BeginSearchForNewPackageUpdates();

        System.Collections.Generic.IDictionary<string, PELTELOR.ElreVia.PackageManagement.IUpdateInfo> SearchForNewPackageUpdates();

        void StartTimer();

        void ReleaseModification(PELTELOR.ElreVia.Core.Views.IDiffView3 arg0);

        bool RequestModification(PELTELOR.ElreVia.Core.Views.IDiffView3 arg0);

        bool IsReadOnly(PELTELOR.ElreVia.Core.Views.IDiffView3 arg0);

        void RegisterDiffView(PELTELOR.ElreVia.Core.Views.IDiffView3 arg0);

        void Clear();

        PELTELOR.ElreVia.DeviceObject.IObjectDiffViews GetObjectDiffViews();

        void UnregisterDiffView(PELTELOR.ElreVia.Core.Views.IDiffView3 arg0);
        bool EnableDirectIoAccessSetting { get; }

        int SymbolCommentFilterType { get; }

        string SymbolAttributeFilterData { get; }

        int SymbolAttributeFilterType { get; }

        int ContentFeatureFlags { get; }

        object RuntimeVersion { get; }

        PELTELOR.ElreVia.Utilities.SymbolConfigContentFeatureFlags EffectiveContentFeatureFlags { get; }

        object SelectedTypes { get; }

        object SelectedSignatures { get; }

        bool SimulationModeInputsAreWriteable { get; }

        bool LatencyOptimizationEnabled { get; }

        System.Version LibVersion { get; }

        bool SupportOPCUA { get; }

        bool GenerateAddressInfo { get; }

        bool IsBelowDeviceApplication { get; }

        bool GenerateAsSeparateApplication { get; }

        object EffectiveSymbolAttributeFilterType { get; }

        PELTELOR.ElreVia.Core.LanguageModel.SymbolCommentFilterType EffectiveSymbolCommentFilterType { get; }

        bool IsValidTopLevelSignature(PELTELOR.ElreVia.Core.LanguageModel.ISignature6 signature, out bool isFunctionBlockLike, out bool isCallable);

        PELTELOR.ElreVia.Core.INamespaceDerivation3 CreateNamespaceDerivation();

        void GetOpcUaTargetSettings(out PELTELOR.ElreVia.Utilities.SymbolConfigOpcUaTargetSetting client, out PELTELOR.ElreVia.Utilities.SymbolConfigOpcUaTargetSetting server, System.Action<object> arg2);

        object GetOutputLayoutCalculator(PELTELOR.ElreVia.Core.Messages.SymbolConfigMessageHandler arg0);

        string GetAppName();

        PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject GetPlcLogicObject();

        System.Predicate<string> GetMatcherForFilterType(object filterType, object filterData);

        void TryToInsertIecVaraccessLibrary();

        object GetPrepareOnlineChangePouGuid(object applicationGuid);

        string GetMessageGuidPragma();
    }
}
