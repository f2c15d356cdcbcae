/*
 * Default array signature, built with the constructor that reads every dimension from the compiler
 * type; it adds only dispatch to the visitor's overload for this class.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
  /// <summary>
  /// The default container for arrays in SymbolConfiguration.
  /// </summary>
  internal sealed class ExportedArraySignature : ExportedAbstractArraySignature
  {
    public ExportedArraySignature(SymbolConfigDataModel model, IType compilerType, ISignature contextSignature)
      : base(model, compilerType, contextSignature)
    {
    }

    internal override void Visit(IExportedTypeSignatureVisitor visitor)
    {
      visitor.Visit(this);
    }
  }
}
