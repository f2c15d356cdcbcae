/*
 * Empties a box's parameter list, its prepared parameter list, or both, as an undoable step. Redo
 * finds the box by id, copies both lists into arrays and then clears the chosen ones. Undo refills
 * the chosen lists from those arrays. A box that cannot be found, or is not an ICFCElement4, is
 * skipped, yet its id is still returned.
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
	/// Empties the parameters and/or the prepared parameters of a box.
	/// </summary>
	class ClearParametersAction : AbstractAction
	{
		long _nBoxId;
		bool _bParameters;
		bool _bPreparedParameters;
		ICFCParameter[] _oldParameters;
		ICFCParameter[] _oldPreparedParameters;

		public ClearParametersAction(IHost host, long nBoxId, bool bParameters, bool bPreparedParameters)
			: base(host)
		{
			_nBoxId = nBoxId;
			_bParameters = bParameters;
			_bPreparedParameters = bPreparedParameters;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo()
		{
			ICFCElement4 box = GetModifiableImplementationObject().Find(_nBoxId) as ICFCElement4;
			if (box != null)
			{
				if (_bParameters)
					Refill(box.Parameters, _oldParameters);
				if (_bPreparedParameters)
					Refill(box.PreparedParameters, _oldPreparedParameters);
			}
			return new long[] { _nBoxId };
		}

		public override object Redo()
		{
			ICFCElement4 box = GetModifiableImplementationObject().Find(_nBoxId) as ICFCElement4;
			if (box != null)
			{
				// Both lists are saved even when only one is cleared, so the arrays always show
				// the state just before this Redo.
				_oldParameters = box.Parameters.ToArray();
				_oldPreparedParameters = box.PreparedParameters.ToArray();
				if (_bParameters)
					box.Parameters.Clear();
				if (_bPreparedParameters)
					box.PreparedParameters.Clear();
			}
			return new long[] { _nBoxId };
		}

		/// <summary>
		/// The list is cleared first, so it ends up holding exactly the saved items in their saved
		/// order, whatever it held before.
		/// </summary>
		private static void Refill(IList<ICFCParameter> list, ICFCParameter[] items)
		{
			list.Clear();
			foreach (ICFCParameter item in items)
				list.Add(item);
		}
	}
}
