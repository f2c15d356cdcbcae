// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IDecl
    {
        PELTELOR.ElreVia.Composer.ISourcePos Pos { get; }

        string Name { get; }

        PELTELOR.ElreVia.Composer.EDeclType DeclType { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Composer.IVar> InOuts { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Composer.IVar> Outputs { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Composer.IVar> Inputs { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Composer.IDecl> SubDecls { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Composer.IVar> AllVariables { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature2 Signature { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Composer.IVar> Properties { get; }

        PELTELOR.ElreVia.Composer.IDecl BaseClass { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Composer.IVar> Locals { get; }

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Composer.IDecl> AllInterfaces { get; }

        PELTELOR.ElreVia.Utilities.Pair<PELTELOR.ElreVia.Composer.IDecl, PELTELOR.ElreVia.Composer.IVar> Pair(PELTELOR.ElreVia.Composer.IVar v);
    }
}
