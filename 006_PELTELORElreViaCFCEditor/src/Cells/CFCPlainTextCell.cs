using System;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// A text cell of plain text (a comment, a page's name or description): it may take several
	/// lines, and shows a prompt while it is empty.
	/// </summary>
	class CFCPlainTextCell : CFCTextCell
	{
		private readonly bool _bMultiline;
		private readonly StringFormat _format;
		private readonly string _stPrompt;

		public CFCPlainTextCell(GfxEdAdapter adapter, long nItemId, bool bMultiline, bool bWordWrap, StringAlignment alignment, string stPrompt)
			: base(adapter, nItemId)
		{
			_bMultiline = bMultiline;
			_stPrompt = stPrompt;
			_format = new StringFormat();
			_format.Alignment = alignment;
			if (!bWordWrap)
				_format.FormatFlags |= StringFormatFlags.NoWrap;
		}

		protected override bool IsMultiline
		{
			get { return _bMultiline; }
		}

		protected override StringFormat Format
		{
			get { return _format; }
		}

		protected override string DisplayText
		{
			get { return string.IsNullOrEmpty(Text) && _stPrompt != null ? _stPrompt : Text; }
		}
	}
}
