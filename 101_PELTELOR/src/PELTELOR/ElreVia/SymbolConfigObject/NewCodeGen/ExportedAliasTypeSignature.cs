/*
 * Describes an alias type through the type it names. The base type comes from the model's alias
 * lookup, not from the generic base lookup the other constructors use. The signature's Groupable
 * flag is kept and decides how the qualified instance identifier is formed.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>An alias type: described through the type it names.</summary>
    internal sealed class ExportedAliasTypeSignature : ExportedSignatureWithBaseType
    {
        internal readonly ISignature Signature;
        internal readonly bool SystemNameSpaceForced;

        /// <summary>
        /// The base class receives the alias's own OrgName as its name. It also receives the
        /// comment and attribute info built from the signature's type tree.
        /// </summary>
        internal ExportedAliasTypeSignature(SymbolConfigDataModel model, IType compiledType, ISignature6 signature, ISignature contextSignature)
            : base(model, compiledType, contextSignature, model.GetBaseTypeForAliasType(compiledType, signature), CommentAndAttributeInfo.CreateForTypeTreeIf(model, signature), signature.OrgName)
        {
            Signature = signature;
            SystemNameSpaceForced = signature.GetFlag(SignatureFlag.Groupable);
        }

        internal override void Visit(IExportedTypeSignatureVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override string GetFullQualifiedInstanceIdentifier(string stGetSetPrefix = null)
        {
            // Passes the stored flag and signature to the shared overload, so the getter/setter
            // prefix is the only thing callers vary.
            return GetFullQualifiedInstanceIdentifier(SystemNameSpaceForced, Signature, stGetSetPrefix);
        }
    }
}
