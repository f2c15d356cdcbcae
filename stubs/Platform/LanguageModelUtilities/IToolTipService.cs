// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IToolTipService
    {
        string CreateSymbolInfoToolTip(PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext pcc, PELTELOR.ElreVia.Core.LanguageModel.ISignature signature, PELTELOR.ElreVia.Core.LanguageModel.IVariable variable);

        void SetToolTipCommentSizeCallback(PELTELOR.ElreVia.Core.Resources.ToolTipCommentSizeCallback arg0);
    }
}
