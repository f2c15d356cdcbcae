// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Controls;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager16 : ILanguageModelManager15
    {
        ITypeInfo TypeInfo { get; }

        event CompileEventHandler TaskConfigChanged;

        event CompileEventHandler BeforeCompile;

        event Action<object, SimulationModeArgs> AfterSimulationModeChanged;

        IConverterToIEC GetConverterToIEC(bool arg0, bool arg1, DisplayMode itfSort);

        IConverterFromIEC GetConverterFromIEC();

        IScanner CreateScanner(string stToken, bool arg1, bool arg2, bool arg3, bool arg4);

        ILanguageModelBuilder CreateLanguageModelBuilder();

        IVarRef GetVarReference(string stTriggerVarRefName);

        string GetApplicationNameByGuid(object applicationGuid);

        IPreCompileContext GetPrecompileContext(Guid applicationGuid);

        ICompileContext GetCompileContext(Guid guidApplication);

        IParser CreateParser(IScanner s_scanner);

        IExprement FindExpressionAtSourcePosition(ISourcePosition position, object expression, out IPreCompileContext pcc);

        void PutLanguageModel(ICANNotification arg0, bool arg1);

        void RemoveLanguageModelOfObject(int iProjectHandle, Guid CanErrorGuid);

        bool IsUpToDate(object applicationGuid, ref bool isUpToDate);

        bool GenerateCode(object applicationGuid, bool arg1, bool arg2);

        void ClearDownloadContext(object applicationGuid);

        void ForceRebuildAll(object applicationGuid);
    }
}
