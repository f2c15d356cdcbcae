using System;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Implements the adding of ICFCItem.
	/// </summary>
	class AddAction : AbstractAction
	{
		/// <summary>
		/// The item that is added. Must not be null.
		/// </summary>
		ICFCItem _item;
		/// <summary>
		/// Position in the owning item list; negative means append on redo and is resolved to the
		/// actual position on the first undo.
		/// </summary>
		int _nIndex;
		/// <summary>
		/// Cleared after the first redo so later redos keep the ids handed out the first time.
		/// </summary>
		bool _bAlwaysAssignNewIds;

		public AddAction (IHost host, ICFCItem item, int nIndex, bool bAlwaysAssignNewIds, bool assignPageId, ICFCConnectionPathTable routingTable) :
			base (host)
		{
			if (item == null)
				throw new ArgumentNullException ("item");
			_item = item;
			_nIndex = nIndex;
			_bAlwaysAssignNewIds = bAlwaysAssignNewIds;
			if (assignPageId)
				AssignPageId (item);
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

			//if the item was added without an index, look it up in the owning list
			if (_nIndex < 0)
				_nIndex = implObj.Items.IndexOf(_item);

            //remove connection from routing table
            if (_item is ICFCConnection && implObj is ICFCRoutingImplementationObject)
            {
                ICFCConnection conn = _item as ICFCConnection;
                Common.RemoveConnectionOutOfRoutingTable(((ICFCRoutingImplementationObject)implObj).RoutingPaths, (ICFCConnection)_item, true);
                //if this is a startpin then remove the other connections, that was associated with this startpin from routing table
                ICFCPin pin = implObj.Find(conn.SourcePinId) as ICFCPin;
                if (pin != null)
                {
                    System.Collections.Generic.IList<ICFCConnection> allConns = Common.GetAssociatedConnections(implObj, pin);
                    if (allConns != null && allConns.Count > 0)
                    {
                        foreach (ICFCConnection item in allConns)
                        {
                            Common.RemoveConnectionOutOfRoutingTable(((ICFCRoutingImplementationObject)implObj).RoutingPaths, item, true);
                        }
                    }
                }
            }

			implObj.Items.Remove(_item);
			return new long[] { _item.Id};
		}

		public override object Redo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject ();
			ICFCItem item = CreateCloneOfPrototypeItem<ICFCItem> (_item, implObj, _bAlwaysAssignNewIds);
			_bAlwaysAssignNewIds = false;
            // A negative index appends, so undo must look the item up before removing it.
            if (_nIndex < 0)
                implObj.Items.Add(item);
			else
                implObj.Items.Insert(_nIndex, item);

			// For a connection the affected ids are its two pins rather than the connection
			// itself.
			if (item is ICFCConnection)
                return new long[] { ((ICFCConnection)item).SourcePinId, ((ICFCConnection)item).DestinationPinId };

			return new long[] { item.Id };
		}
		#endregion
	}
}
