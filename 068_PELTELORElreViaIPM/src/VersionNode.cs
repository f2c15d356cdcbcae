/*
 * A leaf row for one installed version of a plug-in, with no children and no editing; every column
 * shows the version text.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.IPM
{
	/// <summary>
	/// Leaf row of the installed plug-ins tree: one installed version of its parent's plug-in.
	/// </summary>
	internal class VersionNode : ITreeTableNode
	{
		public VersionNode(PlugInNode parent, Version version)
		{
			// Required because GetValue calls ToString on it for every column.
			if (version == null)
				throw new ArgumentNullException("version");

			_parent = parent;
			_version = version;
		}

		public Version Version
		{
			get { return _version; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public ITreeTableNode Parent
		{
			get { return _parent; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		/// <summary>
		/// Having no children, no node is found here.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			return _version.ToString();
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		/// <summary>
		/// Nothing to swap in a leaf.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		private readonly PlugInNode _parent;
		private readonly Version _version;
	}
}
