// Stand-in for the platform's compiler: the use of a variable in the stand-in language model.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class VariableExpression : Expression, IVariableExpression, IExpression3
    {
        public VariableExpression(IVariable variable, int nSignatureId)
        {
            Variable = variable;
            SignatureId = nSignatureId;
        }

        public IVariable Variable { get; private set; }

        public string Name
        {
            get { return Variable.Name; }
        }

        public int SignatureId { get; private set; }

        public int VariableId
        {
            get { return -1; }
        }

        IPosition IVariableExpression.Position
        {
            get { return null; }
        }

        public override ICompiledType Type
        {
            get { return Variable.CompiledType; }
        }

        public ILiteralValue Literal(IPrecompileScope scope)
        {
            return null;
        }

        public IVariable GetVariable(IScope scope)
        {
            return Variable;
        }

        public override IDataLocation DataLocation(IScope scope)
        {
            return Variable.DataLocation;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
