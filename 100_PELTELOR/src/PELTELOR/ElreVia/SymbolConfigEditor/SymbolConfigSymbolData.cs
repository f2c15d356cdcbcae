/*
 * Captures the name-column display state of a symbol tree node when it is built: name, icon,
 * colour and check-box state. The cell renderer can then draw without going back to the node.
 * Values are fixed after construction, so a later change to the node shows only through a new
 * instance.
 */
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	internal class SymbolConfigSymbolData
	{
		internal SymbolConfigSymbolData(AbstractSymbolConfigTreeTableNode node)
		{
			Debug.Assert(node.Name != null);
			this.Name = node.Name;
			this.CheckBoxPresent = node.CheckBoxPresent;
			this.CheckBoxEnabled = node.CheckBoxEnabled;
			this.Checkstate = node.CheckState;
			this.CheckstateAsWildCard = node.CheckStateAsWildCard;
			this.Icon = node.Icon;
			this.Color = node.Color;
			// Bold covers every variable node and any node coloured Invalid or Outdated. The
			// renderer then bolds the part of the name after its last backslash.
			this.Bold = node is SymbolConfigVariableTreeTableNode
				|| this.Color == SymbolConfigObject.NodeColor.Invalid
				|| this.Color == SymbolConfigObject.NodeColor.Outdated;
		}

		internal Icon Icon { get; private set; }
		internal string Name { get; private set; }
		internal Color Color { get; private set; }
		internal bool CheckBoxPresent { get; private set; }
		internal bool CheckBoxEnabled { get; private set; }
		internal CheckState Checkstate { get; private set; }
		internal bool CheckstateAsWildCard { get; private set; }
		internal bool Bold { get; private set; }

		public override string ToString()
		{
			return this.Name;
		}
	}
}
