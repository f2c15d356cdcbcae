// Stand-in for the platform's compiler: a WHILE loop of the stand-in language model.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class WhileStatement : Statement, IWhileStatement
    {
        public WhileStatement(IExpression condition, IStatement controlled)
        {
            Condition = condition;
            Controlled = controlled;
        }

        public IExpression Condition { get; private set; }

        public IStatement Controlled { get; private set; }

        public override string ToString()
        {
            return "WHILE " + Condition + " DO " + Controlled + " END_WHILE";
        }
    }
}
