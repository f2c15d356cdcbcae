// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompileContext10 : ICompileContext9
    {
        ISignature[] AllSignatures { get; }

        ITaskInfo[] AllTasks { get; }

        uint CheckSumData { get; }

        uint CheckSumCode { get; }

        ICodegenerator Codegenerator { get; }

        int PointerSize { get; }

        IScope CreateIScope(object id);

        ICompiledPOU GetCompiledPOUById(object id);

        ISignature GetSignature(string arg0);

        bool IsUpToDate(out bool bLastCompileSuccessful);

        ISignature GetSignatureById(object signatureId);
    }
}
