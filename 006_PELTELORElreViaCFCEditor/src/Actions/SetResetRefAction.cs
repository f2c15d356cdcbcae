/*
 * Changes how an output pin assigns its value, as an undoable action. Redo stores the pin's
 * current SetResetRef in _oldValue just before it writes the new one, and Undo restores the stored
 * value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Sets how an output pin assigns (set, reset, reference).
	/// </summary>
	class SetResetRefAction : AbstractAction
	{
		long _nItemId;
		SetResetRef _newValue;
		SetResetRef _oldValue;

		public SetResetRefAction(IHost host, long nItemId, SetResetRef setResetRef)
			: base(host)
		{
			_nItemId = nItemId;
			_newValue = setResetRef;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo()
		{
			// Only items that implement ICFCPin2 are touched; anything else, or a missing id, is
			// ignored, and the id is still returned.
			ICFCPin2 item = GetModifiableImplementationObject().Find(_nItemId) as ICFCPin2;
			if (item != null)
				item.SetResetRef = _oldValue;
			return new long[] { _nItemId };
		}

		public override object Redo()
		{
			ICFCPin2 item = GetModifiableImplementationObject().Find(_nItemId) as ICFCPin2;
			if (item != null)
			{
				_oldValue = item.SetResetRef;
				item.SetResetRef = _newValue;
			}
			return new long[] { _nItemId };
		}
	}
}
