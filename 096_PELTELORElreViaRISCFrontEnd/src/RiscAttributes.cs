using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
  /// <summary>
  /// One frame of the front end's attribute stack: the register that holds the value of the
  /// expression in work, and for a condition the label to jump to.
  /// </summary>
  public class RiscAttributes
  {
    public IRegister Register;

    public string Label;

    public bool JumpIfFalse;

    public bool OptimizeJump;
  }
}
