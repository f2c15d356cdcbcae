using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// The cell of a text of the chart. It is edited in place: an edit shows a text box over the
	/// cell; ending it asks BeforeEdit at the start and AfterEdit at the end (both may cancel), then
	/// raises TextChanged with the new text and EditDone.
	/// </summary>
	abstract class CFCTextCell : CFCCell, ICFCTextCell
	{
		private TextBox _editBox;

		protected CFCTextCell(GfxEdAdapter adapter, long nItemId)
			: base(adapter, nItemId)
		{
			UserCanSelect = true;
		}

		public event CancelEventHandler BeforeEdit;

		public event AfterEditCancelEventHandler AfterEdit;

		public event EventHandler<GfxCellTextChangedEventArgs> TextChanged;

		public event EditDoneEventHandler EditDone;

		public int SelectionStart { get; set; }

		public int SelectionLength { get; set; }

		public bool IsEditing
		{
			get { return _editBox != null; }
		}

		/// <summary>
		/// The text of the item, else the cell's own.
		/// </summary>
		public override string Text
		{
			get
			{
				ICFCText text = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCText;
				return text != null ? text.Text : base.Text;
			}
			set { base.Text = value; }
		}

		public void BeginEdit()
		{
			BeginEdit(0, Text != null ? Text.Length : 0);
		}

		/// <summary>
		/// Starts an edit that replaces the text by the typed character.
		/// </summary>
		public void BeginEdit(char keyChar)
		{
			if (StartEdit())
			{
				_editBox.Text = keyChar.ToString();
				_editBox.SelectionStart = 1;
			}
		}

		public void BeginEdit(short index, int length)
		{
			if (StartEdit())
			{
				_editBox.Text = Text ?? string.Empty;
				_editBox.SelectionStart = Math.Min(index, _editBox.Text.Length);
				_editBox.SelectionLength = Math.Max(0, Math.Min(length, _editBox.Text.Length - _editBox.SelectionStart));
			}
		}

		private bool StartEdit()
		{
			if (_editBox != null)
				return true;
			CancelEventArgs e = new CancelEventArgs();
			if (BeforeEdit != null)
				BeforeEdit(this, e);
			if (e.Cancel || Control == null)
				return false;
			_editBox = new TextBox();
			_editBox.Multiline = IsMultiline;
			_editBox.Bounds = ((GfxEdControl)Control).RectangleToControl(AbsoluteBounds);
			_editBox.KeyDown += OnEditBoxKeyDown;
			_editBox.Leave += (s, a) => EndEdit(true, false);
			Control.Controls.Add(_editBox);
			_editBox.Focus();
			return true;
		}

		/// <summary>
		/// True where the edit takes several lines (Enter does not end it).
		/// </summary>
		protected virtual bool IsMultiline
		{
			get { return false; }
		}

		private void OnEditBoxKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				EndEdit(false, false);
			else if (e.KeyCode == Keys.Enter && (!IsMultiline || e.Control))
				EndEdit(true, false);
		}

		/// <summary>
		/// Ends the edit; with bAccept the edited text is taken (see DoEdit).
		/// </summary>
		public void EndEdit(bool bAccept, bool bKeepFocus)
		{
			TextBox box = _editBox;
			if (box == null)
				return;
			_editBox = null;
			string stNewText = box.Text;
			SelectionStart = box.SelectionStart;
			SelectionLength = box.SelectionLength;
			if (box.Parent != null)
				box.Parent.Controls.Remove(box);
			box.Dispose();
			if (bAccept)
				DoEdit(stNewText);
			else if (EditDone != null)
				EditDone(this, EventArgs.Empty);
			if (bKeepFocus && Control != null)
				Control.Focus();
		}

		/// <summary>
		/// Takes a text as edited: unless AfterEdit cancels, a changed text raises TextChanged; each
		/// edit ends with EditDone.
		/// </summary>
		public void DoEdit(string stText)
		{
			AfterEditCancelEventArgs e = new AfterEditCancelEventArgs();
			if (AfterEdit != null)
				AfterEdit(this, e);
			string stOldText = Text;
			if (!e.Cancel && stText != stOldText && TextChanged != null)
				TextChanged(this, new GfxCellTextChangedEventArgs(stOldText, stText));
			if (EditDone != null)
				EditDone(this, EventArgs.Empty);
		}

		/// <summary>
		/// Underlines the text: red for errors, blue for warnings, wavy for precompile messages.
		/// </summary>
		public void DrawMessageIndication(Graphics g, IEnumerable<MessageIndication> messages)
		{
			Pen pen = null;
			bool bPrecompile = false;
			foreach (MessageIndication message in messages)
			{
				bool bError = message.Severity == Severity.Error || message.Severity == Severity.FatalError;
				if (bError || (pen == null && message.Severity == Severity.Warning))
				{
					pen = bError ? Pens.Red : Pens.Blue;
					bPrecompile = message.Precompile;
				}
			}
			if (pen == null)
				return;
			Rectangle rect = AbsoluteBounds;
			if (bPrecompile)
				Common.DrawWavyMessageIndication(g, pen, rect);
			else
				Common.DrawLineMessageIndication(g, pen, rect);
		}

		protected override void OnPaintCellLayer(PaintEventArgs e)
		{
			base.OnPaintCellLayer(e);
			if (IsEditing)
				return;
			Font font = (Attributes[StandardCellAttributes.FONT] as Font) ?? Attrs.Font;
			object foreColor = Attributes[StandardCellAttributes.FORE_COLOR];
			using (Brush brush = new SolidBrush(foreColor is Color ? (Color)foreColor : Color.Black))
				e.Graphics.DrawString(DisplayText, font, brush, AbsoluteBounds, Format);
			if (Selected)
				e.Graphics.DrawRectangle(Pens.Blue, AbsoluteBounds);
		}

		/// <summary>
		/// The size of the text as shown in the cell's font.
		/// </summary>
		public override Size GetPreferredSize(Graphics measurementGraphics)
		{
			SizeF size = measurementGraphics.MeasureString(DisplayText ?? string.Empty, Font);
			return new Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
		}

		/// <summary>
		/// The text as shown.
		/// </summary>
		protected virtual string DisplayText
		{
			get { return Text; }
		}

		protected virtual StringFormat Format
		{
			get { return StringFormat.GenericDefault; }
		}

		/// <summary>
		/// A text moves on through its element.
		/// </summary>
		public override GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative)
		{
			CFCBasicElementCell element = Parent as CFCBasicElementCell;
			return element != null ? element.GetNeighborCellOfTextCell(this, direction) : null;
		}

		protected override CFCTextCell GetInputAssistantTargetCell()
		{
			return this;
		}
	}
}
