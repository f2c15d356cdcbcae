// Stand-in for the platform's syntax editor: a token that carries an inline text box (a watch box
// shown after it).
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class Chunk : PELTELOR.ElreVia.Controls.Controls.Token
    {
        public IInlineTextBox InlineTextBox { get; set; }
    }
}
