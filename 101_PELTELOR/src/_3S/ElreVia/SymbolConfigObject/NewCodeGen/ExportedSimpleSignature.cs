/*
 * Exports a simple compiled type under the type's own text. It has no members, keeps the fixed
 * sort rank 1 from its base, and is allowed both as a call parameter and as a member of one.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
  internal sealed class ExportedSimpleSignature : ExportedFirstRankCompiledTypeSignature
  {
    public ExportedSimpleSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature)
      : base(model, compilerType, contextSignature, compilerType.ToString())
    {
    }

    internal override void EnsureMembersAndSubTypes()
    {
      // This has no members and no subtypes!
    }

    internal override void Visit(IExportedTypeSignatureVisitor visitor)
    {
      visitor.Visit(this);
    }

    internal override bool IsSuitableAsCallParameter
    {
      get { return true; }
    }

    internal override bool IsSuitableAsCallParameterMember
    {
      get { return true; }
    }
  }
}
