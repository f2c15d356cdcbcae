/*
 * Exports a subrange type with its lower and upper borders as literal values. The model computes
 * them once in the constructor against the context signature. The type is allowed as a call
 * parameter and as a member, and has no nested property references.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
  internal sealed class ExportedSubrangeSignature : ExportedSignatureWithBaseType
  {
    internal readonly ILiteralValue LowerBorder;
    internal readonly ILiteralValue UpperBorder;

    /// <summary>
    /// The cast happens here, so a compiler type that is not a subrange throws InvalidCastException
    /// before any base construction.
    /// </summary>
    public ExportedSubrangeSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature)
      : this(model, compilerType, contextSignature, (ISubrangeType) compilerType)
    {
    }

    private ExportedSubrangeSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature, ISubrangeType subRangeType)  // Needed to access the methods of subRangeType through a variable.
      : base(model, compilerType, contextSignature, (CommentAndAttributeInfo)null)
    {
      model.GetSubrangeBorders(subRangeType, contextSignature, out LowerBorder, out UpperBorder);
    }

    internal override void Visit(IExportedTypeSignatureVisitor visitor)
    {
      visitor.Visit(this);
    }

    internal override bool IsSuitableAsCallParameter
    {
      get
      {
        return true;
      }
    }

    internal override bool IsSuitableAsCallParameterMember
    {
      get
      {
        return true;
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
