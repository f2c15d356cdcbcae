// Stand-in for the platform's language model: an operand the plain parser read (a name, its
// components and indices), kept as its source text.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class OperandExpression : Compiler.Expression
    {
        public OperandExpression(string stText)
        {
            Text = stText;
        }

        public string Text { get; private set; }

        /// <summary>The operand as it was written (114 finds a signature by it).</summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
