/*
 * Exports interface union types under the fixed name TYPE_REFERENCE. It has no members and is not
 * allowed as a call parameter or as a member of one.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
  internal sealed class ExportedInterfaceUnionSignature : ExportedCompiledTypeSignature
  {
    /// <summary>
    /// The name is fixed, so every such signature shares it whatever the compiler type.
    /// </summary>
    public ExportedInterfaceUnionSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature)
      : base(model, compilerType, contextSignature, "TYPE_REFERENCE", null)
    {
    }

    internal override void EnsureMembersAndSubTypes()
    {
    }

    internal override void Visit(IExportedTypeSignatureVisitor visitor)
    {
      visitor.Visit(this);
    }

    internal override void CalculateSortOrderRank(HashSet<ExportedTypesSignature> cycleDetector)
    {
      // Never used as a declared type.
    }

    internal override int SortOrderRank
    {
      // int.MaxValue sorts it after every other rank, and the empty rank method never changes it.
      get { return int.MaxValue; }
    }

    internal override bool IsSuitableAsCallParameterMember
    {
      get
      {
        return false;
      }
    }

    internal override bool IsSuitableAsCallParameter
    {
      get
      {
        return false;
      }
    }

    internal override int MaxPropertyReferenceNestingDepth
    {
      get
      {
        return 0;
      }
    }
  }
}
