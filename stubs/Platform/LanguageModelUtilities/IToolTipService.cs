// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Resources;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IToolTipService
    {
        string CreateSymbolInfoToolTip(IPreCompileContext pcc, ISignature signature, IVariable variable);

        void SetToolTipCommentSizeCallback(ToolTipCommentSizeCallback arg0);

        string CreateWatchBoxToolTip(PELTELOR.ElreVia.Core.Online.IOnlineVarRef onlineVarRef, PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef, string stValue);
    }
}
