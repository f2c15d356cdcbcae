/*
 * Describes an exported array type by its bounds per dimension and its total element count, so
 * generated code can declare IEC arrays such as ARRAY [0..5] OF WORD. One constructor builds a
 * single zero-based dimension from a given element count. The other reads each dimension's borders
 * from the compiler's array type through the model and multiplies the lengths together.
 * Call-parameter suitability and nesting depth come from the base signature.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    using Trace = System.Diagnostics.Trace; // PELTELOR.ElreVia.Trace is a namespace here
  internal abstract class ExportedAbstractArraySignature : ExportedSignatureWithBaseType
  {
    /// <summary>
    /// Parallel arrays with one entry per dimension; an empty dimension that is not fixed up keeps
    /// zero in both.
    /// </summary>
    internal readonly int[] LowerBounds;
    internal readonly int[] UpperBounds;

    internal readonly int TotalCount;

    /// <param name="elementCount">Number of elements for byte-addressed IO-Array</param>
    protected ExportedAbstractArraySignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature, int elementCount)
      : base(model, compilerType, contextSignature, "__IO_Overlapping_" + model.CreateArrayName(compilerType, contextSignature), null)  // This name will never be printed
    {
      if (elementCount <= 0)
      {
        throw new ArgumentOutOfRangeException("elementCount", "element count must be positive!");
      }
      // The IO overload always has one dimension, so the count is simply the element count.
      TotalCount = elementCount;
      // We shall generate IEC array declarations, e.g. ARRAY [0..5] OF WORD, even if we write just one dimension from here
      LowerBounds = new int[1];
      // For an elementCount of 6 this gives the single dimension [0..5].
      UpperBounds = new int[] { elementCount - 1 };
    }

    protected ExportedAbstractArraySignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature)
      : base(model, compilerType, contextSignature, model.CreateArrayName(compilerType, contextSignature), null)  // This name will never be printed
    {
      TotalCount = 1;

      IArrayDimension[] dimensions = ((IArrayType) compilerType).Dimensions;
      // Too many dimensions only adds an error message; the bounds are still computed for every
      // dimension.
      if (dimensions.Length > model.MaximumArrayDimensions)
      {
        string stReason = String.Format("Array {0} has {1} dimensions, but the Symbol Configuration currently only handles {2} dimensions.", Name, dimensions.Length, model.MaximumArrayDimensions);
        Model.AddMessage(stReason, PELTELOR.ElreVia.Core.Messages.Severity.Error);
      }
      LowerBounds = new int[dimensions.Length];
      UpperBounds = new int[dimensions.Length];
      for (int dim = 0; dim < dimensions.Length; dim++)
      {
        IArrayDimension d = dimensions[dim];
        int lower_border;
        int upper_border;
        Model.GetArrayBorders(d, contextSignature, out lower_border, out upper_border);

        // Accepts a length of zero, as in [1..0], but nothing shorter; checked throws
        // OverflowException if upper_border + 1 overflows.
        System.Diagnostics.Trace.Assert(upper_border >= lower_border || checked(upper_border + 1) == lower_border, "Array has negative length");
        // With FixForEmptyArrays an empty dimension keeps its bounds and adds a length of zero,
        // e.g. [1..0] gives 0 - 1 + 1 = 0.
        if (upper_border >= lower_border || model.FixForEmptyArrays)
        {
          LowerBounds[dim] = lower_border;
          UpperBounds[dim] = upper_border;

          int nElementsInDimension = checked(upper_border - lower_border + 1);
          // For ARRAY[1..3, 0..4] the count becomes 1 * 3 * 5 = 15; checked throws rather than
          // wrapping.
          TotalCount = checked(TotalCount * nElementsInDimension);
        }
        else
        {
          TotalCount = 0;
        }
      }
    }

    /// <summary>
    /// An array can be passed as a call parameter only when its base signature can be a member of
    /// one.
    /// </summary>
    internal override bool IsSuitableAsCallParameter
    {
      get
      {
        return BaseSignature.IsSuitableAsCallParameterMember;
      }
    }
    internal override bool IsSuitableAsCallParameterMember
    {
      get
      {
        return BaseSignature.IsSuitableAsCallParameterMember;
      }
    }

    internal override int MaxPropertyReferenceNestingDepth
    {
      get
      {
        return BaseSignature.MaxPropertyReferenceNestingDepth;
      }
    }
  }
}
