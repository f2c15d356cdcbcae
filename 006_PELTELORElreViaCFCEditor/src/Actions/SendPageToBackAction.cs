/*
 * Makes a page the last of the pages as an undoable step. Redo saves the full item list, moves the
 * page to the end of the page list and hands that order to PlaceInOrder. Undo restores the saved
 * item list.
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
	/// Makes a page the last of the page list.
	/// </summary>
	class SendPageToBackAction : AbstractAction
	{
		long _nPageId;
		ICFCItem[] _oldOrder;

		public SendPageToBackAction(IHost host, long nPageId)
			: base(host)
		{
			_nPageId = nPageId;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo()
		{
			RestoreOrder(GetModifiableImplementationObject(), _oldOrder);
			return new long[] { _nPageId };
		}

		public override object Redo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			// The whole item list is saved, not only the pages, so Undo restores every item's
			// place.
			_oldOrder = implObj.Items.ToArray();
			List<ICFCItem> pages = implObj.Items.OfType<ICFCPage>().Cast<ICFCItem>().ToList();
			ICFCItem page = pages.FirstOrDefault(p => p.Id == _nPageId);
			if (page != null)
			{
				int nIndex = pages.IndexOf(page);
				pages.RemoveAt(nIndex);
				// Add puts the page after all others. Example: moving P1 in P1 P0 P2 gives P0 P2
				// P1.
				pages.Add(page);
				PlaceInOrder(implObj, pages, p => p is ICFCPage);
			}
			return new long[] { _nPageId };
		}
	}
}
