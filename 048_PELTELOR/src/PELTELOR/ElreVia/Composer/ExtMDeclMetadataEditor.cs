/*
 * Shows the MetaData section of an extension module declaration as one labelled text box per fixed
 * definition name, and writes an edited box back as source text. Reload binds the declaration data
 * and fills the boxes from the parsed section. Leaving a box replaces or adds that definition in
 * the declaration text inside one compound edit, then refreshes the data. SetErrors and
 * ClearErrors show or hide the parse messages under the boxes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Tab editor for the "MetaData" section of an extension module declaration: one text box per
	/// definition (the text after ":="), written back into the declaration when the box is left,
	/// and the declaration's errors while it does not parse.
	/// </summary>
	class ExtMDeclMetadataEditor : UserControl, IExtMDeclTabEditor
	{
		/// <summary>
		/// The definitions shown, in this order; each name also becomes its box's Tag and its key
		/// in m_boxes.
		/// </summary>
		static readonly string[] DefNames = { "Desc", "Category", "Icon_16", "Icon_32" };

		private ExtDeclData m_ed;
		private Dictionary<string, TextBox> m_boxes = new Dictionary<string, TextBox>();
		private TextBox m_tbErrors;

		public ExtMDeclMetadataEditor()
		{
			TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
			foreach (string stName in DefNames)
			{
				TextBox tb = new TextBox { Dock = DockStyle.Fill, Tag = stName };
				tb.Leave += OnLeave;
				m_boxes[stName] = tb;
				table.Controls.Add(new Label { Text = stName, AutoSize = true });
				table.Controls.Add(tb);
			}
			m_tbErrors = new TextBox { Dock = DockStyle.Bottom, Multiline = true, ReadOnly = true, Height = 60, Visible = false };
			Controls.Add(table);
			Controls.Add(m_tbErrors);
		}

		public void Reload(GetExtMDeclObj getObj, ExtDeclData ed, IMetaObjectStub mosTL)
		{
			m_ed = ed;
			ISec sec = MetaDataSec;
			foreach (string stName in DefNames)
			{
				// A missing section or definition leaves the box empty, so an empty box and a
				// missing definition look alike.
				IDef def = sec == null ? null : MDH.GetDef(sec, stName);
				m_boxes[stName].Text = def == null ? "" : DefValueText(def);
			}
		}

		/// <summary>
		/// The declaration's messages while it does not parse.
		/// </summary>
		public void SetErrors(IList<IMsg> messages)
		{
			StringBuilder sb = new StringBuilder();
			foreach (IMsg msg in messages)
				sb.AppendLine(msg.Message);
			m_tbErrors.Text = sb.ToString();
			m_tbErrors.Visible = true;
		}

		public void ClearErrors()
		{
			m_tbErrors.Text = "";
			m_tbErrors.Visible = false;
		}

		private ISec MetaDataSec
		{
			get { return m_ed == null || m_ed.MDecl == null ? null : MDH.GetSec(m_ed.MDecl, "MetaData"); }
		}

		/// <summary>
		/// "Desc := TL.X_Desc ;" gives "TL.X_Desc".
		/// </summary>
		private string DefValueText(IDef def)
		{
			ISourcePos pos = def.DefSyn.Pos;
			// The definition's line and column are turned into an index into the declaration text,
			// and its whole source span is cut out from there.
			string stDef = m_ed.Substring(m_ed.GetIndexFromLineCol((int)pos.PositionId, pos.Offset), pos.Length);
			int iAssign = stDef.IndexOf(":=");
			string stValue = iAssign < 0 ? stDef : stDef.Substring(iAssign + 2);
			return stValue.Trim().TrimEnd(';').Trim();
		}

		private void OnLeave(object sender, EventArgs e)
		{
			TextBox tb = (TextBox)sender;
			if (m_ed == null || m_ed.MDecl == null)
				return;
			string stName = (string)tb.Tag;
			ISec sec = MetaDataSec;
			IDef def = sec == null ? null : MDH.GetDef(sec, stName);
			// Leaving a box whose text matches the parsed value writes nothing; without this,
			// every focus change would rewrite the definition.
			if (def != null && DefValueText(def) == tb.Text)
				return;

			// The removal and insertion below are grouped under the definition's name, so they
			// form one edit.
			m_ed.BeginCompound(stName);
			string stNewText = string.Format("{0} := {1} ;\n", stName, tb.Text);
			if (sec == null)
			{
				// Without a MetaData section, a new section holding just this definition is
				// appended at the end of the declaration text.
				m_ed.InsertText(m_ed.DeclText.Length, string.Format("SEC MetaData\n    {0}END_SEC\n", stNewText));
			}
			else
			{
				int idx;
				if (def != null)
				{
					ISourcePos defPos = def.DefSyn.Pos;
					idx = m_ed.GetIndexFromLineCol((int)defPos.PositionId, defPos.Offset);
					// An existing definition is removed over its whole span, and the new text goes
					// in at the same index.
					m_ed.RemoveText(idx, defPos.Length);
				}
				else
				{
					ISourcePos secPos = sec.SecSyn.Pos;
					// A new definition goes just before the section's closing keyword, taking the
					// section span to end with END_SEC; for example, a span of 40 characters
					// starting at index 100 gives index 100 + 40 - 7 = 133.
					idx = m_ed.GetIndexFromLineCol((int)secPos.PositionId, secPos.Offset) + secPos.Length - "END_SEC".Length;
				}
				m_ed.InsertText(idx, stNewText);
			}
			m_ed.Refresh();
		}

		public bool CanDelete
		{
			get { return false; }
		}

		public void Delete()
		{
			throw new InvalidOperationException();
		}

		public Control Control
		{
			get { return this; }
		}

		public bool IsSelectionInside(LCSel sel)
		{
			ISec sec = MetaDataSec;
			return sec != null && SelH.IsInside(m_ed, sel, sec.SecSyn.Pos);
		}

		public void Select(LCSel sel)
		{
		}

		public LCSel GetSelection()
		{
			ISec sec = MetaDataSec;
			return sec == null ? null : SelH.SelFromEntry(sec);
		}
	}
}
