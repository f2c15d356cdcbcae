// Stand-in for the platform's compiler: one declaration "a, b : TYPE := init;" of a section, its
// names, its type and its initialization as written.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class VariableDeclarationStatement : IVariableDeclarationStatement
    {
        public VariableDeclarationStatement(IExpression[] names, IType type, object initialization)
        {
            VariableNames = names;
            DeclaredType = type;
            InitializationExpression = initialization;
        }

        public IExpression[] VariableNames { get; private set; }

        public IType DeclaredType { get; private set; }

        public object InitializationExpression { get; private set; }
    }
}
