using System;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Implements the moving of an element. The undo information is elementId and offset.
	/// </summary>
	class MoveAction : AbstractAction
	{
		long[] _itemIds;
		Point _offset;
        /// <summary>
        /// Routing table captured before the move of the last redo and restored on undo.
        /// </summary>
        ICFCConnectionPathTable _table;

		public MoveAction (IHost host, long[] itemIds, Point offset) :
			base (host)
		{
			if (itemIds == null)
				throw new ArgumentNullException ("itemIds");
			_itemIds = itemIds;
			_offset = offset;
		}
		#region IAction Members

		public override string Description
		{
			get
			{
				return string.Empty;
			}
		}

		public override object Undo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			Debug.Assert(implObj != null);
			foreach (long id in _itemIds)
			{
				ICFCItem item = implObj.Find(id);
				Debug.Assert(item != null);
				// Undo subtracts the same offset redo added, so repeated undo/redo pairs return
				// items to their start.
				item.Bounds = new Rectangle(item.Bounds.X - _offset.X, item.Bounds.Y - _offset.Y, item.Bounds.Width, item.Bounds.Height);
            }
            if (_table != null)
            {
                _host.RoutingImplementationObject.RoutingPaths = _table;
            }
            return _itemIds;
        }

		public override object Redo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			Debug.Assert(implObj != null);
            // Snapshot taken before the move, so undo puts back the table as it was before moving.
            _table = _host.RoutingImplementationObject.RoutingPaths.Clone() as ICFCConnectionPathTable;

			foreach (long id in _itemIds)
			{
				ICFCItem item = implObj.Find(id);
				Debug.Assert(item != null);
				item.Bounds = new Rectangle(item.Bounds.X + _offset.X, item.Bounds.Y + _offset.Y, item.Bounds.Width, item.Bounds.Height);
			}

            return _itemIds;
        }
		#endregion
	}
}
