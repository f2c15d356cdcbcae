// Stand-in for the platform's compiler: a statement of structured text that the stand-in compiler
// keeps as its text, with its position in the POU.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class TextStatement : Statement
    {
        public TextStatement(string stText)
        {
            Text = stText;
        }

        public string Text { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
