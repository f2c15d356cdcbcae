/*
 * Sets one parameter's value as an undoable step. Redo records the value present at that moment
 * before writing the new one, and Undo writes the recorded value back. Both return the parameter's
 * id, taken once in the constructor.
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
	/// Changes the value of a parameter of an element (a prepared one while online).
	/// </summary>
	class ChangeParameterAction : AbstractAction
	{
		long _nItemId;
		ICFCParameter2 _parameter;
		string _newValue;
		string _oldValue;

		public ChangeParameterAction(IHost host, ICFCParameter parameter, string stValue, bool bPrepared)
			: base(host)
		{
			_nItemId = parameter.Id;
			// The cast yields null when the parameter is not an ICFCParameter2. Undo and Redo then
			// change nothing but still return the id.
			_parameter = parameter as ICFCParameter2;
			_newValue = stValue;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo()
		{
			ICFCParameter2 item = _parameter;
			if (item != null)
				item.Value = _oldValue;
			return new long[] { _nItemId };
		}

		public override object Redo()
		{
			ICFCParameter2 item = _parameter;
			if (item != null)
			{
				// The old value is read again on every Redo, so a Redo after an Undo stores the
				// value present at that moment.
				_oldValue = item.Value;
				item.Value = _newValue;
			}
			return new long[] { _nItemId };
		}
	}
}
