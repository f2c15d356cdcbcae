// Stand-in for the platform's compiler: a VAR ... END_VAR section of a declaration, its kind and
// its declarations, as the stand-in parser reads them.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class VariableDeclarationListStatement : Statement, IVariableDeclarationListStatement
    {
        readonly List<IVariableDeclarationStatement> _declarations = new List<IVariableDeclarationStatement>();

        public VariableDeclarationListStatement(VarFlag flags)
        {
            Flags = flags;
        }

        public VarFlag Flags { get; private set; }

        public IEnumerable<IVariableDeclarationStatement> Declarations
        {
            get { return _declarations; }
        }

        public void Add(IVariableDeclarationStatement declaration)
        {
            _declarations.Add(declaration);
        }
    }
}
