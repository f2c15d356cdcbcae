// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager16 : PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager15
    {
        PELTELOR.ElreVia.Core.ITypeInfo TypeInfo { get; }

        event PELTELOR.ElreVia.Core.LanguageModel.CompileEventHandler TaskConfigChanged;

        event PELTELOR.ElreVia.Core.LanguageModel.CompileEventHandler BeforeCompile;

        event System.Action<object, PELTELOR.ElreVia.Core.SimulationModeArgs> AfterSimulationModeChanged;

        PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC GetConverterToIEC(bool arg0, bool arg1, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode itfSort);

        PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC GetConverterFromIEC();

        PELTELOR.ElreVia.Core.LanguageModel.IScanner CreateScanner(string stToken, bool arg1, bool arg2, bool arg3, bool arg4);

        PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder CreateLanguageModelBuilder();

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef GetVarReference(string stTriggerVarRefName);

        string GetApplicationNameByGuid(object applicationGuid);

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext GetPrecompileContext(System.Guid applicationGuid);

        PELTELOR.ElreVia.Core.LanguageModel.ICompileContext GetCompileContext(System.Guid guidApplication);

        PELTELOR.ElreVia.Core.LanguageModel.IParser CreateParser(PELTELOR.ElreVia.Core.LanguageModel.IScanner s_scanner);

        PELTELOR.ElreVia.Core.LanguageModel.IExprement FindExpressionAtSourcePosition(PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition position, object expression, out PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext pcc);

        void PutLanguageModel(PELTELOR.ElreVia.Core.Controls.ICANNotification arg0, bool arg1);

        void RemoveLanguageModelOfObject(int iProjectHandle, System.Guid CanErrorGuid);

        bool IsUpToDate(object applicationGuid, ref bool isUpToDate);

        bool GenerateCode(object applicationGuid, bool arg1, bool arg2);

        void ClearDownloadContext(object applicationGuid);

        void ForceRebuildAll(object applicationGuid);
    }
}
