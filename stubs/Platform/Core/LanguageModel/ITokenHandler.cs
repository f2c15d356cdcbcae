// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ITokenHandler
    {
        void HandleToken(byte nId, int nLineOffset, int nLength, Graphics graphics, IInlineTextBox wb);
    }
}
