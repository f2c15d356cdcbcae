/*
 * Collects an enum's members, their initial values and their comments and attributes for export,
 * with the base type chosen by the model. The constructor walks the members once. Members without
 * an initializer keep null entries in InitialValues and get no comment info. The qualified
 * identifier depends on whether a signature flag forces the system namespace.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
  internal sealed class ExportedEnumSignature : ExportedSignatureWithBaseType
  {
    internal readonly ISignature Signature;
    internal readonly IVariable[] EnumMembers;
    internal readonly ILiteralValue[] InitialValues;
    /// <summary>
    /// Stays null unless at least one initialized member has comments or attributes; it then has
    /// one slot per member, null where there are none.
    /// </summary>
    internal readonly CommentAndAttributeInfo[] MemberCommentsAndAttributes;
    internal readonly bool SystemNameSpaceForced;

    internal ExportedEnumSignature(SymbolConfigDataModel model, IType type, ISignature signature, ISignature contextSignature)
      : base(model, type, contextSignature, model.GetBaseTypeForEnumType(type, signature), CommentAndAttributeInfo.CreateForTypeTreeIf(model, signature), signature.OrgName, TypeClass.ENUM)
    {
      Signature = signature;

      EnumMembers = signature.All;
      InitialValues = new ILiteralValue[EnumMembers.Length];
      Func<IVariable, ILiteralValue> getValue = null;
      for (int i = 0; i < EnumMembers.Length; i++)
      {
        IVariable v = EnumMembers[i];
        if (v.Initial != null)
        {
          // The getter is created on the first initialized member, so a signature without
          // initializers never asks the model for one.
          if (getValue == null)
          {
            // This will be called only once for each Signature.
            getValue = model.CreateEnumInitialValueGetter(signature);
          }
          ILiteralValue literalValue = getValue(v);

          InitialValues[i] = literalValue;
          // Passing true also applies the model's type-node runtime switch to the member's
          // attributes and comments.
          CommentAndAttributeInfo comments_and_attributes = CommentAndAttributeInfo.CreateForNamespaceTreeIf(model, v, true);
          if (comments_and_attributes != null)
          {
            if (MemberCommentsAndAttributes == null) MemberCommentsAndAttributes = new CommentAndAttributeInfo[EnumMembers.Length];
            MemberCommentsAndAttributes[i] = comments_and_attributes;
          }
        }
      }

      // Read once here and used by GetFullQualifiedInstanceIdentifier to pick the namespace.
      SystemNameSpaceForced = Signature.GetFlag(SignatureFlag.EnumValueNameConflictsWithOtherZones);
    }

    internal override void Visit(IExportedTypeSignatureVisitor visitor)
    {
      visitor.Visit(this);
    }

    internal override string GetFullQualifiedInstanceIdentifier(string stGetSetPrefix = null)
    {
      return GetFullQualifiedInstanceIdentifier(SystemNameSpaceForced, Signature, stGetSetPrefix);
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
