/*
 * Changes what kind of call a box makes, as an undoable action. Redo captures the current
 * KindOfCall into _oldValue right before it overwrites it, and Undo writes that captured value
 * back, so Redo must run first.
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
	/// Sets what a box calls (function, function block, operator, ...).
	/// </summary>
	class SetKindOfCallAction : AbstractAction
	{
		long _nItemId;
		KindOfCall _newValue;
		KindOfCall _oldValue;

		public SetKindOfCallAction(IHost host, long nBoxId, KindOfCall kindOfCall)
			: base(host)
		{
			_nItemId = nBoxId;
			_newValue = kindOfCall;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo()
		{
			// A Find result that is absent or not an ICFCElement leaves the model unchanged, but
			// the id is still returned.
			ICFCElement item = GetModifiableImplementationObject().Find(_nItemId) as ICFCElement;
			if (item != null)
				item.KindOfCall = _oldValue;
			return new long[] { _nItemId };
		}

		public override object Redo()
		{
			ICFCElement item = GetModifiableImplementationObject().Find(_nItemId) as ICFCElement;
			if (item != null)
			{
				_oldValue = item.KindOfCall;
				item.KindOfCall = _newValue;
			}
			return new long[] { _nItemId };
		}
	}
}
