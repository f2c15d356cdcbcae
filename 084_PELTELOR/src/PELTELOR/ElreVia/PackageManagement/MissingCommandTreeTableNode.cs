/*
 * Shows a toolbar item whose command can't be displayed, using the placeholder icon and the raw
 * command GUID as its label. CreateTreeTableNode picks this node when the command lookup returns
 * null or Common.SafeHidden reports the command as hidden. The node is a read-only leaf, so the
 * item stays visible and can still be moved or deleted.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.PackageManagement
{
	#region MissingCommandTreeTableNode

	/// <summary>
	/// Represents a not available command in a toolbar.
	/// </summary>
	internal class MissingCommandTreeTableNode : ITreeTableNode
	{
		#region Class members

		/// <summary>
		/// One image is shared by all instances and is loaded the first time the type is used.
		/// </summary>
		private static Image IMAGE;
		
		#endregion //region Class members
		
		#region Instance members

		#region Declarations
		private ITreeTableNode _parentNode;
		/// <summary>
		/// This GUID is kept only for the label, because no command object is available to supply a
		/// name.
		/// </summary>
		private Guid _commandGuid;
		#endregion //region Declarations

		#region Constructors
		static MissingCommandTreeTableNode ()
		{
			IMAGE = Bitmap.FromHicon (APEnvironment.Engine.ResourceManager.GetIcon (typeof (PopupMenuTreeTableNode), "PELTELOR.ElreVia.PackageManagement.Resources.NoIcon.ico").Handle);
		}

		internal MissingCommandTreeTableNode (ITreeTableNode parentNode, Guid commandGuid)
		{ 
			_parentNode = parentNode;
			_commandGuid = commandGuid;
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
			// The "B" format puts the GUID in braces with hyphens, in the form
			// {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}.
			return new IconLabelTreeTableViewCellData (IMAGE, _commandGuid.ToString ("B"));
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
	#endregion //region MissingCommandTreeTableNode
}
