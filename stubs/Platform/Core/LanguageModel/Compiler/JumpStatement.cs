// Stand-in for the platform's compiler: a jump to a label of the stand-in language model, when the
// condition holds if it has one (the compiler makes IF statements of these).
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class JumpStatement : Statement, IJumpStatement
    {
        public JumpStatement(string stLabel, IExpression condition)
        {
            Label = stLabel;
            Condition = condition;
        }

        public string Label { get; private set; }

        public IExpression Condition { get; private set; }

        public override string ToString()
        {
            return (Condition == null ? "" : "IF " + Condition + " ") + "JMP " + Label;
        }
    }
}
