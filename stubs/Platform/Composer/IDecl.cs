// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public interface IDecl
    {
        ISourcePos Pos { get; }

        string Name { get; }

        EDeclType DeclType { get; }

        IEnumerable<IVar> InOuts { get; }

        IEnumerable<IVar> Outputs { get; }

        IEnumerable<IVar> Inputs { get; }

        IEnumerable<IDecl> SubDecls { get; }

        IEnumerable<IVar> AllVariables { get; }

        ISignature2 Signature { get; }

        IEnumerable<IVar> Properties { get; }

        IDecl BaseClass { get; }

        IEnumerable<IVar> Locals { get; }

        ICollection<IDecl> AllInterfaces { get; }

    }
}
