/*
 * Holds the undo and redo step for one element's EnEno flag. It is not an AbstractAction, so the
 * caller supplies the implementation object to each call.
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
	/// Switches the EN/ENO pins of one element, for EnEnoAction.
	/// </summary>
	class SingleEnEnoAction
	{
		long _nElementId;
		bool _bEnEno;
		bool _bOldEnEno;

		public SingleEnEnoAction(IHost host, ICFCElement element, bool bEnEno)
		{
			_nElementId = element.Id;
			_bEnEno = bEnEno;
			// The old value is captured when this object is built, not at Redo, so it reflects the
			// element as it was at construction.
			_bOldEnEno = element.EnEno;
		}

		public void Undo(ICFCImplementationObject implObj)
		{
			ICFCElement element = implObj.Find(_nElementId) as ICFCElement;
			if (element != null)
				element.EnEno = _bOldEnEno;
		}

		public void Redo(ICFCImplementationObject implObj)
		{
			ICFCElement element = implObj.Find(_nElementId) as ICFCElement;
			// Redo skips elements without EN/ENO, while Undo writes the old value back without
			// that check.
			if (element != null && element.HasEnEno)
				element.EnEno = _bEnEno;
		}
	}
}
