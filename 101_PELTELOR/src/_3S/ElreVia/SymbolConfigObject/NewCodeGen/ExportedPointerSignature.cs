using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
  internal sealed class ExportedPointerSignature : ExportedSignatureWithBaseType
  {
    public ExportedPointerSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature)
       : base(model, compilerType, contextSignature, (CommentAndAttributeInfo)null)
    {
    }

    internal override void Visit(IExportedTypeSignatureVisitor visitor)
    {
      visitor.Visit(this);
    }

    internal override void CalculateSortOrderRank(HashSet<ExportedTypesSignature> cycleDetector)
    {
      // This should use BaseSignature's rank unless BaseSignature.SortOrderRank == 2,
      // but that depends on BaseSignature's initialization order, which is not fixed in
      // Symbolconfiguration.cs.  We can at least obtain type order that is as good as
      // could be guessed from positions in par. init, var init code, message specifier:
      _sortOrderRank = 2 /* Pointer signature with cycle */;
    }

    internal override bool IsSuitableAsCallParameter
    {
      get
      {
        // BaseSignature may not be set yet.
        if (BaseSignature == null) EnsureMembersAndSubTypes();
        return BaseSignature.IsSuitableAsCallParameterMember;
      }
    }

    internal override bool IsSuitableAsCallParameterMember
    {
      get
      {
        // A pointer can never be used as an aggregate member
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
