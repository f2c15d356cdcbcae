// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IInstance
    {
        object Name { get; }

        string OperandExpr { get; set; }

        bool CreateVariable { get; set; }

        string Variable { get; }

        void Download(Uri url, Form arg1);

        Color FindKnownColor(int iColor);

        bool IsKnownColor(string canonicalName);

        IDictionary<string, IUpdateInfo> GetUpdateDictionary();

        void StopTimer();

        IDictionary<string, IUpdateInfo> EndSearchForNewPackageUpdates(IAsyncResult result);

        IAsyncResult BeginSearchForNewPackageUpdates();

        IDictionary<string, IUpdateInfo> SearchForNewPackageUpdates();

        void StartTimer();

        void Clear();

        bool EnableDirectIoAccessSetting { get; }

        int SymbolCommentFilterType { get; }

        string SymbolAttributeFilterData { get; }

        int SymbolAttributeFilterType { get; }

        int ContentFeatureFlags { get; }

        object RuntimeVersion { get; }

        SymbolConfigContentFeatureFlags EffectiveContentFeatureFlags { get; }

        object SelectedTypes { get; }

        object SelectedSignatures { get; }

        bool SimulationModeInputsAreWriteable { get; }

        bool LatencyOptimizationEnabled { get; }

        Version LibVersion { get; }

        bool SupportOPCUA { get; }

        bool GenerateAddressInfo { get; }

        bool IsBelowDeviceApplication { get; }

        bool GenerateAsSeparateApplication { get; }

        object EffectiveSymbolAttributeFilterType { get; }

        SymbolCommentFilterType EffectiveSymbolCommentFilterType { get; }

        bool IsValidTopLevelSignature(ISignature6 signature, out bool isFunctionBlockLike, out bool isCallable);

        INamespaceDerivation3 CreateNamespaceDerivation();

        void GetOpcUaTargetSettings(out SymbolConfigOpcUaTargetSetting client, out SymbolConfigOpcUaTargetSetting server, Action<object> arg2);

        object GetOutputLayoutCalculator(SymbolConfigMessageHandler arg0);

        string GetAppName();

        IPlcLogicObject GetPlcLogicObject();

        Predicate<string> GetMatcherForFilterType(object filterType, object filterData);

        void TryToInsertIecVaraccessLibrary();

        object GetPrepareOnlineChangePouGuid(object applicationGuid);

        string GetMessageGuidPragma();
    }
}
