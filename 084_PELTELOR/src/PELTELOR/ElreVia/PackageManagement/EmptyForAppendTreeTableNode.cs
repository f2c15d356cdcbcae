/*
 * Provides the empty trailing row that closes a list of nodes, shown with the placeholder icon and
 * an empty label. The model appends one after the last toolbar with the flag set, and each toolbar
 * node appends one after its last item with the flag clear. The model's Delete and Move skip these
 * nodes. A command, separator or toolbar inserted with one as the anchor lands just before it, so
 * the placeholder stays last.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
	#region EmptyForAppendTreeTableNode

	internal class EmptyForAppendTreeTableNode : ITreeTableNode
	{
		#region Class members

		/// <summary>
		/// This image is shared by every instance and is loaded only once, by the static
		/// constructor.
		/// </summary>
		private static Image IMAGE;
		
		#endregion //region Class members
		
		#region Instance members

		#region Declarations
		/// <summary>
		/// True for the root-level placeholder that follows the toolbars, and false for the one
		/// inside a toolbar's item list.
		/// </summary>
		private bool _toolbar;
		private ITreeTableNode _parentNode;
		#endregion //region Declarations
		
		#region Properties
		/// <summary>
		/// Gets whether this is an empty node for a toolbar.
		/// </summary>
		internal bool Toolbar { get { return _toolbar; } }
		#endregion //region Properties

		#region Constructors
		static EmptyForAppendTreeTableNode ()
		{
			IMAGE = Bitmap.FromHicon (APEnvironment.Engine.ResourceManager.GetIcon (typeof (PopupMenuTreeTableNode), "PELTELOR.ElreVia.PackageManagement.Resources.NoIcon.ico").Handle);
		}

		internal EmptyForAppendTreeTableNode (ITreeTableNode parentNode, bool toolbar)
		{ 
			_parentNode = parentNode;
			_toolbar = toolbar; 
		}

		#endregion //region Constructors
		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException ("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			// The label is always empty, whatever column is asked for.
			return new IconLabelTreeTableViewCellData (IMAGE, string.Empty);
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return _parentNode; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException ("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException ("nIndex1");
		}
		#endregion
		#endregion
	}
	#endregion //region EmptyForAppendTreeTableNode
}
