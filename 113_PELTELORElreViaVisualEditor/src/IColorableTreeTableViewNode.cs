/*
 * Lets a tree table node supply its own background and text colors.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
	public interface IColorableTreeTableViewNode
	{
		Color BackColor { get; }

		Color ForeColor { get; }
	}
}
