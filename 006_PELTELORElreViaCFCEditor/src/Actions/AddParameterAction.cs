/*
 * Records adding a parameter to a box as an undoable action. Redo adds the parameter to the box's
 * parameter list, or to its prepared list, and Undo removes it again. Both look the box up by id
 * in the modifiable implementation every time, so they never hold a stale box. Both return the box
 * id wrapped in an array.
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
	/// Adds a parameter (or a prepared one) to a box.
	/// </summary>
	class AddParameterAction : AbstractAction
	{
		long _nBoxId;
		ICFCParameter _parameter;
		/// <summary>
		/// Chooses between the prepared list and the normal parameter list of the box.
		/// </summary>
		bool _bPrepared;

		public AddParameterAction(IHost host, long nBoxId, ICFCParameter parameter, bool bPrepared)
			: base(host)
		{
			if (parameter == null)
				throw new ArgumentNullException("parameter");
			_nBoxId = nBoxId;
			_parameter = parameter;
			_bPrepared = bPrepared;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		private IList<ICFCParameter> List
		{
			get
			{
				ICFCElement box = GetModifiableImplementationObject().Find(_nBoxId) as ICFCElement;
				if (box == null)
					return null;
				// The prepared list exists only on ICFCElement4 boxes; for others it is null, and
				// Undo and Redo then change nothing.
				return _bPrepared ? (box as ICFCElement4)?.PreparedParameters : box.Parameters;
			}
		}

		public override object Undo()
		{
			IList<ICFCParameter> list = List;
			if (list != null)
				list.Remove(_parameter);
			// The id is returned even when the box or its list was not found.
			return new long[] { _nBoxId };
		}

		public override object Redo()
		{
			IList<ICFCParameter> list = List;
			if (list != null)
				list.Add(_parameter);
			return new long[] { _nBoxId };
		}
	}
}
