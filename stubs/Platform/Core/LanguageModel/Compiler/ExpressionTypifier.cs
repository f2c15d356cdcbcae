// Stand-in for the platform's compiler: types the operators of an expression of the stand-in
// language model from their operands (comparisons are BOOL, else the real or the larger operand's type).
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class ExpressionTypifier : IExpressionTypifier5
    {
        public void TypifyExpression(IExpression expr)
        {
            OperatorExpression op = expr as OperatorExpression;
            ConversionExpression conv = expr as ConversionExpression;
            if (conv != null && conv.Exp is IExpression)
                TypifyExpression((IExpression)conv.Exp);
            if (op == null)
                return;
            ICompiledType type = null;
            foreach (IExpression operand in op.Operands)
            {
                TypifyExpression(operand);
                ICompiledType t = operand.Type;
                if (t != null && (type == null || t.Class == TypeClass.LReal || (type.Class != TypeClass.LReal && type.Class != TypeClass.Real &&
                    (t.Class == TypeClass.Real || CodeAdapter.TypeSize(t.Class) > CodeAdapter.TypeSize(type.Class)))))
                    type = t;
            }
            switch (op.Code)
            {
                case Operator.Equal:
                case Operator.NE:
                case Operator.LES:
                case Operator.LE:
                case Operator.GR:
                case Operator.GE:
                    type = new CompiledType(TypeClass.Bool);
                    break;
            }
            if (op.Type == null)
                op.SetType(type);
        }
    }
}
