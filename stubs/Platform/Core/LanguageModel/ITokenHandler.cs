// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ITokenHandler
    {
        void HandleToken(byte nId, int nLineOffset, int nLength, System.Drawing.Graphics graphics, PELTELOR.ElreVia.Core.LanguageModel.IInlineTextBox wb);
    }
}
