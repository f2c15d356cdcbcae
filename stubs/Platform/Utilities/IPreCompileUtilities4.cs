// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IPreCompileUtilities4 : IPreCompileUtilities3
    {
        PELTELOR.ElreVia.LanguageModelUtilities.IGetLibInformation CreateLibInfo();

        bool GetItemPathFromProjectRec(System.Collections.Generic.Stack<PELTELOR.ElreVia.LibManObject.ILibManItem> itemPath, PELTELOR.ElreVia.Core.IProject proToLookIn, System.Guid gdApp, PELTELOR.ElreVia.Core.IProject proToLookFor, PELTELOR.ElreVia.LanguageModelUtilities.IGetLibInformation libInfo);

        PELTELOR.ElreVia.LanguageModelUtilities.IEvaluationContext GetContextFromSignature(int handle, PELTELOR.ElreVia.Core.LanguageModel.ISignature2 signature, PELTELOR.ElreVia.LanguageModelUtilities.IGetLibInformation libInfo);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature2 FindTypeSignature2(PELTELOR.ElreVia.LanguageModelUtilities.IEvaluationContext arg0, string stTypeName);

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType2 GetCompiledType(string stType);

        PELTELOR.ElreVia.LanguageModelUtilities.IEvaluationContext CreateContext3(int nProjPos, int arg1, System.Guid gdPos, PELTELOR.ElreVia.LanguageModelUtilities.IGetLibInformation libInfo);

        bool IsPrimitiveType(PELTELOR.ElreVia.Core.LanguageModel.ICompiledType ct);

        PELTELOR.ElreVia.LanguageModelUtilities.IGetLibInformation CreateBufferLibInfo();
    }
}
