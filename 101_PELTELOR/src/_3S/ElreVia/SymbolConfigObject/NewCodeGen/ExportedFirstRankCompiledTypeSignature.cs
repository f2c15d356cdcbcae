/*
 * Base for compiled types that depend on no other exported type. Their sort rank is fixed at 1, so
 * the rank calculation has nothing to do. They allow no nested property references.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
  internal abstract class ExportedFirstRankCompiledTypeSignature : ExportedCompiledTypeSignature
  {
    protected ExportedFirstRankCompiledTypeSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature, string name)
      : base(model, compilerType, contextSignature, name, null)
    {
    }

    protected ExportedFirstRankCompiledTypeSignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature, string name, string instanceBaseName)
      : base(model, compilerType, contextSignature, name, null, instanceBaseName)
    {
    }

    /// <summary>
    /// Empty because the rank is constant and there is nothing to recurse into.
    /// </summary>
    internal override void CalculateSortOrderRank(HashSet<ExportedTypesSignature> cycleDetector)
    {
    }

    internal override int SortOrderRank
    {
      get { return 1; }
    }

    internal override int MaxPropertyReferenceNestingDepth
    {
      get { return 0; }
    }
  }
}
