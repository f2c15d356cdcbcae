/*
 * Toggles a box's ContainsExtensibleInputs flag as an undoable action. Redo reads the current flag
 * into _oldValue just before it writes the new one, and Undo writes _oldValue back.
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
	/// Sets whether a box takes further inputs.
	/// </summary>
	class SetExtensibleInputsAction : AbstractAction
	{
		long _nItemId;
		bool _newValue;
		/// <summary>
		/// Filled only by Redo; until then it holds false.
		/// </summary>
		bool _oldValue;

		public SetExtensibleInputsAction(IHost host, long nBoxId, bool bContainsExtensibleInputs)
			: base(host)
		{
			_nItemId = nBoxId;
			_newValue = bContainsExtensibleInputs;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo()
		{
			// Items that are missing or do not implement ICFCElement5 are skipped silently; the id
			// is returned either way.
			ICFCElement5 item = GetModifiableImplementationObject().Find(_nItemId) as ICFCElement5;
			if (item != null)
				item.ContainsExtensibleInputs = _oldValue;
			return new long[] { _nItemId };
		}

		public override object Redo()
		{
			ICFCElement5 item = GetModifiableImplementationObject().Find(_nItemId) as ICFCElement5;
			if (item != null)
			{
				_oldValue = item.ContainsExtensibleInputs;
				item.ContainsExtensibleInputs = _newValue;
			}
			return new long[] { _nItemId };
		}
	}
}
