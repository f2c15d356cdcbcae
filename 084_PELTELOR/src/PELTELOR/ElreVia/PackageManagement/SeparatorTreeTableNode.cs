/*
 * Read-only leaf row standing for a separator: it has no children, accepts no edits and reports
 * its parent given at construction. Every column returns icon-label data with a shared empty icon
 * and empty text, leaving the line itself to the renderer.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
	class SeparatorTreeTableNode : ITreeTableNode
	{
		private ITreeTableNode _parentNode;

		/// <summary>
		/// Loaded once for the type from the engine's resources and turned from an icon handle into
		/// a bitmap shared by all instances.
		/// </summary>
		private static Image IMAGE = Bitmap.FromHicon(((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(
			typeof(PopupMenuTreeTableNode), "PELTELOR.ElreVia.PackageManagement.Resources.Empty.ico").Handle);

		static SeparatorTreeTableNode(){
		}

		internal SeparatorTreeTableNode(ITreeTableNode parentNode){
			_parentNode = parentNode;
		}

		#region ITreeTableNode
		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			// nIndex is always out of range.
			throw new ArgumentOutOfRangeException("nIndex");
		}

		/// <summary>
		/// The node has no children, so any node gives -1.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// A new cell data object is made on each call, with the same image for every column.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			return new IconLabelTreeTableViewCellData(IMAGE, string.Empty);
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return _parentNode;
			}
		}

		/// <summary>
		/// IsEditable is always false, so callers that check it first never reach this throw.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// nIndex1 is always out of range.
			throw new ArgumentOutOfRangeException("nIndex1");
		}
		#endregion
	}
}
