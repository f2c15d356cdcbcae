/*
 * Exports a union type. AddMembers adds only variable members, passing false where the structure
 * type passes true. It sets no base signature and no executables. Visit dispatches to the
 * visitor's union overload.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>A union: its members all start at offset 0.</summary>
    internal sealed class ExportedUnionTypeSignature : AbstractExportedUserDefTypeSignature
    {
        internal ExportedUnionTypeSignature(SymbolConfigDataModel model, ISignature6 signature)
            : base(model, signature)
        {
        }

        protected override void AddMembers()
        {
            AddVariableMembers(false);
        }

        internal override void Visit(IExportedTypeSignatureVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
