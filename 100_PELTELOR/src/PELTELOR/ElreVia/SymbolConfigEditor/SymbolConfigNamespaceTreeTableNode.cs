using System.Drawing;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>A namespace row: a library's namespace or a part of a qualified POU name.</summary>
	internal class SymbolConfigNamespaceTreeTableNode : AbstractSymbolConfigPouContainerTreeTableNode
	{
		internal SymbolConfigNamespaceTreeTableNode(SymbolConfigEditorBaseModel model, AbstractSymbolConfigPouContainerTreeTableNode parent, string stName)
			: base(model, parent, stName)
		{
		}

		internal override Icon Icon
		{
			get { return CommonIcons.SmallNamespaceIcon; }
		}
	}
}
