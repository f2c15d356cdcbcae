// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompileContext10 : PELTELOR.ElreVia.Core.ICompileContext9
    {
        PELTELOR.ElreVia.Core.LanguageModel.ISignature[] AllSignatures { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ITaskInfo[] AllTasks { get; }

        uint CheckSumData { get; }

        uint CheckSumCode { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ICodegenerator Codegenerator { get; }

        int PointerSize { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IScope CreateIScope(object id);

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU GetCompiledPOUById(object id);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature GetSignature(string arg0);

        bool IsUpToDate(out bool bLastCompileSuccessful);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature GetSignatureById(object signatureId);
    }
}
