/*
 * Moves prepared values into the live parameters of their boxes as an undoable step. For each
 * given parameter, Redo finds its box through the owning list and looks for a prepared parameter
 * with the same identifier. It copies that prepared value over and removes the prepared entry.
 * Undo writes the old values back and refills each affected box's prepared list from a snapshot.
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
	/// Takes the prepared values of the boxes into their parameters: a prepared parameter replaces
	/// the value of the parameter with its identifier and leaves the prepared list.
	/// </summary>
	class IncurPreparedParametersAction : AbstractAction
	{
		IList<ICFCParameter> _parameters;
		List<Tuple<ICFCParameter2, string>> _oldValues = new List<Tuple<ICFCParameter2, string>>();
		List<Tuple<ICFCElement4, ICFCParameter[]>> _oldPrepared = new List<Tuple<ICFCElement4, ICFCParameter[]>>();

		public IncurPreparedParametersAction(IHost host, IList<ICFCParameter> parameters)
			: base(host)
		{
			_parameters = parameters;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo()
		{
			foreach (var entry in _oldValues)
				entry.Item1.Value = entry.Item2;
			foreach (var entry in _oldPrepared)
			{
				entry.Item1.PreparedParameters.Clear();
				foreach (ICFCParameter p in entry.Item2)
					entry.Item1.PreparedParameters.Add(p);
			}
			// Reports the ids of all given parameters, whether or not they changed.
			return _parameters.Select(p => p.Id).ToArray();
		}

		public override object Redo()
		{
			_oldValues.Clear();
			_oldPrepared.Clear();
			// Skipped are parameters that are not ICFCParameter2, those without an owning
			// ICFCElement4, and those without a matching prepared entry.
			foreach (ICFCParameter2 parameter in _parameters.OfType<ICFCParameter2>())
			{
				ICFCElement4 box = parameter.OwningList != null ? parameter.OwningList.Owner as ICFCElement4 : null;
				if (box == null)
					continue;
				// When several prepared entries share an identifier, only the first is used.
				ICFCParameter prepared = box.PreparedParameters.FirstOrDefault(p => p.Identifier == parameter.Identifier);
				if (prepared == null)
					continue;
				// The prepared list is saved once per box, before its first removal. Undo
				// therefore restores the full list even when several parameters of the same box
				// were taken over.
				if (!_oldPrepared.Any(e => e.Item1 == box))
					_oldPrepared.Add(Tuple.Create(box, box.PreparedParameters.ToArray()));
				_oldValues.Add(Tuple.Create(parameter, parameter.Value));
				parameter.Value = prepared.Value;
				box.PreparedParameters.Remove(prepared);
			}
			return _parameters.Select(p => p.Id).ToArray();
		}
	}
}
