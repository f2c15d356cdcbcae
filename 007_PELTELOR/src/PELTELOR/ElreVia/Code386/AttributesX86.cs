using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Code386
{
	/// <summary>
	/// What the x86 code generator notes at an expression of the parse tree for a later visit: the
	/// register and condition that hold its value, the label and direction of a conditional jump,
	/// and the access mode that overrides the expression's own.
	/// </summary>
	public class AttributesX86 : ICodeGeneratorAttributes
	{
		public Register Reg = Register.EAX;

		public Condition Cond = Condition.VOID;

		public string Label;

		public bool JumpIfFalse;

		public bool OptimizeJump;

		public AccessModeFlags OverwriteAM;

		AccessModeFlags ICodeGeneratorAttributes.OverwriteAM
		{
			get { return OverwriteAM; }
		}
	}
}
