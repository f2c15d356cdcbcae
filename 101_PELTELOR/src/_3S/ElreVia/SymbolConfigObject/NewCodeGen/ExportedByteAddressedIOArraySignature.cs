using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
  /// <summary>
  /// Used in places where an IO is declared as ARRAY, but the device description
  /// does not specify a base type.
  /// </summary>
  internal sealed class ExportedByteAddressedIOArraySignature : ExportedAbstractArraySignature
  {
    /// <summary>
    /// The single dimension's length is computed by CalculateFakeDimensions, not taken from the
    /// declared bounds.
    /// </summary>
    public ExportedByteAddressedIOArraySignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature)
      // NOTE: in here we create a fake dimension size for IoArrays. The new dimension size can be calculated from the base type of the element (here BYTE) which was taken from the
      // device description and the size of the analyzer type (here ARRAY[0..1022] OF SINT). The calculated size tells you how many BYTE's we reserve for the described array.
      // IMPORTANT: this means that an AT-IO to a byte-addressed-ARRAY must ensure that the byte addresses are read/written with the base-type of the element, which is taken from the device description.
      // For compatibility reasons this is NOT a subrange type, but only a normal type!
      : base(model, compilerType, contextSignature, CalculateFakeDimensions(model, compilerType, contextSignature))
    {
    }

    private static int CalculateFakeDimensions(SymbolConfigDataModel model, IType compiledType, ISignature contextSignature)
    {
      IArrayType iAnalyzerTypeAsArray = (IArrayType)compiledType;
      // Any dimension count other than one throws, since the element count is derived from the
      // total size alone.
      if (iAnalyzerTypeAsArray.Dimensions == null || iAnalyzerTypeAsArray.Dimensions.Length != 1)
      {
        throw new InvalidOperationException("ByteAddressedIoArray must be 1-dimensional!");
      }
      IType baseType = model.GetBaseType(compiledType);
      // Size of one element of the base type given by the device description.
      int baseSizeOfElement = model.GetSize(baseType, contextSignature);
      int baseTypeSizeOfArray = model.GetSize(compiledType, contextSignature);
      // The formula shall be easier understandable this way (remember that ARRAY[0..1022] is 1 then = 1023 bytes).
      return (baseTypeSizeOfArray - (baseSizeOfElement - 1));
    }

    internal override void Visit(IExportedTypeSignatureVisitor visitor)
    {
      visitor.Visit(this);
    }
  }
}
