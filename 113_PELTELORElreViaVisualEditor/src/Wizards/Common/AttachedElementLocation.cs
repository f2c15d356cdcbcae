/*
 * Where an attached element sits relative to another: above, below, left or right, with or without
 * alignment to an edge, or Undefined.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common
{
	internal enum AttachedElementLocation
	{
		/// <summary>
		/// location not defined
		/// </summary>
		Undefined,
		Above,
		Below,
		Left,
		Right,
		AboveLeftAligned,
		AboveRightAligned,
		BelowLeftAligned,
		BelowRightAligned,
		LeftTopAligned,
		LeftBottomAligned,
		RightTopAligned,
		RightBottomAligned
	}
}
