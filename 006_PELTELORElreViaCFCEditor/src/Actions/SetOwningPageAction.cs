/*
 * Reassigns an element's owning page as an undoable action. Both methods look the page up again by
 * _nPageId; Redo saves the previous page in _oldValue before it assigns the new one, and Undo puts
 * that saved page back.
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
	/// Moves an element to a page.
	/// </summary>
	class SetOwningPageAction : AbstractAction
	{
		long _nItemId;
		long _nPageId;
		ICFCPage _newValue;
		/// <summary>
		/// The page the element had before Redo, which may itself be null.
		/// </summary>
		ICFCPage _oldValue;

		public SetOwningPageAction(IHost host, long nElementId, long nPageId)
			: base(host)
		{
			_nItemId = nElementId;
			_nPageId = nPageId;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo()
		{
			ICFCElement2 item = GetModifiableImplementationObject().Find(_nItemId) as ICFCElement2;
			_newValue = GetModifiableImplementationObject().Find(_nPageId) as ICFCPage;
			if (item != null)
				item.OwningPage = _oldValue;
			return new long[] { _nItemId };
		}

		public override object Redo()
		{
			ICFCElement2 item = GetModifiableImplementationObject().Find(_nItemId) as ICFCElement2;
			// If the id does not name a page, the lookup gives null, and that null is then
			// assigned as the owning page.
			_newValue = GetModifiableImplementationObject().Find(_nPageId) as ICFCPage;
			if (item != null)
			{
				_oldValue = item.OwningPage;
				item.OwningPage = _newValue;
			}
			return new long[] { _nItemId };
		}
	}
}
