// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPOUDeclarationStatement : IStatement
    {
        ICompiledType ReturnType { get; set; }

        List<IVariableDeclarationListStatement> DeclarationLists { get; set; }

        List<IExpression> ImplementsList { get; set; }

        List<IExpression> ExtendsList { get; set; }
    }
}
