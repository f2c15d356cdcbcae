using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// A click on an entry of the designer's context menu: the factory of the element to create
	/// and the tree node to create it under.
	/// </summary>
	internal class ContextMenuClickEventArgs : EventArgs
	{
		public ContextMenuClickEventArgs(IElementFactory factory, TreeNode parent)
		{
			Factory = factory;
			Parent = parent;
		}

		public IElementFactory Factory { get; private set; }

		public TreeNode Parent { get; private set; }
	}
}
