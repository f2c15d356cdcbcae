/*
 * Hosts an editor for an extension module declaration object: ExtDeclData parses and analyzes the
 * declaration text, and four tab editors (metadata, parameters, I/Os, visualization) show the
 * result, with an optional debug tab for raw text and messages. SetObject names the object, and
 * Reload reads its stored text and calls Refresh, which re-parses it and reloads every tab editor.
 * ExtDeclData offers InsertText and RemoveText, which record undoable ActionInsertText steps in
 * the undo manager shared with the editor; its Refresh closes the pending compound step and hands
 * the text back to the editor's Refresh. Save writes the current text into the object opened to
 * modify and commits it. LCSel converts between packed source positions, line/column pairs and
 * string indexes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Composer.ExtensionModule;

namespace PELTELOR.ElreVia.Composer
{
	[TypeGuid("{786F684D-CCA8-4ead-A150-E96212A92613}")]
	[AssociatedOnlineHelpTopicAttribute("core.ApplicationComposer.Editor.chm::/ac_metadata_extension_module.htm")]
	public partial class ExtMDeclEditor : UserControl, IEditorView
	{
		/// <summary>
		/// Together with m_nProj this identifies the edited object; both keep their initial values
		/// until SetObject, and GetObjectToRead returns null while the handle is -1.
		/// </summary>
		private Guid					m_gdObj				= Guid.Empty;
		private int						m_nProj				= -1;
		/// <summary>
		/// Cached meta object, opened either to read or to modify; Save and SetObject drop it so
		/// the next access fetches it again.
		/// </summary>
		private IMetaObject				m_metaObject		= null;

		/// <summary>
		/// Shared with m_ed, which records text edits into it, and queried by the Undo and Redo
		/// commands.
		/// </summary>
		private IUndoManager4			m_undoManager		= ObjHelper.CreateUndoManager();
		/// <summary>
		/// Holds the current declaration text and its analysis results; it is built with the
		/// private Refresh(string) as its callback.
		/// </summary>
		private ExtDeclData				m_ed;
		
		/// <summary>
		/// Kept in the same order as the first four tab pages, because Select uses the position in
		/// this list as the tab index.
		/// </summary>
		private List<IExtMDeclTabEditor>	m_tabEditors;
		/// <summary>
		/// Editor of the last selected tab that has one; it stays null until the selected tab first
		/// changes, so Delete is unavailable before that.
		/// </summary>
		private IExtMDeclTabEditor			m_curTabEditor		= null;

		private IContainer					components			= null;
		private TabControl					m_tc;
		private TabPage						m_tpMetadata;
		private TabPage						m_tpParameters;
		private ExtMDeclParamEditor			m_paramEditor;
		private TabPage						m_tpDebug;
		private RichTextBox					m_rbMessages;
		private Button						m_btApply;
		/// <summary>
		/// Raw declaration text in the debug tab; its TextChanged handler acquires the object for
		/// modification.
		/// </summary>
		private RichTextBox					m_rbDing;
		private Label						m_lbDebugMessages;
		private ExtMDeclMetadataEditor		m_metadataEditor;
		private TabPage						m_tpIos;
		private ExtMDeclIoEditor			m_ioEditor;
		private TabPage						m_tpVisu;
		private ExtMDeclVisuEditor			m_visuEditor;

		public ExtMDeclEditor()
		{
			m_ed				= new ExtDeclData(Refresh, m_undoManager);
			m_tabEditors		= new List<IExtMDeclTabEditor>();
			m_curTabEditor		= null;

			InitializeComponent();

			m_tabEditors.Add(m_metadataEditor);
			m_tabEditors.Add(m_paramEditor);
			m_tabEditors.Add(m_ioEditor);
			m_tabEditors.Add(m_visuEditor);

			// The tags link each page to its editor for GetSelection and the tab-change handler;
			// the debug page gets no tag.
			m_tpMetadata.Tag	= m_metadataEditor;
			m_tpParameters.Tag	= m_paramEditor;
			m_tpIos.Tag			= m_ioEditor;
			m_tpVisu.Tag		= m_visuEditor;

			// The modifier state is read once, when the control is built; the removal relies on
			// the debug page being the last page added in InitializeComponent.
			Keys keys			= Keys.Control | Keys.Shift | Keys.Alt;
			if ((Control.ModifierKeys & keys) != keys)
			{	// debug-explorer nur anzeigen wenn alle Tasten gedrueckt sind
				m_tc.TabPages.RemoveAt(m_tc.TabPages.Count-1);	// debug-page
			}
		}

		public override bool Equals(object obj)
		{	// objekte vergleichen (nur identische objekte sind gleich)
			ExtMDeclEditor other = obj as ExtMDeclEditor;
			// Two editors for the same project handle and object guid are equal, matching
			// GetHashCode.
			return ((other != null) && this.m_nProj == other.m_nProj && this.m_gdObj == other.m_gdObj);
		}

		public override int GetHashCode()
		{	// phk (projekt-handle-key) ermitteln
			return m_nProj.GetHashCode() ^ m_gdObj.GetHashCode();
		}

		#region Allgemeine Funktionen
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// The static event handlers are attached only while a window handle exists and are
			// detached before the base handling in OnHandleDestroyed.
			RegisterEvents();
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			UnregisterEvents();
			base.OnHandleDestroyed(e);
		}

		#region IEditorView Member

		public IEditor Editor
		{
			get	{ return this; }
		}

		/// <summary>
		/// Marking is not supported; the call does nothing.
		/// </summary>
		public void Mark(long nPosition, int nLength, object tag)
		{
		}

		public void UnmarkAll(object tag)
		{
		}
		#endregion

		#region IEditor Member

		/// <summary>
		/// Converts the packed position against the current declaration text, activates the first
		/// tab editor that claims the selection, and mirrors the selection in the debug text box; a
		/// position of -1 is ignored.
		/// </summary>
		public void Select(long lPos, int nLength)
		{
			if (lPos == -1)
				return;

			LCSel sel			= new LCSel(m_ed.DeclText, lPos, nLength);

			int i				= 0;
			foreach (IExtMDeclTabEditor tab in m_tabEditors)
			{
				if (tab.IsSelectionInside(sel))
				{
					// i equals the tab page index because m_tabEditors follows the page order.
					m_tc.SelectedIndex	= i;
					tab.Select(sel);
					break;
				}
				i++;
			}

			m_rbDing.Focus();
			// The raw text box gets the same line, column and length, converted to a character
			// index.
			m_rbDing.SelectionStart		= LCSel.ToIndex(m_rbDing.Text, sel.Line, sel.Col);
			m_rbDing.SelectionLength	= sel.Length;
		}

		/// <summary>
		/// Reports -1 and length 0 when no declaration was analyzed or the tab editor returns no
		/// selection; the debug tab has no tag and falls back to the raw text box's selection
		/// converted to line and column.
		/// </summary>
		public void GetSelection(out long lPos, out int nLength)
		{
			if (m_ed.MDecl == null)
			{
				lPos			= -1;
				nLength			= 0;
				return;
			}

			IExtMDeclTabEditor tab	= m_tc.SelectedTab.Tag as IExtMDeclTabEditor;
			LCSel sel;
			if (tab != null)
			{
				sel					= tab.GetSelection();
			}
			else
			{
				int l, c;
				LCSel.FromIndex(m_rbDing.Text, m_rbDing.SelectionStart, out l, out c);
				sel					= new LCSel(l, c, m_rbDing.SelectionLength);
			}

			if (sel == null)
			{
				lPos				= -1;
				nLength				= 0;
				return;
			}

			// Line and column are packed back into one long through PositionHelper.
			lPos					= sel.ToPos();
			nLength					= sel.Length;
		}

		/// <summary>
		/// Orders positions by line, then column; the lengths are zero and play no part.
		/// </summary>
		public int ComparePositions(long lPos1, long lPos2)
		{
			LCSel sel1				= new LCSel(m_ed.DeclText, lPos1, 0);
			LCSel sel2				= new LCSel(m_ed.DeclText, lPos2, 0);
			return sel1.CompareTo(sel2);
		}
		#endregion

		#region IView Member

		public Control Control
		{
			get { return this; }
		}

		public Control[] Panes
		{
			get { return new Control[] { this }; }
		}

		public string Caption
		{
			get	{ return OH.GetFullName(m_nProj, m_gdObj); }
		}

		public string Description
		{
			get { return Caption; }
		}

		public Icon SmallIcon
		{
			get { return new Icon(Icon, 16, 16); }
		}

		public Icon LargeIcon
		{
			get { return new Icon(Icon, 32, 32); }
		}

		private Icon Icon
		{
			get	{ return MiscHelpers.LoadIcon("ExtMDecl.ico"); }
		}
		#endregion

		#region IEditorViewPopupTarget Member

		/// <summary>
		/// Undo and Redo stay disabled while a compound action is open, which is the case after any
		/// text edit until ExtDeclData.Refresh closes it, and while an undo or redo runs.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid gdCmd)
		{
			if (gdCmd == CmdGuids.EditUndo)
			{
				return m_undoManager.CanUndo && !m_undoManager.InCompoundAction && !m_undoManager.InRedo && !m_undoManager.InUndo;
			}
			if (gdCmd == CmdGuids.EditRedo)
			{
				return m_undoManager.CanRedo && !m_undoManager.InCompoundAction && !m_undoManager.InRedo && !m_undoManager.InUndo;
			}
			if (gdCmd == CmdGuids.EditDelete)
			{
				return m_curTabEditor != null && m_curTabEditor.CanDelete;
			}
			return false;
		}

		public void ExecuteStandardCommand(Guid gdCmd)
		{
			if (gdCmd == CmdGuids.EditUndo)
			{
				m_undoManager.Undo();
				// Re-parses the restored text and reloads the tabs; Refresh also closes any open
				// compound action.
				m_ed.Refresh();
			}
			else if (gdCmd == CmdGuids.EditRedo)
			{
				m_undoManager.Redo();
				m_ed.Refresh();
			}
			else if (gdCmd == CmdGuids.EditDelete)
			{
				// Relies on CanExecuteStandardCommand having checked m_curTabEditor for null.
				m_curTabEditor.Delete();
			}
		}
		#endregion
		#endregion

		#region DockingView Member

		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.PositionDocument; }
		}

		public DockingPosition PossibleDockingPositions
		{
			get { return DockingPosition.PositionDocument; }
		}
		#endregion

		#region Objekt-spezifische Funktionen
		public int ProjectHandle
		{
			get { return m_nProj; }
		}

		public Guid ObjectGuid
		{
			get { return m_gdObj; }
		}

		/// <summary>
		/// Dropping the cached meta object makes the next read or modify fetch the newly named
		/// object.
		/// </summary>
		public void SetObject(int nProjectHandle, Guid gdObj)
		{
			m_nProj				= nProjectHandle;
			m_gdObj				= gdObj;
			m_metaObject		= null;
		}

		public void Reload()
		{
			if (m_metaObject != null)
			{
				m_metaObject	= null;
			}
			// The history belongs to the text being discarded, so it is cleared before the stored
			// text is loaded.
			m_undoManager.Clear();

			// The object is only read here; if it cannot be obtained, the view keeps its old
			// content.
			IExtensionModuleDeclObject decl = GetDeclObj(false);
			if (decl != null)
			{
				Refresh(decl.DeclText.Text);
			}
		}

		private void RegisterEvents()
		{
			LMM.SignatureChanged			+= OnSignatureChanged;
			OH.OM.ObjectModified			+= OnObjectModified;
		}

		private void UnregisterEvents()
		{
			LMM.SignatureChanged			-= OnSignatureChanged;
			OH.OM.ObjectModified			-= OnObjectModified;
		}

		private static ILanguageModelManager6 LMM
		{
			// The as-cast yields null if the language model manager does not implement this
			// interface.
			get { return SystemInstances.LanguageModelMgr as ILanguageModelManager6; }
		}

		private void OnSignatureChanged(object sender, SignatureChangedEventArgs e)
		{	// Implementation geaendert?
			// Refreshes only when the old signature is a PROGRAM whose object is the one the
			// declaration's ImplementedBy points to; the current, possibly unsaved text is
			// re-analyzed.
			if (m_ed.MDecl != null &&
				e.OldSignature.POUType == Operator.PROGRAM && m_ed.MDecl.ImplementedBy != null &&
				m_ed.MDecl.ImplementedBy.Pos.ObjectGuid == e.OldSignature.ObjectGuid)
			{
				Refresh(m_ed.DeclText);
			}
		}

		private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{	// TL, Bildpool oder Visu geaendert?
			// Only changes to text lists, image pools or visual objects in the same project and
			// POUs folder as this object trigger a re-analysis of the current text.
			if (m_ed.MDecl != null && e.ProjectHandle == m_nProj)
			{
				IMetaObjectStub mos	= OH.GetStub(e.ProjectHandle, e.ObjectGuid);
				if (OH.HasObjType<ITextListObject>(mos) || OH.HasObjType<IImagePoolObject>(mos) ||
					OH.HasObjType<IVisualObject>(mos))
				{
					if (SameFolder(OH.GetStub(m_nProj, m_gdObj), mos))
					{
						Refresh(m_ed.DeclText);
					}
				}
			}
		}

		private bool SameFolder(IMetaObjectStub mos1, IMetaObjectStub mos2)
		{
			// Objects that both lie in no folder get the same folder guid and so count as the same
			// folder.
			return mos1.ProjectHandle == mos2.ProjectHandle && FolderGuid(mos1) == FolderGuid(mos2);
		}

		/// <summary>
		/// The folder of the POUs view that holds the object, Guid.Empty when it lies in none.
		/// </summary>
		private static Guid FolderGuid(IMetaObjectStub mos)
		{
			ISVFoldersProperty folders = CleanupAddFolder.GetFolderProperty(mos);
			return folders == null ? Guid.Empty : folders.GetParentObject(ObjHelper.GUID_SVPOUS);
		}
		#endregion
		
		/// <summary>
		/// Re-parses the given text into m_ed; only when analysis produced a declaration are the
		/// tab editors reloaded with the read/modify accessor, the data and the matching text list,
		/// and the tabs are enabled just in that case, otherwise the errors go to the metadata
		/// editor.
		/// </summary>
		private void Refresh(string stDeclText)
		{
			m_ed.ReadFromDeclaration(stDeclText, m_nProj, m_gdObj);

			if (m_ed.MDecl != null)
			{
				IMetaObjectStub tl	= FindTextlist();

				foreach (IExtMDeclTabEditor editor in m_tabEditors)
				{
					editor.Reload(GetDeclObj, m_ed, tl);
				}
			}

			foreach (IExtMDeclTabEditor editor in m_tabEditors)
			{
				editor.Control.Enabled			= m_ed.MDecl != null;
			}
			if (m_ed.MDecl == null)
			{
				m_metadataEditor.SetErrors(m_ed.Messages);
			}
			else
			{
				m_metadataEditor.ClearErrors();
			}

			// Assigning differing text raises TextChanged, whose handler fetches the object for
			// modification, so a refresh with new text leaves m_metaObject opened to modify for a
			// later Save.
			m_rbDing.Text						= stDeclText;
			{
				// Each message becomes one line of the form [Severity] Message.
				StringBuilder sb				= new StringBuilder();
				foreach (IMsg msg in m_ed.Messages)
				{
					sb.AppendLine(MsgToStr(msg));
				}
				m_rbMessages.Text				= sb.ToString();
			}
		}

		/// <summary>
		/// Searches the text lists under this object's parent, or the project roots when it has no
		/// parent, for one in the same POUs folder; an object in no folder gets no text list.
		/// </summary>
		private IMetaObjectStub FindTextlist()
		{
			IMetaObjectStub mosMe				= OH.GetStub(m_nProj, m_gdObj);
			Guid gdFolder						= FolderGuid(mosMe);
			if (gdFolder == Guid.Empty)
			{
				return null;
			}

			IEnumerable<IMetaObjectStub> mosTLs	= mosMe.ParentObjectGuid == Guid.Empty ? 
				OH.EnumRoots<ITextListObject>(mosMe.ProjectHandle) :
				OH.EnumChildrenTS<ITextListObject>(mosMe.ProjectHandle, mosMe.ParentObjectGuid);
			return Fun.Find<IMetaObjectStub>(
				delegate(IMetaObjectStub mosTL)
					{
						return gdFolder == FolderGuid(mosTL);
					},
				mosTLs);
		}

		private static string MsgToStr(IMsg msg)
		{
			return string.Format("[{0}] {1}", msg.Severity, msg.Message);
		}

		/// <summary>
		/// Handed to the tab editors as a delegate so they can ask for the declaration object
		/// opened to read or to modify; null when the object cannot be obtained.
		/// </summary>
		private IExtensionModuleDeclObject GetDeclObj(bool bToModify)
		{
			IMetaObject mo						= bToModify ? GetObjectToModify() : GetObjectToRead();
			return mo == null ? null : (IExtensionModuleDeclObject) mo.Object;
		}

		/// <summary>
		/// Writes only when the cached object is opened to modify; the cache is dropped in every
		/// case, even if the commit throws, so the next access fetches the object anew.
		/// </summary>
		public void Save(bool bCommit)
		{
			try
			{
				if (m_metaObject != null && OH.IsToModify(m_metaObject))
				{
					IExtensionModuleDeclObject declObj	= GetDeclObj(true);
					declObj.DeclText.Text				= m_ed.DeclText;

					OH.Commit(m_metaObject, bCommit, this.Editor);
				}
			}
			finally
			{
				m_metaObject		= null;
			}
		}

		public IMetaObject GetObjectToRead()
		{
			if (m_metaObject == null && m_nProj != -1)
			{	// das Objekt zum ersten mal zum Lesen bekommen
				m_metaObject		= OH.OM.GetObjectToRead(m_nProj, m_gdObj);
			}
			return m_metaObject;
		}

		public IMetaObject GetObjectToModify()
		{
			// Fetches again when nothing is cached or the cached object is only opened to read;
			// any exception is turned into a null result.
			try
			{
				if (m_metaObject == null || !OH.IsToModify(m_metaObject))
				{	// das Objekt zum ersten mal zum Aendern bekommen (oder erstes Mal zum abschliessenden Aendern)
					m_metaObject	= OH.OM.GetObjectToModify(m_nProj, m_gdObj);
				}
				return m_metaObject;
			}
			catch
			{
				return null;
			}
		}

		private void m_btApply_Click(object sender, EventArgs e)
		{
			Refresh(m_rbDing.Text);
		}

		private void m_rbDing_TextChanged(object sender, EventArgs e)
		{
			// The result is discarded; the call only caches the object opened to modify, which
			// Save checks for.
			GetDeclObj(true);
		}

		private void m_tc_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The debug page has no tag, so switching to it keeps the previous tab editor as
			// current.
			if (m_tc.SelectedTab.Tag != null)
			{
				m_curTabEditor	= (IExtMDeclTabEditor) m_tc.SelectedTab.Tag;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Tab pages are added in the same order as m_tabEditors, with the debug page last as the
		/// constructor expects.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources	= new ComponentResourceManager(typeof(ExtMDeclEditor));
			m_tc								= new TabControl();
			m_tpMetadata						= new TabPage();
			m_metadataEditor					= new ExtMDeclMetadataEditor();
			m_tpParameters						= new TabPage();
			m_paramEditor						= new ExtMDeclParamEditor();
			m_tpIos								= new TabPage();
			m_ioEditor							= new ExtMDeclIoEditor();
			m_tpDebug							= new TabPage();
			m_rbMessages						= new RichTextBox();
			m_btApply							= new Button();
			m_rbDing							= new RichTextBox();
			m_lbDebugMessages					= new Label();
			m_tpVisu							= new TabPage();
			m_visuEditor						= new ExtMDeclVisuEditor();
			m_tc.SuspendLayout();
			m_tpMetadata.SuspendLayout();
			m_tpParameters.SuspendLayout();
			m_tpIos.SuspendLayout();
			m_tpDebug.SuspendLayout();
			m_tpVisu.SuspendLayout();
			this.SuspendLayout();

			// m_tc
			m_tc.Controls.Add(m_tpMetadata);
			m_tc.Controls.Add(m_tpParameters);
			m_tc.Controls.Add(m_tpIos);
			m_tc.Controls.Add(m_tpVisu);
			m_tc.Controls.Add(m_tpDebug);
			resources.ApplyResources(m_tc, "m_tc");
			m_tc.Name							= "m_tc";
			m_tc.SelectedIndex					= 0;
			m_tc.SelectedIndexChanged			+= m_tc_SelectedIndexChanged;

			// m_tpMetadata
			m_tpMetadata.Controls.Add(m_metadataEditor);
			resources.ApplyResources(m_tpMetadata, "m_tpMetadata");
			m_tpMetadata.Name					= "m_tpMetadata";
			m_tpMetadata.UseVisualStyleBackColor	= true;

			// m_metadataEditor
			resources.ApplyResources(m_metadataEditor, "m_metadataEditor");
			m_metadataEditor.MinimumSize		= new Size(290, 160);
			m_metadataEditor.Name				= "m_metadataEditor";

			// m_tpParameters
			m_tpParameters.Controls.Add(m_paramEditor);
			resources.ApplyResources(m_tpParameters, "m_tpParameters");
			m_tpParameters.Name					= "m_tpParameters";
			m_tpParameters.UseVisualStyleBackColor	= true;

			// m_paramEditor
			resources.ApplyResources(m_paramEditor, "m_paramEditor");
			m_paramEditor.MinimumSize			= new Size(280, 230);
			m_paramEditor.Name					= "m_paramEditor";

			// m_tpIos
			m_tpIos.Controls.Add(m_ioEditor);
			resources.ApplyResources(m_tpIos, "m_tpIos");
			m_tpIos.Name						= "m_tpIos";
			m_tpIos.UseVisualStyleBackColor		= true;

			// m_ioEditor
			resources.ApplyResources(m_ioEditor, "m_ioEditor");
			m_ioEditor.Name						= "m_ioEditor";

			// m_tpDebug
			m_tpDebug.Controls.Add(m_rbMessages);
			m_tpDebug.Controls.Add(m_btApply);
			m_tpDebug.Controls.Add(m_rbDing);
			m_tpDebug.Controls.Add(m_lbDebugMessages);
			resources.ApplyResources(m_tpDebug, "m_tpDebug");
			m_tpDebug.Name						= "m_tpDebug";
			m_tpDebug.UseVisualStyleBackColor	= true;

			// m_rbMessages
			resources.ApplyResources(m_rbMessages, "m_rbMessages");
			m_rbMessages.Name					= "m_rbMessages";

			// m_btApply
			resources.ApplyResources(m_btApply, "m_btApply");
			m_btApply.Name						= "m_btApply";
			m_btApply.UseVisualStyleBackColor	= true;
			m_btApply.Click						+= m_btApply_Click;

			// m_rbDing
			m_rbDing.AcceptsTab					= true;
			resources.ApplyResources(m_rbDing, "m_rbDing");
			m_rbDing.HideSelection				= false;
			m_rbDing.Name						= "m_rbDing";
			m_rbDing.TextChanged				+= m_rbDing_TextChanged;

			// m_lbDebugMessages
			resources.ApplyResources(m_lbDebugMessages, "m_lbDebugMessages");
			m_lbDebugMessages.Name				= "m_lbDebugMessages";

			// m_tpVisu
			m_tpVisu.Controls.Add(m_visuEditor);
			resources.ApplyResources(m_tpVisu, "m_tpVisu");
			m_tpVisu.Name						= "m_tpVisu";
			m_tpVisu.UseVisualStyleBackColor	= true;

			// m_visuEditor
			resources.ApplyResources(m_visuEditor, "m_visuEditor");
			m_visuEditor.MinimumSize			= new Size(360, 60);
			m_visuEditor.Name					= "m_visuEditor";

			// ExtMDeclEditor
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode					= AutoScaleMode.Font;
			this.Controls.Add(m_tc);
			this.Name							= "ExtMDeclEditor";
			m_tc.ResumeLayout(false);
			m_tpMetadata.ResumeLayout(false);
			m_tpParameters.ResumeLayout(false);
			m_tpIos.ResumeLayout(false);
			m_tpDebug.ResumeLayout(false);
			m_tpDebug.PerformLayout();
			m_tpVisu.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
	
	#region Hilfsklassen
	/// <summary>
	/// A selection as zero-based line, column and length within a declaration text; the text-based
	/// constructors turn a backward selection into a forward one with a positive length.
	/// </summary>
	internal class LCSel : IComparable<LCSel>
	{
		private int			m_iLine;
		private int			m_iCol;
		private int			m_iLen;

		/// <summary>
		/// Splits the packed position into line id and column offset and forwards both to the
		/// text-based constructor.
		/// </summary>
		public LCSel(string st, long lPos, int nLength)
			: this(st, SplitPos(lPos).first, SplitPos(lPos).second, nLength)
		{
		}
		
		private static Pair<long, short> SplitPos(long lPos)
		{
			long lPosId;
			short sOffset;
			PositionHelper.SplitPosition(lPos, out lPosId, out sOffset);
			return Fun.Pair(lPosId, sOffset);
		}

		public LCSel(string st, long lPosId, short sOffset, int nLength)
		{
			m_iLine				= (int) lPosId;
			m_iCol				= sOffset;
			// A negative line or column is rejected.
			if (m_iLine < 0 || m_iCol < 0)
			{
				throw new ArgumentException("LCSel");
			}

			if (nLength < 0)
			{	// aufwaerts selektiert?
				int idx			= ToIndex(st, m_iLine, m_iCol);
				FromIndex(st, idx + nLength, out m_iLine, out m_iCol);
				m_iLen			= -nLength;
			}
			else
			{
				m_iLen			= nLength;
			}
		}

		public LCSel(int iLine, int iCol, int iLen)
		{
			m_iLine				= iLine;
			m_iCol				= iCol;
			m_iLen				= iLen;
		}

		public int Line
		{
			get { return m_iLine; }
		}

		public int Col
		{
			get { return m_iCol; }
		}

		public int Length
		{
			get { return m_iLen; }
		}

		/// <summary>
		/// The column is narrowed to short for packing.
		/// </summary>
		public long ToPos()
		{
			return PositionHelper.CombinePosition(this.Line, (short) this.Col);
		}

		public static int ToIndex(string st, int iLine, int iCol)
		{
			int l;
			int i;

			// skip lines
			for (l = 0, i = 0; l != iLine && i != st.Length; i++)
			{
				if (st[i] == '\n')
				{	// neue Zeile
					l++;
				}
			}
			if (l != iLine)
			{	// idx der gesuchten Zeile nicht gefunden
				return st.Length;
			}
			if (i + iCol >= st.Length)
			{	// Spalte nicht mehr gefunden
				return st.Length;
			}
			return i + iCol;
		}

		public static void FromIndex(string st, int idx, out int iLine, out int iCol)
		{
			iLine			= 0;
			int iRet_col	= 0;

			int l;
			int i;
			// skip lines
			for (i = 0, l = 0; i != idx && i != st.Length; i++)
			{
				if (i != 0 && st[i - 1] == '\n')
				{	// neue Zeile
					iRet_col		= i;
					iLine			++;
				}
			}
			iCol			= i - iRet_col;
		}

		#region IComparable<LCSel> Member

		/// <summary>
		/// Orders by line, then column, ignoring length; the differences are taken as long so the
		/// subtraction cannot overflow int.
		/// </summary>
		public int CompareTo(LCSel other)
		{
			if (this.Line != other.Line)
			{
				return Sign(this.Line - (long) other.Line);
			}
			return Sign(this.Col - (long) other.Col);
		}

		private static int Sign(long l)
		{
			if (l > 0)
				return 1;
			if (l < 0)
				return -1;
			return 0;
		}

		#endregion

		public override string ToString()
		{
			return string.Format("Li {0} Co {1} Le {2}", this.Line, this.Col, this.Length);
		}
	}

	internal static class SelH
	{
		/// <summary>
		/// True when the selection start falls in the half-open range from the source position's
		/// index to that index plus its length, both converted against the current declaration
		/// text.
		/// </summary>
		public static bool IsInside(ExtDeclData ed, LCSel sel, ISourcePos pos)
		{
			int s1				= ed.GetIndexFromLineCol((int) pos.PositionId, pos.Offset);
			int s2				= s1 + pos.Length;
			int idx				= ed.GetIndexFromLineCol(sel.Line, sel.Col);
			return s1 <= idx && idx < s2;
		}

		/// <summary>
		/// Builds a selection covering the syntax position of the entry.
		/// </summary>
		public static LCSel SelFromEntry(IEntry e)
		{
			ISourcePos sp		= e.EntrySyn.Pos;
			return new LCSel((int) sp.PositionId, (int) sp.Offset, (int) sp.Length);
		}
	}

	/// <summary>
	/// Holds the declaration text being edited with its parsed declaration, built module and
	/// messages; edits go through the undo manager, and Refresh hands the text back to the owning
	/// editor.
	/// </summary>
	internal class ExtDeclData
	{
		private string					m_stDeclText;
		private IMDecl					m_mdcl;
		private IModule					m_md;
		private List<IMsg>				m_msgs;

		private Proc1<string>			m_refresh;
		private IUndoManager4			m_undoManager;

		public ExtDeclData(Proc1<string> refresh, IUndoManager4 undoManager)
		{
			m_stDeclText				= null;
			m_mdcl						= null;
			m_md						= null;
			m_msgs						= new List<IMsg>();

			m_refresh					= refresh;
			m_undoManager				= undoManager;
		}

		/// <summary>
		/// Each call starts with fresh messages and cleared results. MDecl stays null when parsing
		/// fails or an import section is present, it is set but Module stays null when the check
		/// fails, and Module is built only after both analysis and check succeed.
		/// </summary>
		public void ReadFromDeclaration(string stDeclText, int nProj, Guid gdObj)
		{
			m_msgs.Clear();
			m_stDeclText					= stDeclText;
			IMDeclSyn mdclsyn				= MDecls.Parse(m_stDeclText, nProj, gdObj, m_msgs);
			m_mdcl							= null;
			m_md							= null;
			if (mdclsyn == null)
			{	// Fehler
				return;
			}
			if (mdclsyn.Imports != null)
			{
				m_msgs.Add(new Msg(ELogSeverity.Error, Strings.Editor_ExtMDecl_ImportNotAllowed, mdclsyn.Imports.Pos));
				return;
			}

			// Analysis and check use only the extension-module declaration spec.
			IEnumerable<IDeclSpec> dss		= Fun.Tuple(StandardExtension.DeclSpecExtensionModule);
			AnalyzerArgs args				= new AnalyzerArgs(CompileInfo.Singleton, ModuleRepository.Singleton, nProj, m_msgs);
			string stName					= OH.GetObjName(nProj, gdObj);
			m_mdcl							= MDeclAnalyzer.Analyze(args, stName, mdclsyn, dss, new List<IMsg>());
			if (m_mdcl == null || !MDeclAnalyzer.Check(args, m_mdcl, dss))
			{	// Fehler
				return;
			}

			m_md							= MDecls.FromMDecl(nProj, args.CompileInfo, m_mdcl, dss);
		}

		public string DeclText
		{
			get { return m_stDeclText; }
		}

		public IMDecl MDecl
		{
			get { return m_mdcl; }
		}

		public IModule Module
		{
			get { return m_md; }
		}

		public IList<IMsg> Messages
		{
			// Callers get a read-only view of the message list.
			get { return m_msgs.AsReadOnly(); }
		}

		public int GetIndexFromLineCol(int iLine, int iCol)
		{
			return LCSel.ToIndex(m_stDeclText, iLine, iCol);
		}
			
		/// <summary>
		/// Inserts through an undoable action, so the insertion can be undone.
		/// </summary>
		public void InsertText(int idx, string stText)
		{
			IUndoableAction action			= new ActionInsertText(this, idx, stText);
			DoAndRecord(action);
		}

		/// <summary>
		/// Used by ActionInsertText to change the text without recording an undo step.
		/// </summary>
		public void DoInsertText(int idx, string stText)
		{
			m_stDeclText						= m_stDeclText.Insert(idx, stText);
		}

		/// <summary>
		/// Removal is recorded as the reverse of inserting the removed substring, so undo reinserts
		/// exactly that text.
		/// </summary>
		public void RemoveText(int idx, int iLen)
		{
			IUndoableAction rev				= UndoAction.Reverse(new ActionInsertText(this, idx, m_stDeclText.Substring(idx, iLen)));
			DoAndRecord(rev);
		}

		public void DoRemoveText(int idx, int iLen)
		{
			m_stDeclText					= m_stDeclText.Remove(idx, iLen);
		}

		public string Substring(int idx, int iLen)
		{
			return m_stDeclText.Substring(idx, iLen);
		}

		/// <summary>
		/// Opens an unnamed compound action if none is open, so all edits until the next Refresh
		/// form one undo step, then applies the action and records it.
		/// </summary>
		private void DoAndRecord(IUndoableAction a)
		{
			if (!m_undoManager.InCompoundAction)
			{
				m_undoManager.BeginCompoundAction("");
			}
			a.Redo();
			m_undoManager.AddAction(a);
		}

		public void BeginCompound(string stDesc)
		{
			m_undoManager.BeginCompoundAction(stDesc);
		}

		/// <summary>
		/// Closes the compound action holding the pending edits and passes the current text to the
		/// owner's callback for re-parsing.
		/// </summary>
		public void Refresh()
		{
			if (m_undoManager.InCompoundAction)
			{	// sonst wuerde Dialog den offenen Action mitreissen
				m_undoManager.EndCompoundAction();
			}
			m_refresh(m_stDeclText);
		}
	}
	#endregion

	/// <summary>
	/// An insertion of text at a character index, used directly for inserts and reversed for
	/// removals.
	/// </summary>
	internal class ActionInsertText : IReversableUndoableAction
	{
		private ExtDeclData			m_ed;
		private int					m_idx;
		private string				m_stToInsert;

		public ActionInsertText(ExtDeclData ed, int idx, string stToInsert)
		{
			if (ed == null || stToInsert == null)
			{
				throw new ArgumentNullException("ActionInsertText");
			}
			// idx may equal the text length, which appends.
			if (idx < 0 || idx > ed.DeclText.Length)
			{
				throw new ArgumentOutOfRangeException("idx");
			}

			m_ed						= ed;
			m_idx						= idx;
			m_stToInsert				= stToInsert;
		}

		#region IReversableUndoableAction Member

		public string Description
		{
			get { return Strings.Undo_InsertText; }
		}

		public string ReverseDescription
		{
			get { return Strings.Undo_RemoveText; }
		}

		/// <summary>
		/// Removes as many characters as were inserted, starting at the same index.
		/// </summary>
		public object Undo()
		{
			m_ed.DoRemoveText(m_idx, m_stToInsert.Length);
			return null;
		}

		public object Redo()
		{
			m_ed.DoInsertText(m_idx, m_stToInsert);
			return null;
		}

		public bool Merge(IUndoableAction action)
		{	// nothing to do
			// Returning false keeps every insertion a separate action inside the compound.
			return false;
		}
		#endregion
	}
}
