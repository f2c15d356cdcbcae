// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompileContext10 : ICompileContext9
    {

        ITaskInfo[] AllTasks { get; }

        uint CheckSumData { get; }

        uint CheckSumCode { get; }

        int PointerSize { get; }

        IScope CreateIScope(object id);

        ISignature GetSignatureById(object signatureId);
    }
}
