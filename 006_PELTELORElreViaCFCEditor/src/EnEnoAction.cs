/*
 * Switches EN/ENO on or off for several elements as one undoable step. The constructor keeps only
 * elements with HasEnEno, chooses one target value for all of them and creates one
 * SingleEnEnoAction per kept element. Undo and Redo pass the modifiable implementation object to
 * each sub action in turn.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Implements the switching of EN/ENO of elements. The undo information is elementId.
	/// </summary>
	class EnEnoAction : AbstractAction
	{
		long[] _itemIds;
		bool _bEnEno;
		SingleEnEnoAction[] _subActions;

		public EnEnoAction (IHost host, long[] itemIds) :
			base (host)
		{
			if (itemIds == null)
				throw new ArgumentNullException ("itemIds");
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			Debug.Assert (implObj != null);
			LList<long> ids = new LList<long>();
			_bEnEno = false;
			foreach (long id in itemIds)
			{
				ICFCElement elem = implObj.Find(id) as ICFCElement;
				if (elem != null && elem.HasEnEno)
				{
					ids.Add (id);
					// If any kept element has EN/ENO off, all of them are switched on; only when
					// all are already on are they switched off.
					if (elem.EnEno == false)
						_bEnEno = true;
				}
			}
			_itemIds = ids.ToArray();

            // Sub actions are built before anything changes, from the elements as they are now,
            // and each gets the same target value.
            _subActions = new SingleEnEnoAction[_itemIds.Length];
            for (int i = 0; i < _itemIds.Length; i++)
            {
                long id = _itemIds[i];
                ICFCElement elem = implObj.Find(id) as ICFCElement;
                Debug.Assert(elem != null);
                _subActions[i] = new SingleEnEnoAction(host, elem, _bEnEno);
            }
        }

		#region IAction Members

		public override string Description
		{
			get
			{
				return string.Empty;
			}
		}

		public override object Undo ()
		{
			ICFCImplementationObject impl = GetModifiableImplementationObject ();
			Debug.Assert (impl != null);
			foreach (SingleEnEnoAction subAction in _subActions)
				subAction.Undo (impl);
			return _itemIds;
		}

		public override object Redo ()
		{
			ICFCImplementationObject impl = GetModifiableImplementationObject();
			Debug.Assert (impl != null);
			foreach (SingleEnEnoAction subAction in _subActions)
				subAction.Redo (impl);
			return _itemIds;
		}

		#endregion
	}
}
