using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PlcLogic;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>Control to visualize and edit the module declaration text</summary>
	[AssociatedOnlineHelpTopicAttribute("ApplicationComposer.chm::/ac_module_declaration.htm")]
	public class MDeclEditorControl : UserControl
	{
		/// <summary>
		/// Called with true for a modifiable object and with false for a read-only one; a null
		/// result means that access is not available.
		/// </summary>
		private Fun1<bool, IModuleDeclObject> m_getObj;
		private System.ComponentModel.IContainer components;
		private SynEdControl m_syned;
		
		
		/// <summary>ctor</summary>
		public MDeclEditorControl()
		{
			m_getObj = null;
			InitializeComponent();
			// Options are applied before the token marker is set and re-applied whenever the
			// editor option changes.
			UpdateProperties(m_syned);
			RegisterChangeEvents();

			// This static event is unsubscribed in Dispose; otherwise the disposed control would
			// stay reachable and keep getting option updates.
			SystemInstances.OptionStorage.OptionChanged += OnOptionChanged;

			m_syned.Buffer.TokenMarker = new TokenMarker();
		}
		
		/// <summary>dispose</summary>
		/// <param name="disposing">internal dispose</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				SystemInstances.OptionStorage.OptionChanged -= OnOptionChanged;

				UnregisterChangeEvents();
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>retrieve the viewed object</summary>
		/// <since>3.3.0.0</since>
		public IModuleDeclObject DeclObject
		{
			// Null before the first Reload, since no accessor is set yet.
			get { return m_getObj != null ? m_getObj(false) : null; }
		}
		
		/// <summary>Refresh from corresponding object</summary>
		/// <param name="getObj">retrieval functor</param>
		/// <since>3.3.0.0</since>
		public void Reload(Fun1<bool, IModuleDeclObject> getObj)
		{
			m_getObj = getObj;
			IModuleDeclObject decl = m_getObj(false);
			
			if (decl != null)
			{
				try
				{
					// Handlers are detached so setting the text is not mirrored back into the
					// object as an edit.
					UnregisterChangeEvents();
                    // The text is replaced, and undo history cleared, only when it differs, so a
                    // reload with unchanged text keeps the user's undo steps.
                    if (this.m_syned.Text != decl.DeclText.Text)
                    {
                        this.m_syned.Text = decl.DeclText.Text;
                        this.m_syned.Buffer.ClearUndoHistory();
                    }
				}
				finally
				{
					RegisterChangeEvents();
				}
			}
		}

		/// <summary>Get the declaration text</summary>
		/// <returns>the declaration text</returns>
		public string GetText()
		{
			return m_syned.Text;
		}


		/// <summary>Selects a subrange of the body text</summary>
		/// <param name="iLine">the line index of the selection start</param>
		/// <param name="sCol">the column of the selection start</param>
		/// <param name="nLength">the length of the selection</param>
		/// <since>3.3.0.0</since>
		public void Select(int iLine, short sCol, int nLength)
		{
			// Out-of-range lines and negative columns are ignored; the range below is clamped to
			// the buffer.
			if (sCol < 0 || iLine < 0 || iLine >= m_syned.Buffer.LineCount)
				return;
			
			int offset = m_syned.Buffer.GetLineStartOffset(iLine) + sCol;
			// nLength may be negative for a selection made backwards; Min and Max put the ends in
			// order and the caret stays at offset.
			int from = offset + nLength;
			
			// Example: offset 10, length -4 selects 6 to 10 with the caret at 10.
			RangeSelection sel = new RangeSelection(Math.Max(Math.Min(offset, from), 0), Math.Min(Math.Max(offset, from), m_syned.Buffer.Length));
			
			m_syned.SetCaretPosition(offset, true);
			m_syned.SetSelection(sel);
		}
		
		/// <summary>Get the current selection</summary>
		/// <param name="iLine">the line index of the selection start</param>
		/// <param name="sCol">the column of the selection start</param>
		/// <param name="nLength">the length of the selection</param>
		/// <since>3.3.0.0</since>
		public void GetSelection(out int iLine, out short sCol, out int nLength)
		{
			int startLine;
			int endLine;
			int pos;
			
			Selection[] sels = m_syned.Selection;
			if (sels.Length == 0)
			{
				startLine = m_syned.CaretLine;
				endLine = m_syned.CaretLine;
				pos = m_syned.CaretPosition;
				nLength = 0;
			}
			else
			{
				startLine = sels[0].StartLine;
				endLine = sels[0].EndLine;
				pos = sels[0].Start;
				nLength = sels[0].End - sels[0].Start;
			}
			
			iLine = startLine;
			// When the caret is not at the start, the selection ran backwards: start becomes the
			// end and the length negative, matching what Select accepts.
			if (pos != m_syned.CaretPosition)
			{
				iLine = endLine;
				pos += nLength;
				nLength = -nLength;
			}
			
			// The column is cast to short, so a line offset above 32767 wraps.
			sCol = (short)(pos - m_syned.Buffer.GetLineStartOffset(iLine));
		}

		/// <summary>returns <c>true</c> if an undo step is available</summary>
		/// <since>3.3.0.0</since>
		public bool CanUndo { get { return !m_syned.Buffer.InsideCompoundAction && m_syned.CanUndo; } }

		/// <summary>returns <c>true</c> if an undone step is available for redo</summary>
		/// <since>3.3.0.0</since>
		public bool CanRedo { get { return !m_syned.Buffer.InsideCompoundAction && m_syned.CanRedo; } }



		/// <summary>undo the previous change</summary>
		/// <since>3.5.2.0</since>
		public void Undo()
		{
			m_syned.Undo();
		}

		/// <summary>redo a previous undodone change</summary>
		/// <since>3.5.2.0</since>
		public void Redo()
		{
			m_syned.Redo();
		}

		/// <summary>Replace body text undoable</summary>
		/// <param name="iLine">the line index of the selection start</param>
		/// <param name="sCol">the column of the selection start</param>
		/// <param name="nLength">the length of the selection</param>
		/// <param name="stReplacement">the replacement text</param>
		/// <since>3.3.0.0</since>
		public void UndoableReplace(int iLine, short sCol, int nLength, string stReplacement)
		{
			int offset = m_syned.Buffer.GetLineStartOffset(iLine) + sCol;
			
			// Offsets are relative to the line start, like Select; a negative nLength gives a
			// reversed range here.
			m_syned.SetSelectedText(new RangeSelection(offset, offset + nLength), stReplacement);
		}

		/// <summary>Gets the sycontrol</summary>
		/// <returns>the syned control</returns>
		/// <since>3.5.2.0</since>
		public SynEdControl GetSynEdControl
		{
			get
			{ 
				return this.m_syned;
			}
		}
		
		#region Change events

		private void RegisterChangeEvents()
		{
			m_syned.ContentInserted += OnContentInserted;
			m_syned.ContentRemoved += OnContentRemoved;
			m_syned.ContentModifying += OnContentModifying;
			m_syned.TextAreaContextMenu += OnContextMenu;
		}
		
		private void UnregisterChangeEvents()
		{
			m_syned.ContentInserted -= OnContentInserted;
			m_syned.ContentRemoved -= OnContentRemoved;
			m_syned.ContentModifying -= OnContentModifying;
			m_syned.TextAreaContextMenu -= OnContextMenu;
		}
		
		private void OnContentInserted(object sender, ContentChangedEventArgs e)
		{
			// Every insertion asks for the modifiable object, which also fills the editor's cache
			// that Save commits.
			IModuleDeclObject decl = m_getObj(true);
			SynEdControl syned = sender as SynEdControl;
			System.Diagnostics.Trace.Assert(syned != null && e != null);
			// The inserted text is read back from the buffer at the event's offset and copied into
			// the object at the same offset.
			string insertedText = syned.Buffer.GetText(e.Offset, e.Length);
			if (decl != null)
			{
				decl.DeclText.Insert(e.Offset, insertedText);
			}
		}
		
		private void OnContentRemoved(object sender, ContentChangedEventArgs e)
		{
			IModuleDeclObject decl = m_getObj(true);
			if (decl != null)
			{
				// The removal mirrors the buffer edit at the same offset, so object and control
				// text stay in step.
				decl.DeclText.Remove(e.Offset, e.Length);
			}
		}

		private void OnContentModifying(object sender, CancelEventArgs e)
		{
			IModuleDeclObject decl = m_getObj(true);
			// An edit is cancelled when no modifiable object is available, which keeps read-only
			// views unchanged.
			if (decl == null)
				e.Cancel = true;
		}
		
		private void OnContextMenu(object sender, EventArgs e)
		{
			SystemInstances.Engine.Frame.DisplayContextMenu(Guid.Empty, null, ContextMenuCallback, m_syned,
			                                                m_syned.TextArea.PointToClient(MousePosition));
		}
		
		private bool ContextMenuCallback(Guid commandGuid)
		{
			// Only the go-to-definition command is offered in the context menu.
			return commandGuid == CmdGotoDefinition.TheGuid(); 
		}

		#endregion
		
		private void OnOptionChanged(object sender, OptionEventArgs e)
		{
			// Only changes to this one option key re-apply the editor properties.
			if (e.OptionKey != null && e.OptionKey.Name == "{E364D5B6-081C-495e-B183-7B798ACF5144}")
			{
				UpdateProperties(m_syned);
			}
		}

		private static SyntaxStyle Cvt(PELTELOR.ElreVia.Controls.Controls.Properties prp, SHStyle s)
		{ return new SyntaxStyle(prp, s.Fore, s.Back, s.Style); }

		/// <summary>Apply the text editor options to the given editor control</summary>
		/// <param name="syned">the editor control</param>
		/// <returns>the updated properties</returns>
		public static PELTELOR.ElreVia.Controls.Controls.Properties UpdateProperties(SynEdControl syned)
		{
			PELTELOR.ElreVia.Controls.Controls.Properties prp = syned.Properties;

			prp.UndoCount = TextEditorOptions.UndoCount;
			prp.Font = TextEditorOptions.Font;
			prp.FontSize = TextEditorOptions.FontSize;

			prp.LineHighlight = TextEditorOptions.LineHighlight;
			prp.LineHighlightColor = TextEditorOptions.LineHighlightColor;
			prp.BracketHighlight = TextEditorOptions.BracketHighlight;
			prp.BracketHighlightColor = TextEditorOptions.BracketHighlightColor;

			prp.CaretColor = TextEditorOptions.CaretColor;
			prp.SelectionColor = TextEditorOptions.SelectionColor;

			prp.MarginBackgroundColor = TextEditorOptions.MarginBackgroundColor;
			prp.MarginForegroundColor = TextEditorOptions.MarginForegroundColor;
			prp.MarginHighlightColor = TextEditorOptions.MarginHighlightColor;
			prp.MarginBracketHighlight = TextEditorOptions.MarginBracketHighlight;
			prp.MarginBracketHighlightColor = TextEditorOptions.MarginBracketHighlightColor;
			prp.MarginFocusBorderColor = TextEditorOptions.MarginFocusBorderColor;
			prp.MarginNoFocusBorderColor = TextEditorOptions.MarginNoFocusBorderColor;
			prp.MarginFont = TextEditorOptions.MarginFont;
			prp.MarginFontSize = TextEditorOptions.MarginFontSize;
			prp.MarginFontStyle = TextEditorOptions.MarginFontStyle;
			prp.MarginLineNumbers = TextEditorOptions.MarginLineNumbers;
			prp.MarginHighlightCurrentLine = TextEditorOptions.MarginHighlightCurrentLine;

			// The style array is cloned and reassigned so the setter of SyntaxStyles sees a new
			// array.
			SyntaxStyle[] style = (SyntaxStyle[])prp.SyntaxStyles.Clone();
			style[(int)PELTELOR.ElreVia.Controls.Controls.Token.INTEGER] = Cvt(prp, TextEditorOptions.IntegerStyle);
			style[(int)PELTELOR.ElreVia.Controls.Controls.Token.REALNUMBER] = Cvt(prp, TextEditorOptions.RealStyle);
			style[(int)PELTELOR.ElreVia.Controls.Controls.Token.SINGLELINECOMMENT] = Cvt(prp, TextEditorOptions.CommentStyle);
			style[(int)PELTELOR.ElreVia.Controls.Controls.Token.IDENT] = Cvt(prp, TextEditorOptions.IdentifierStyle);
			style[(int)PELTELOR.ElreVia.Controls.Controls.Token.OPERATOR] = Cvt(prp, TextEditorOptions.OperatorStyle);
			style[(int)PELTELOR.ElreVia.Controls.Controls.Token.KEYWORD] = Cvt(prp, TextEditorOptions.KeywordStyle);

			// Slot 100 holds the error style; there is no Token member for it here.
			style[100] = Cvt(prp, TextEditorOptions.ErrorStyle);
			style[(int)PELTELOR.ElreVia.Controls.Controls.Token.BOOLEAN] = Cvt(prp, TextEditorOptions.BooleanStyle);
			style[(int)PELTELOR.ElreVia.Controls.Controls.Token.DATE] = Cvt(prp, TextEditorOptions.DateStyle);
			style[(int)PELTELOR.ElreVia.Controls.Controls.Token.DATE_TIME_OF_DAY] = Cvt(prp, TextEditorOptions.DateAndTimeStyle);
			style[(int)PELTELOR.ElreVia.Controls.Controls.Token.TIME] = Cvt(prp, TextEditorOptions.DurationStyle);
			style[(int)PELTELOR.ElreVia.Controls.Controls.Token.TIME_OF_DAY] = Cvt(prp, TextEditorOptions.TimeOfDayStyle);
			style[(int)PELTELOR.ElreVia.Controls.Controls.Token.DOUBLEBYTESTRING] = Cvt(prp, TextEditorOptions.DoubleByteStringStyle);
			style[(int)PELTELOR.ElreVia.Controls.Controls.Token.SINGLEBYTESTRING] = Cvt(prp, TextEditorOptions.SingleByteStringStyle);
			prp.SyntaxStyles = style;

			return prp;
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MDeclEditorControl));
			this.m_syned = new SynEdControl();
			this.SuspendLayout();
			// 
			// m_syned
			// 
			this.m_syned.AcceptsEnter = true;
			this.m_syned.AcceptsEscape = true;
			this.m_syned.AcceptsTab = true;
			this.m_syned.CaretPosition = 0;
			this.m_syned.ControlReturnForNewline = false;
			resources.ApplyResources(this.m_syned, "m_syned");
			this.m_syned.FirstLine = 0;
			this.m_syned.HorizontalOffset = 0;
			this.m_syned.MultiSelect = false;
			this.m_syned.Name = "m_syned";
			this.m_syned.Overwrite = false;
			this.m_syned.SelectedText = null;
			this.m_syned.Selection = new Selection[0];
			this.m_syned.SingleLine = false;
			// 
			// MDeclEditorControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_syned);
			this.Name = "MDeclEditoControl";
			this.ResumeLayout(false);
		}
	}
	
	/// <summary>editor view factory</summary>
	[TypeGuid("{FF90FF84-C247-4131-A7EB-76073F481ABF}")]
	public class MDeclEditorFactory : IModelessEditorViewFactory
	{
		#region IEditorViewFactory Members

		/// <summary>
		/// Creates an in-place <see cref="IEditorView"/> object which is ready to
		/// display and manipulate the given <see cref="IMetaObject"/>.
		/// </summary>
		/// <returns>
		/// A new view object.
		/// </returns>
		/// <since>3.3.0.0</since>
		public IEditorView Create()
		{
			return new MDeclEditor();
		}

		/// <summary>The small icon</summary>
		/// <since>3.3.0.0</since>
		public Icon SmallIcon { get { return new Icon(Icon, 16, 16); } }

		/// <summary>The large icon</summary>
		/// <since>3.3.0.0</since>
		public Icon LargeIcon { get { return new Icon(Icon, 32, 32); } }

		private Icon Icon { get { return MiscHelpers.LoadIcon("MDecl.ico"); } }

		/// <summary>Brief description</summary>
		/// <since>3.3.0.0</since>
		public string Description	{ get { return ""; } }

		/// <summary>The name</summary>
		/// <since>3.3.0.0</since>
		public string Name	{ get { return Strings.Editor_MDecl_Name; } }

		/// <summary>Gives the user a possibility of querying wether this view object can 
		/// handle an <see cref="IMetaObject"/> with the given interface type.</summary>
		/// <param name="objectItfType">The interface type to query.</param>
		/// <param name="embeddedObjectItfTypes">For objects to be opened inside another one which is already part of an open
		/// editor this gives additional information about parent objects (for example ANYs or
		/// XDocuments inside a standard.lib stored library).</param>
		/// <returns>
		/// if this factory can handle an <see cref="IMetaObject"/> with the given interface type
		/// </returns>
		/// <since>3.3.0.0</since>
		public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
		{
			// Any object type implementing IModuleDeclObject is accepted; embedded parent types
			// are not checked.
			return typeof(IModuleDeclObject).IsAssignableFrom(objectItfType);
		}

		#endregion
	}

	/// <summary>A control to visualize and edit the module declaration in the library manager</summary>
	/// <since>3.3.0.0</since>
	public class MDeclLibManView : UserControl
	{
		private int m_nProj;
		private Guid m_gdObj;
		private MDeclEditorControl m_ctrl;
		
		/// <summary>ctor</summary>
		/// <param name="nProj">project handle</param>
		/// <param name="gdObj">decl object guid</param>
		public MDeclLibManView(int nProj, Guid gdObj)
		{
			m_nProj = nProj;
			m_gdObj = gdObj;
			m_ctrl = new MDeclEditorControl();
			m_ctrl.Parent = this;
			m_ctrl.Dock = DockStyle.Fill;
			m_ctrl.Name = "m_ctrl";
			m_ctrl.Enabled = true;
			m_ctrl.Visible = true;
			
			InitializeComponent();
			
			// Reload runs after setup so the control shows the declaration at once.
			m_ctrl.Reload(GetObj);
		}
		
		private IModuleDeclObject GetObj(bool bToModify)
		{
			// Never gives a modifiable object, so every edit in this view is cancelled.
			return bToModify ? null : OH.Resolve<IModuleDeclObject>(m_nProj, m_gdObj);
		}

		/// <summary>Clean up any resources being used.</summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private System.ComponentModel.IContainer components;
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MDeclLibManView));
			this.SuspendLayout();
			// 
			// MDeclLibManView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "MDeclLibManView";
			this.ResumeLayout(false);
		}
	}
}
