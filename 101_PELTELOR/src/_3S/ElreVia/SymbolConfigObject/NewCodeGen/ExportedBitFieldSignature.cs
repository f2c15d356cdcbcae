/*
 * Represents a bit-wide variable at a given bit offset. Its name comes from the type class, and
 * its instance base name adds the offset, e.g. T_BIT_X_3 for a BOOL at offset 3. It has no
 * members, cannot be a call parameter itself, but can be a member of one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
  /// <summary>
  /// Used for access IEC-variables which are declared bitwise
  /// </summary>
  internal sealed class ExportedBitFieldSignature : ExportedFirstRankCompiledTypeSignature
  {
    internal readonly int BitOffset;

    public ExportedBitFieldSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature, int bitOffset)
      : base(model, compilerType, contextSignature, TypeClassString(compilerType), String.Format("T_{0}_X_{1}", TypeClassString(compilerType), bitOffset.ToString(System.Globalization.CultureInfo.InvariantCulture)))
    {
      BitOffset = bitOffset;
    }

    /// <summary>
    /// BOOL, BIT, ANYBIT and BITCONST all collapse to "BIT"; any other class uses the type's own
    /// text.
    /// </summary>
    internal static string TypeClassString(IType compiledType)
    {
      switch (compiledType.Class)
      {
        case TypeClass.BOOL:
        case TypeClass.BIT:
        case TypeClass.ANYBIT:
        case TypeClass.BITCONST:
          return "BIT";
        default:
          return compiledType.ToString();
      }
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
      get { return false; }
    }

    internal override bool IsSuitableAsCallParameterMember
    {
      get { return true; }
    }
  }
}
