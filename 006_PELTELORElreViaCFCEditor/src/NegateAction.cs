/*
 * Sets the Negated flag of several pins to one common value as an undoable step. The constructor
 * keeps only ids that resolve to pins and chooses the value. Redo writes that value to every kept
 * pin, and Undo writes its inverse.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Implements the negation of a element. The undo information is elementId.
    /// </summary>
    class NegateAction : AbstractAction
    {
        long[] _itemIds;
        bool _bNegate;

        public NegateAction (IHost host, long[] itemIds) :
			base (host)
		{
			if (itemIds == null)
				throw new ArgumentNullException ("itemIds");
		    ICFCImplementationObject implObj = GetModifiableImplementationObject();
		    Debug.Assert(implObj != null);
		    LList<long> ids = new LList<long>();
		    _bNegate = false;
		    foreach (long id in itemIds)
		    {
                ICFCItem item = implObj.Find(id);
                // Ids that are not pins, or are not found, are dropped.
                if (item is ICFCPin)
                {
                    ids.Add(id);
                    // Any pin not yet negated makes the target true; only an all-negated selection
                    // is un-negated.
                    if (((ICFCPin)item).Negated == false)
                        _bNegate = true;
                }
		    }
		    _itemIds = ids.ToArray();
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
                ICFCPin pin = implObj.Find(id) as ICFCPin;
                Debug.Assert(pin != null);
                // No earlier value is kept per pin: with pin A negated and pin B not, Redo negates
                // both and Undo clears both.
                pin.Negated = !_bNegate;
            }
            return _itemIds;
        }

        public override object Redo()
        {
            ICFCImplementationObject implObj = GetModifiableImplementationObject();
            Debug.Assert(implObj != null);
            foreach (long id in _itemIds)
            {
                ICFCPin pin = implObj.Find (id) as ICFCPin;
                Debug.Assert(pin != null);
				pin.Negated = _bNegate;
            }
            return _itemIds;
        }
		#endregion
    }
}
