// Stand-in for the platform's compiler: a label of the stand-in language model that jumps go to.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class LabelStatement : Statement, ILabelStatement
    {
        public LabelStatement(string stText)
        {
            Text = stText;
        }

        public string Text { get; private set; }

        public override string ToString()
        {
            return Text + ":";
        }
    }
}
