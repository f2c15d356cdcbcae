/*
 * Edits the Page and Embedded entries of the "Visu" section of an extension module declaration
 * through two text boxes. Reload stores the object getter and the declaration data, fills each box
 * with its entry's values as a comma-separated list, and shows the declaration's messages that
 * fall inside the Visu section as error icons. When a box loses focus, SetVisuDef rewrites or
 * appends that entry in the declaration text and refreshes it. Reload has to run before a box can
 * lose focus, since the Leave handlers read m_ed.
 */
namespace PELTELOR.ElreVia.Composer.ExtensionModule
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.UndoManagement;
	using PELTELOR.ElreVia.Utilities;

	[AssociatedOnlineHelpTopicAttribute("core.ApplicationComposer.Editor.chm::/ac_hmi_extension_module.htm")]
	class ExtMDeclVisuEditor : UserControl, IExtMDeclTabEditor
	{
		private GetExtMDeclObj m_getObj;
		private ExtDeclData    m_ed;

		private System.ComponentModel.IContainer components;
		private Label label1;
		private Label label2;
		private TextBox m_tbPages;
		private TextBox m_tbEmbedded;
		private ToolTip m_tt;
		private ErrorProvider m_errorProvider;
		
		public ExtMDeclVisuEditor()
		{
			InitializeComponent();
			m_getObj = null;
			m_ed     = null;
		}
		
		
		public void Reload(
			GetExtMDeclObj getObj,
			ExtDeclData    ed,
			IMetaObjectStub mosTL)
		{
			m_getObj = getObj;
			m_ed     = ed;
			IExtensionModuleDeclObject eio = m_getObj(false);
			
			
			List<string> strPagesList = MDH.GetDefOptVal<List<string>>(GetPageDef(),     new List<string>());
			List<string> strEmbeddedList = MDH.GetDefOptVal<List<string>>(GetEmbeddedDef(), new List<string>());
			
			m_tbPages.Text =   CommaSepList(strPagesList);
			m_tbEmbedded.Text = CommaSepList(strEmbeddedList);

			// Clears the icons left by an earlier Reload before the current messages are placed.
			m_errorProvider.SetError(m_tbPages,     "");
			m_errorProvider.SetError(m_tbEmbedded,  "");
			foreach(IMsg m in m_ed.Messages)
			{
				ISourcePos sp = m.Position;
				// Only messages positioned in the same project and object as the edited
				// declaration object are shown here.
				if (    sp.ProjectHandle == eio.MetaObject.ProjectHandle
						&& sp.ObjectGuid == eio.MetaObject.ObjectGuid)
				{
					LCSel errorSel = new LCSel(m_ed.DeclText, sp.PositionId, sp.Offset, (int)sp.Length);
					if (IsSelectionInside(errorSel))
					{
						IDef pagesDef = GetPageDef();
						IDef embeddedDef = GetEmbeddedDef();
						// A message inside the Embedded entry goes to the Embedded box; any other
						// message inside the Visu section, even one outside both entries, goes to
						// the Pages box.
						if (embeddedDef != null
							&&  SelH.IsInside(m_ed, errorSel, embeddedDef.EntrySyn.Pos))
						{
							m_errorProvider.SetError(m_tbEmbedded, m.Message);
						}
						else
						{
							m_errorProvider.SetError(m_tbPages, m.Message);
						}
					}
				}
			}
		}
		
		
		private IDef GetPageDef()
		{
			return GetVisuDef("Page");
		}
		private IDef GetEmbeddedDef()
		{
			return GetVisuDef("Embedded");
		}
		private IDef GetVisuDef(string stDefName)
		{
			ISec visuSec = MDH.GetSec(m_ed.MDecl, "Visu");
			if (visuSec == null)
			{
				return null;
			}
			return MDH.GetDef(visuSec, stDefName);
		}
		
		/// <summary>
		/// Empty input gives an empty string; otherwise the items are folded pairwise with the ", "
		/// separator helper.
		/// </summary>
		static private string CommaSepList(IEnumerable<string> strs)
		{
			if (Fun.IsEmpty(strs))
			{
				return "";
			}
			return Fun.Foldl1(strs, GenH.Intersperse(", "));

		}
		// IExtMDeclTabEditor
		public bool CanDelete
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// Always throws, because CanDelete is false; callers must check CanDelete first.
		/// </summary>
		public void Delete()
		{
			throw new System.InvalidOperationException();
		}
		
		
		public Control Control
		{
			get
			{
				return this;
			}
		}
		/// <summary>
		/// Returns false when no declaration is loaded; otherwise true only if sel lies within the
		/// Visu section's syntax range.
		/// </summary>
		public bool IsSelectionInside(LCSel sel)
		{
			// alle Selektionen sind auf die Sektionen beschränkt
			if (m_ed == null || m_ed.MDecl == null)
			{
				return false;
			}
			ISec visuSec = MDH.FindSec(m_ed.MDecl, "Visu", "");
			return visuSec != null && SelH.IsInside(m_ed, sel, visuSec.SecSyn.Pos);
		}
		public void Select(LCSel sel)
		{
		}
		/// <summary>
		/// Returns the whole Visu section as the selection, or null when the declaration has none.
		/// </summary>
		public LCSel GetSelection()
		{
			ISec visuSec = MDH.FindSec(m_ed.MDecl, "Visu", "");
			if (visuSec == null)
			{
				return null;
			}
			return SelH.SelFromEntry(visuSec);
		}
		// private/internal
		
		private void m_tbPages_Leave(object sender, System.EventArgs e)
		{
			// No text is written while the declaration has no parsed structure to locate the
			// section in.
			if ((m_ed.MDecl!=null))
			{
				SetVisuDef("Page", m_tbPages.Text);
			}
		}

		private void m_tbEmbedded_Leave(object sender, System.EventArgs e)
		{
			if ((m_ed.MDecl!=null))
			{
				SetVisuDef("Embedded", m_tbEmbedded.Text);
			}
		}
		
		
		// SEC Visu für die Module einfügen
		private void SetVisuDef(string stDefName, string stValue)
		{
			m_ed.BeginCompound(Strings.ExtMDecl_VisuEd_Action_SetVisuNames);

			// neuen Text generieren
			string stNewText = string.Format("{0} := [ {1} ] ;\n",
				stDefName, stValue);

			// Visu-Sektion auffindbar?
			ISec visuSec = MDH.GetSec(m_ed.MDecl, "Visu");

			// Without a Visu section, a complete new section holding only this entry is appended
			// at the end of the text.
			if (visuSec == null)
			{
				// einfach anhängen an den Editortext
				m_ed.InsertText(m_ed.DeclText.Length,
					string.Format(
					"SEC Visu\n    {0}END_SEC\n",
					stNewText));
			}
			else
			{
				IDef stDef = MDH.GetDef(visuSec, stDefName);
				int iPageFileIndex = -1;
				// An existing entry is removed and the new text is inserted at the flat index
				// where it started, so it takes the old entry's place.
				if (stDef != null)
				{
					// zu ersetzender Bereich
					ISourcePos defPos = stDef.DefSyn.Pos;
					iPageFileIndex = m_ed.GetIndexFromLineCol(
						(int)defPos.PositionId, defPos.Offset);
					m_ed.RemoveText(
						iPageFileIndex,
						stDef.DefSyn.Pos.Length);
				}
				else
				{
					// ans Ende der Visu-Sektion angehängt
					ISourcePos secPos = visuSec.SecSyn.Pos;
					iPageFileIndex = m_ed.GetIndexFromLineCol(
						(int)secPos.PositionId, secPos.Offset);
					// The entry is inserted just before the closing "END_SEC": a section starting
					// at index 100 with length 40 gives 100 + 40 - 7 = 133.
					iPageFileIndex += secPos.Length - "END_SEC".Length;
				}
				// in den Editor-Text einfügen
				m_ed.InsertText(iPageFileIndex, stNewText);
			}
			m_ed.Refresh();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtMDeclVisuEditor));
			label1 = new Label();
			label2 = new Label();
			m_tbPages = new TextBox();
			m_tbEmbedded = new TextBox();
			m_tt = new ToolTip(components);
			m_errorProvider = new ErrorProvider(components);
			((System.ComponentModel.ISupportInitialize)m_errorProvider).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			// 
			// m_tbPages
			// 
			resources.ApplyResources(m_tbPages, "m_tbPages");
			m_errorProvider.SetIconAlignment(m_tbPages, (ErrorIconAlignment)resources.GetObject("m_tbPages.IconAlignment"));
			m_tbPages.Name = "m_tbPages";
			m_tt.SetToolTip(m_tbPages, resources.GetString("m_tbPages.ToolTip"));
			m_tbPages.Leave += new System.EventHandler(m_tbPages_Leave);
			// 
			// m_tbEmbedded
			// 
			resources.ApplyResources(m_tbEmbedded, "m_tbEmbedded");
			m_errorProvider.SetIconAlignment(m_tbEmbedded, (ErrorIconAlignment)resources.GetObject("m_tbEmbedded.IconAlignment"));
			m_tbEmbedded.Name = "m_tbEmbedded";
			m_tt.SetToolTip(m_tbEmbedded, resources.GetString("m_tbEmbedded.ToolTip"));
			m_tbEmbedded.Leave += new System.EventHandler(m_tbEmbedded_Leave);
			// 
			// m_errorProvider
			// 
			m_errorProvider.ContainerControl = this;
			// 
			// ExtMDeclVisuEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(m_tbEmbedded);
			this.Controls.Add(m_tbPages);
			this.Controls.Add(label2);
			this.Controls.Add(label1);
			this.MinimumSize = new System.Drawing.Size(360, 60);
			this.Name = "ExtMDeclVisuEditor";
			((System.ComponentModel.ISupportInitialize)m_errorProvider).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
