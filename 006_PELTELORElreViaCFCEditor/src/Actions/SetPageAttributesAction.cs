/*
 * Changes a page's size and margin width as an undoable action. Redo records the current size and
 * margin before it calls Set, and Undo passes the recorded pair to the same Set helper.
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
	/// Sets the size and the right margin of a page.
	/// </summary>
	class SetPageAttributesAction : AbstractAction
	{
		long _nPageId;
		Size _newSize;
		int _nNewMargin;
		Size _oldSize;
		int _nOldMargin;

		public SetPageAttributesAction(IHost host, long nPageId, Size newSize, int nNewMargin)
			: base(host)
		{
			_nPageId = nPageId;
			_newSize = newSize;
			_nNewMargin = nNewMargin;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Keeps the page's location and replaces only its size; a missing page makes this a no-op.
		/// </summary>
		private void Set(Size size, int nMargin)
		{
			ICFCPage page = GetModifiableImplementationObject().Find(_nPageId) as ICFCPage;
			if (page == null)
				return;
			// Rectangle is a value type, so Bounds has to be given a whole new rectangle rather
			// than having its size changed in place.
			page.Bounds = new Rectangle(page.Bounds.Location, size);
			page.MarginWidth = nMargin;
		}

		public override object Undo()
		{
			Set(_oldSize, _nOldMargin);
			return new long[] { _nPageId };
		}

		public override object Redo()
		{
			ICFCPage page = GetModifiableImplementationObject().Find(_nPageId) as ICFCPage;
			if (page != null)
			{
				_oldSize = page.Bounds.Size;
				_nOldMargin = page.MarginWidth;
			}
			Set(_newSize, _nNewMargin);
			return new long[] { _nPageId };
		}
	}
}
