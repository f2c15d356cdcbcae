using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
  /// <summary>
  /// What the front end notes at an expression of the parse tree for a later visit: the access
  /// mode that overrides the expression's own, a label, the switch register of a CASE, and that an
  /// assignment gives its value only.
  /// </summary>
  public class ExpressionAttribures : ICodeGeneratorAttributes
  {
    public IRegister RegSwitch;

    public string Label;

    public AccessModeFlags OverwriteAM;

    public bool RValueOnly;

    AccessModeFlags ICodeGeneratorAttributes.OverwriteAM
    {
      get
      {
        return OverwriteAM;
      }
    }
  }
}
