// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Controls;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager16 : ILanguageModelManager15
    {

        event CompileEventHandler TaskConfigChanged;

        event Action<object, SimulationModeArgs> AfterSimulationModeChanged;


        string GetApplicationNameByGuid(object applicationGuid);

        string GetApplicationNameByGuid(Guid applicationGuid, bool bWithDevice);

        IExprement FindExpressionAtSourcePosition(ISourcePosition position, object expression, out IPreCompileContext pcc);

        void PutLanguageModel(ICANNotification arg0, bool arg1);

        bool IsUpToDate(object applicationGuid, ref bool isUpToDate);

        bool GenerateCode(object applicationGuid, bool bOnlineChange, bool arg2);

        void ClearDownloadContext(object applicationGuid);

        void ForceRebuildAll(object applicationGuid);
    }
}
