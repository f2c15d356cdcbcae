// Stand-in for the platform's compiler: an assignment of the stand-in language model; its value is
// the value assigned.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class AssignmentExpression : Expression, IAssignmentExpression
    {
        public AssignmentExpression(IExpression lvalue, IExpression rvalue)
        {
            LValue = lvalue;
            RValue = rvalue;
        }

        public IExpression LValue { get; private set; }

        public IExpression RValue { get; private set; }

        public override ICompiledType Type
        {
            get { return LValue.Type; }
        }

        public override string ToString()
        {
            return LValue + " := " + RValue;
        }
    }
}
