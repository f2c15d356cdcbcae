/*
 * Hosts the editor for one library-manager object: a tree of its referenced libraries, a toolbar,
 * a contents pane for the selected library, and any extension pages the environment supplies.
 * SetObject binds the control to a project handle and object guid. The object is cached in
 * _metaObject as a read copy and swapped for a modifiable copy when an edit begins, and the
 * item-content handler is moved to whichever copy is current. Public edits wrap an undoable action
 * in ExecuteAndRecordAction, while the Do* methods make the single changes and return what is
 * needed to reverse them. Library install/uninstall and project-structure events trigger reloads
 * or info refreshes and are unsubscribed when the handle is destroyed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.LibManEditor
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification="Control is disposed in .Dispose(bool)")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/_cds_obj_library_manager.htm")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core.libmaneditor.editor.chm::/editor_window.htm")]
	public class LibManControl : UserControl, ILibManEditor4, ILibManEditor3, ILibManEditor2, ILibManEditor, PELTELOR.ElreVia.Core.Views.IEditorView, PELTELOR.ElreVia.Core.Views.IView, PELTELOR.ElreVia.Core.Objects.IEditor, PELTELOR.ElreVia.Core.Printing.IPrintable
	{
		/// <summary>
		/// Together with _objectGuid, identifies the edited object; Equals, GetHashCode and every
		/// object-manager lookup use this pair.
		/// </summary>
		private int _nProjectHandle;
		private Guid _objectGuid;
		/// <summary>
		/// Cached meta object, either a read copy or a modifiable copy (IsToModify); null means it
		/// must be fetched again, and the item-content handler is attached to whichever copy is
		/// held here.
		/// </summary>
		private IMetaObject _metaObject;
		
		private LibraryTreeModel _libraryTreeModel;
		/// <summary>
		/// Created anew by SetObject; null until then, which is why Reload, Save and Select test
		/// for null.
		/// </summary>
		private IEnumerable<ILibManEditorExtension> _extensions;
		
		/// <summary>
		/// Per-control undo stack; Save skips the object write while this manager is inside a
		/// compound action.
		/// </summary>
		private IUndoManager _undoMgr;
		private IProjectStructure _projectStructure;

		#region controls
		private TreeTableView _libraryTree;
		private Panel _topPanel;
		private Splitter _horzSplitter;
		private LibraryContentsControl _contentsControl;
		
		private ToolStrip _toolStrip;
		private ToolStripButton _addButton;
		private ToolStripButton _deleteButton;
		private ToolStripButton _propertiesButton;
		private ToolStripButton _detailsButton;
		private ToolStripButton _tryToReloadButton;
		private ToolStripButton _placeholdersButton;
		private ToolStripButton _repositoryButton;
		private ToolStripSeparator _propertiesSeparator;
		private ToolStripSeparator _placeholdersSeparator;
		private ToolStripSeparator _repositorySeparator;
		private ToolStripButton _downloadMissingLibrariesButton;
		private ToolStripSeparator _downloadSeparator;
		#endregion
		
		private System.ComponentModel.Container components;
		/// <summary>
		/// Re-entrancy guard for Select, set only while Select is moving the tree selection.
		/// </summary>
		private bool _selecting;
		
		public LibManControl()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			
			_toolStrip.Renderer = new PELTELOR.ElreVia.Controls.Common.ProfessionalToolStripRenderer();
			
			_libraryTreeModel = new LibraryTreeModel(this);
			
			// LibManItemProvider is handed over as a callback so the contents pane can ask for the
			// single selected item whenever it needs it.
			_contentsControl.Initialize(true, LibManItemProvider, this);
			
			_undoMgr = APEnvironment.CreateUndoMgr();
			
			Debug.Assert(_undoMgr != null);
		}

		/// <summary>
		/// Two editors are equal when they show the same object in the same project, whatever
		/// instance they are; the toolbar handlers use this when comparing against the editor view
		/// in front.
		/// </summary>
		public override bool Equals(object obj)
		{
			LibManControl lmc = obj as LibManControl;
			return lmc != null && (ProjectHandle == lmc.ProjectHandle && ObjectGuid == lmc.ObjectGuid);
		}

		public override int GetHashCode()
		{
			// XOR of both key hashes, consistent with Equals because it uses the same two values.
			return ProjectHandle.GetHashCode() ^ ObjectGuid.GetHashCode();
		}
		
		public bool IsLibraryTreeFocused
		{
			get	{ return _libraryTree.ContainsFocus; }
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// Library infos are filled before the model is attached to the tree below.
			UpdateLibraryInfos(false);
			
			_repositoryButton.Visible = Common.EnableRepositoryDialog;
			_repositorySeparator.Visible = Common.EnableRepositoryDialog;
			
			// attach _libraryTreeModel to tree now
			// otherwise we would spend much longer on insertion
			_libraryTree.Model = _libraryTreeModel;
			
			((IManagedLibraryManager8)APEnvironment.ManagedLibraryMgr).Installed +=
				new EventHandler<GlobalManagedLibraryEventArgs>(OnLibraryInstalled);
			((IManagedLibraryManager8)APEnvironment.ManagedLibraryMgr).Uninstalled +=
				new EventHandler<GlobalManagedLibraryEventArgs>(OnLibraryUninstalled);
			
			// Subscribed once per control; OnHandleDestroyed unsubscribes and nulls the field, so
			// a later OnLoad would subscribe again.
			if (_projectStructure == null)
			{
				_projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(this.ProjectHandle);

				_projectStructure.Changed += OnProjectStructureChanged;
			}
		}

		private void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
		{
			// Refreshes only for changes to device objects, application objects, or other
			// library-manager objects; changes to this editor's own object are excluded here.
			if (e.Changes.Any(change => typeof(IDeviceObject).IsAssignableFrom(change.AffectedNode.ObjectType) || typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(change.AffectedNode.ObjectType) ||
				(typeof(ILibManObject).IsAssignableFrom(change.AffectedNode.ObjectType) && change.AffectedNode.ObjectGuid != ObjectGuid)))
			{
				// Passing true asks the model to refresh the tree right away rather than on the
				// next rebuild.
				UpdateLibraryInfos(true);
			}
		}
		
		private void OnLibraryUninstalled(object sender, GlobalManagedLibraryEventArgs e)
		{
			Reload();
		}

		private void OnLibraryInstalled(object sender, GlobalManagedLibraryEventArgs e)
		{
			Reload();
		}

		/// <summary>
		/// Runs a new action for the first time through Redo, records it, and selects the item ids
		/// that Redo returns.
		/// </summary>
		private long[] ExecuteAndRecordAction(IUndoableAction action)
		{
			try
			{
				_libraryTree.BeginUpdate();
				// The compound action keeps Save (called by Do* methods inside Redo) from writing
				// the object until EndCompoundAction below.
				_undoMgr.BeginCompoundAction(string.Empty);

				Debug.Assert(action != null);
				// A result that is not a long[] becomes null, which simply clears the tree
				// selection.
				long[] selection = action.Redo() as long[];

				_undoMgr.AddAction(action);
				
				SetSelectedNodes(selection);
				
				return selection;
			}
			finally
			{
				// Runs even if Redo throws, so the compound action is always closed and the tree
				// repaint resumed; in that case the action was never added.
				_undoMgr.EndCompoundAction();
				_libraryTree.EndUpdate();

				// because we immediately execute the action,
				// so we commit the change
				this.Save(true);
			}
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(LibManControl));
			_propertiesSeparator = new ToolStripSeparator();
			_placeholdersSeparator = new ToolStripSeparator();
			_repositorySeparator = new ToolStripSeparator();
			_libraryTree = new TreeTableView();
			_topPanel = new Panel();
			_toolStrip = new ToolStrip();
			_addButton = new ToolStripButton();
			_deleteButton = new ToolStripButton();
			_propertiesButton = new ToolStripButton();
			_detailsButton = new ToolStripButton();
			_tryToReloadButton = new ToolStripButton();
			_downloadSeparator = new ToolStripSeparator();
			_downloadMissingLibrariesButton = new ToolStripButton();
			_placeholdersButton = new ToolStripButton();
			_repositoryButton = new ToolStripButton();
			_horzSplitter = new Splitter();
			_contentsControl = new LibraryContentsControl();
			_topPanel.SuspendLayout();
			_toolStrip.SuspendLayout();
			SuspendLayout();
			//
			// _propertiesSeparator
			//
			_propertiesSeparator.Name = "_propertiesSeparator";
			resources.ApplyResources(_propertiesSeparator, "_propertiesSeparator");
			//
			// _placeholdersSeparator
			//
			_placeholdersSeparator.Name = "_placeholdersSeparator";
			resources.ApplyResources(_placeholdersSeparator, "_placeholdersSeparator");
			//
			// _repositorySeparator
			//
			_repositorySeparator.Name = "_repositorySeparator";
			resources.ApplyResources(_repositorySeparator, "_repositorySeparator");
			//
			// _libraryTree
			//
			_libraryTree.BackColor = SystemColors.Window;
			_libraryTree.BorderStyle = BorderStyle.Fixed3D;
			resources.ApplyResources(_libraryTree, "_libraryTree");
			_libraryTree.DoNotShrinkColumnsAutomatically = false;
			_libraryTree.ForceFocusOnClick = false;
			_libraryTree.GridLines = false;
			_libraryTree.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			_libraryTree.HideSelection = false;
			_libraryTree.ImmediateEdit = false;
			_libraryTree.Indent = 20;
			_libraryTree.KeepColumnWidthsAdjusted = true;
			_libraryTree.Model = null;
			_libraryTree.MultiSelect = true;
			_libraryTree.Name = "_libraryTree";
			_libraryTree.OpenEditOnDblClk = false;
			_libraryTree.ReadOnly = false;
			_libraryTree.Scrollable = true;
			_libraryTree.ShowLines = true;
			_libraryTree.ShowPlusMinus = true;
			_libraryTree.ShowRootLines = true;
			_libraryTree.ToggleOnDblClk = false;
			_libraryTree.SelectionChanged += OnLibraryTreeSelectionChanged;
			_libraryTree.MouseUp += OnLibraryTreeMouseUp;
			//
			// _topPanel
			//
			_topPanel.Controls.Add(_libraryTree);
			_topPanel.Controls.Add(_toolStrip);
			resources.ApplyResources(_topPanel, "_topPanel");
			_topPanel.Name = "_topPanel";
			//
			// _toolStrip
			//
			_toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			_toolStrip.Items.AddRange(new ToolStripItem[] {
            _addButton,
            _deleteButton,
            _propertiesSeparator,
            _propertiesButton,
            _detailsButton,
            _tryToReloadButton,
            _downloadSeparator,
            _downloadMissingLibrariesButton,
            _placeholdersSeparator,
            _placeholdersButton,
            _repositorySeparator,
            _repositoryButton});
			resources.ApplyResources(_toolStrip, "_toolStrip");
			_toolStrip.Name = "_toolStrip";
			//
			// _addButton
			//
			_addButton.Image = Strings.AddLibrary;
			resources.ApplyResources(_addButton, "_addButton");
			_addButton.Name = "_addButton";
			_addButton.Click += OnAddButtonClick;
			//
			// _deleteButton
			//
			_deleteButton.Image = Strings.Delete;
			resources.ApplyResources(_deleteButton, "_deleteButton");
			_deleteButton.Name = "_deleteButton";
			_deleteButton.Click += OnDeleteButtonClick;
			//
			// _propertiesButton
			//
			_propertiesButton.Image = Strings.Properties;
			resources.ApplyResources(_propertiesButton, "_propertiesButton");
			_propertiesButton.Name = "_propertiesButton";
			_propertiesButton.Click += OnPropertiesButtonClick;
			//
			// _detailsButton
			//
			_detailsButton.Image = Strings.Details;
			resources.ApplyResources(_detailsButton, "_detailsButton");
			_detailsButton.Name = "_detailsButton";
			_detailsButton.Click += OnDetailsButtonClick;
			//
			// _tryToReloadButton
			//
			resources.ApplyResources(_tryToReloadButton, "_tryToReloadButton");
			_tryToReloadButton.Name = "_tryToReloadButton";
			_tryToReloadButton.Click += OnTryToReloadButtonClick;
			//
			// _downloadSeparator
			//
			_downloadSeparator.Name = "_downloadSeparator";
			resources.ApplyResources(_downloadSeparator, "_downloadSeparator");
			//
			// _downloadMissingLibrariesButton
			//
			_downloadMissingLibrariesButton.Image = Strings.Download;
			resources.ApplyResources(_downloadMissingLibrariesButton, "_downloadMissingLibrariesButton");
			_downloadMissingLibrariesButton.Name = "_downloadMissingLibrariesButton";
			_downloadMissingLibrariesButton.Click += OnDownloadMissingLibrariesButtonClick;
			//
			// _placeholdersButton
			//
			_placeholdersButton.Image = Strings.Placeholders;
			resources.ApplyResources(_placeholdersButton, "_placeholdersButton");
			_placeholdersButton.Name = "_placeholdersButton";
			_placeholdersButton.Click += OnPlaceholdersButtonClick;
			//
			// _repositoryButton
			//
			_repositoryButton.Image = Strings.LibManEditorSmall;
			resources.ApplyResources(_repositoryButton, "_repositoryButton");
			_repositoryButton.Name = "_repositoryButton";
			_repositoryButton.Click += OnRepositoryButtonClick;
			//
			// _horzSplitter
			//
			resources.ApplyResources(_horzSplitter, "_horzSplitter");
			_horzSplitter.Name = "_horzSplitter";
			_horzSplitter.TabStop = false;
			//
			// _contentsControl
			//
			resources.ApplyResources(_contentsControl, "_contentsControl");
			_contentsControl.Name = "_contentsControl";
			//
			// LibManControl
			//
			Controls.Add(_contentsControl);
			Controls.Add(_horzSplitter);
			Controls.Add(_topPanel);
			resources.ApplyResources(this, "$this");
			Name = "LibManControl";
			_topPanel.ResumeLayout(false);
			_topPanel.PerformLayout();
			_toolStrip.ResumeLayout(false);
			_toolStrip.PerformLayout();
			ResumeLayout(false);
		}

		#region ILibManEditor Members

		/// <summary>
		/// Lazily fetches a read copy and attaches the content handler; a modifiable copy already
		/// cached is returned as is.
		/// </summary>
		public IMetaObject GetObjectToRead()
		{
			if (_metaObject == null)
			{
				_metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
				Debug.Assert(_metaObject != null);
				
				AttachEventHandlers((ILibManObject)_metaObject.Object);
			}
			
			return _metaObject;
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		/// <summary>
		/// Drops the cached object so the next access fetches a fresh one, rebuilds infos and the
		/// tree, and clears the undo history because recorded actions refer to the old state.
		/// </summary>
		public void Reload()
		{
			_metaObject = null;
			
			UpdateLibraryInfos(false);
			
			_libraryTreeModel.Reload();
			
			_undoMgr.Clear();
			
			if (_extensions != null)
			{
				foreach (ILibManEditorExtension extension in _extensions)
				{
					extension.Reload();
				}
			}
			
			// Re-evaluates toolbar state for the rebuilt tree.
			OnLibraryTreeSelectionChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Only detaches from the old object; the new one is fetched lazily on the next
		/// GetObjectToRead or GetObjectToModify.
		/// </summary>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			if (_metaObject != null)
				DetachEventHandlers((ILibManObject)_metaObject.Object);
			
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_metaObject = null;
			
			_extensions = APEnvironment.CreateLibManEditorExtensions();
			var pages = new LList<ILibManEditorExtensionPage>();
			foreach (var extension in _extensions)
			{
				extension.Initialize(this);
				var extensionPages = extension.Pages;
				if (extensionPages != null)
					pages.AddRange(extensionPages);
			}
			// With at least one extension page, the existing children are moved into a first tab
			// and each extension page becomes a further tab; with none the layout stays untouched.
			if (pages.Count > 0)
			{
				var tabControl = new TabControl();
				
				var tabPage = new TabPage(Strings.Libraries);
				// A null Tag marks the built-in libraries tab; SelectedExtensionPageIdentifier and
				// SelectedExtensionPage rely on this.
				tabPage.Tag = null;
				tabControl.TabPages.Add(tabPage);
				// RemoveAt(i--) keeps i at 0, so each pass takes the current first child: with
				// three children, i goes 0, -1, 0 three times until Controls is empty.
				for (int i = 0; i < Controls.Count; i++)
				{
					var control = Controls[i];
					Controls.RemoveAt(i--);
					tabPage.Controls.Add(control);
				}
								
				tabControl.Dock = DockStyle.Fill;
				// Added after the loop empties Controls, so the tab control ends up as
				// Controls[0], the index the tab-page helpers read.
				Controls.Add(tabControl);
				
				foreach (var page in pages)
				{
					var tp = new TabPage(page.Caption);
					tp.Tag = page;
					
					var control = page.Control;
					control.Dock = DockStyle.Fill;
					tp.Controls.Add(control);
					
					tabControl.TabPages.Add(tp);
				}
			}
		}

		public int ProjectHandle
		{
			get	{ return _nProjectHandle; }
		}

		/// <summary>
		/// Extensions are always saved; the object itself is written only when a modifiable copy is
		/// held and no compound action is open.
		/// </summary>
		public void Save(bool bCommit)
		{
			if (_extensions != null)
			{
				foreach (ILibManEditorExtension extension in _extensions)
				{
					extension.Save(bCommit);
				}
			}
			
			if (_metaObject != null && _metaObject.IsToModify && !_undoMgr.InCompoundAction)
			{
				APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);
				// After the write the modifiable copy is dropped and a fresh read copy fetched, so
				// handlers move from the old copy to the new one.
				DetachEventHandlers((ILibManObject)_metaObject.Object);
				_metaObject = null;
				this.GetObjectToRead();
			}
		}

		/// <summary>
		/// Replaces a cached read copy with a modifiable one; any exception yields null, which
		/// callers treat as "cannot modify" and abort.
		/// </summary>
		public IMetaObject GetObjectToModify()
		{
			try
			{
				if (_metaObject == null || !_metaObject.IsToModify)
				{
					if (_metaObject != null)
						DetachEventHandlers((ILibManObject)_metaObject.Object);
					_metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
					Debug.Assert(_metaObject != null);
					AttachEventHandlers((ILibManObject)_metaObject.Object);
				}

				return _metaObject;
			}
			catch (Exception)
			{
				return null;
			}
		}

		public int ComparePositions(long nPosition1, long nPosition2)
		{
			return 0;
		}

		/// <summary>
		/// Reports the item id of the first selected node as position with length 1, or -1 and 0
		/// with nothing selected; an active extension page that supports selection answers instead.
		/// </summary>
		public void GetSelection(out long nPosition, out int nLength)
		{
			nPosition = -1;
			nLength = 0;
			
			var page = this.SelectedExtensionPage as ILibManEditorExtensionPage2;
			if (page != null)
			{
				page.GetSelection(ref nPosition, ref nLength);
				return;
			}
			
			var selection = _libraryTree.SelectedNodes;
			if (selection.Count > 0)
			{
				// let's return a first line number, because we don't support range selections,
				// this shouldn't matter that much...
				var viewNode = selection[0];
				var node = _libraryTree.GetModelNode(viewNode) as LibraryTreeNode;
				Debug.Assert(node != null);
				nPosition = node.ItemId;
				nLength = 1;
			}
		}

		/// <summary>
		/// Depth-first search by id through the library hierarchy; with no parent given it starts
		/// at every root of the read copy.
		/// </summary>
		internal ILibManNode FindLibManNode(long nLibraryId, ILibManNode parentNode = null)
		{
			if (parentNode == null)
			{
				var lmo = GetObjectToRead().Object as ILibManObject6;
				Debug.Assert(lmo != null);
				var roots = lmo.GetLibraryHierarchy();
				foreach (var root in roots)
				{
					var match = FindLibManNode(nLibraryId, root);
					if (match != null)
						return match;
				}
			}
			else
			{
				if (parentNode.Id == nLibraryId)
				{
					return parentNode;
				}
				foreach (var child in parentNode.ChildNodes)
				{
					// When a child carries a RecursionNode, the search of this parent ends with
					// null, without testing that child or the following siblings.
					if (child.RecursionNode != null)
					{
						// this node is the first one in a recursion,
						// stop here and don't recurse
						return null;
					}
					var match = FindLibManNode(nLibraryId, child);
					if (match != null)
						return match;
				}
			}
			return null;
		}

		/// <summary>
		/// Linear scan of one tree level; a null parent means the top level under the model's
		/// sentinel.
		/// </summary>
		private LibraryTreeNode GetChildWithId(long nItemId, LibraryTreeNode parent)
		{
			ITreeTableNode parentModelNode = parent ?? _libraryTreeModel.Sentinel;
			for (int i = 0; i < parentModelNode.ChildCount; i++)
			{
				var child = parentModelNode.GetChild(i) as LibraryTreeNode;
				if (child.ItemId == nItemId)
				{
					return child;
				}
			}
			return null;
		}

		/// <summary>
		/// Maps a hierarchy node to its tree node by following the same id path; the ids are pushed
		/// leaf first, so popping order gives root first. Example: C under B under A pushes C, B, A
		/// and the walk below visits A, then B, then C.
		/// </summary>
		internal LibraryTreeNode FindLibraryTreeNode(ILibManNode libManNode)
		{
			var ids = new LStack<long>();
			ids.Push(libManNode.Id);
			ILibManNode runNode = libManNode;
			while (runNode.ParentNode != null)
			{
				runNode = runNode.ParentNode;
				ids.Push(runNode.Id);
			}
			
			LibraryTreeNode parent = null;
			foreach (var id in ids.ToArray())
			{
				var child = GetChildWithId(id, parent);
				if (child == null)
				{
					// A missing id at any level means the node is not shown in the tree, for
					// instance under a collapsed recursion.
					return null;
				}
				parent = child;
			}
			return parent;
		}
		internal LibraryTreeNode FindLibraryTreeNode(long nLibraryId)
		{
			var libManNode = FindLibManNode(nLibraryId);
			if (libManNode == null)
				return null;
			return FindLibraryTreeNode(libManNode);
		}
		
		/// <summary>
		/// Extension pages that claim the range get it first and their tab is brought to front;
		/// otherwise the tree node with that library id is revealed and selected.
		/// </summary>
		public void Select(long nLibraryId, int nLength)
		{
			if (_extensions != null)
			{
				foreach (var extension in _extensions)
				{
					foreach (var page in extension.Pages.OfType<ILibManEditorExtensionPage2>())
					{
						if (page.ContainsRange(nLibraryId, nLength))
						{
							this.SelectedExtensionPageIdentifier = page.Identifier;
							page.Select(nLibraryId, nLength);
							return;
						}
					}
				}
			}
			
			if (_selecting)
				return;
			
			// Length 0 or id -1 is the empty selection returned by GetSelection, so nothing is
			// selected.
			if (nLength == 0 || nLibraryId == -1)
				return;
			
			PELTELOR.ElreVia.LibManObject.ILibManObject libMan = this.GetObjectToRead().Object as PELTELOR.ElreVia.LibManObject.ILibManObject6;
			if (libMan == null)
				return;
			
			if (libMan as PELTELOR.ElreVia.LibManObject.ILibManObject == null)
				return;
			
			_selecting = true;
			try
			{
				var node = FindLibraryTreeNode(nLibraryId);
				if (node != null)
				{
					var viewNode = _libraryTree.GetViewNode(node);
					if (viewNode != null)
					{
						viewNode.EnsureVisible(0);
						// An already selected node keeps the rest of a multi-selection intact;
						// otherwise the selection is replaced by this node alone.
						if (!viewNode.Selected)
						{
							_libraryTree.DeselectAll();
							viewNode.Selected = true;
							viewNode.Focus(0);
						}
					}
				}
			}
			finally
			{
				_selecting = false;
			}
			return;
		}
		
		public void UnmarkAll(object tag)
		{
		}

		#endregion

		#region IEditorView Members
		public PELTELOR.ElreVia.Core.Objects.IEditor Editor
		{
			get { return this; }
		}

		#endregion

		#region IEditor Members
		public void Mark(long nPosition, int nLength, object tag)
		{
		}
		#endregion

		#region IStandardCommands Members

		/// <summary>
		/// The contents pane gets the first say; only commands it refuses are answered for the
		/// tree.
		/// </summary>
		public bool CanExecuteStandardCommand(System.Guid commandGuid)
		{
			if (_contentsControl.CanExecuteStandardCommand(commandGuid))
				return true;
			if (commandGuid == GUID_EDITUNDO)
				return this.CanUndo;
			else if (commandGuid == GUID_EDITREDO)
				return this.CanRedo;
			else if (commandGuid == GUID_EDITCUT)
				return this.CanCut;
			else if (commandGuid == GUID_EDITCOPY)
				return this.CanCopy;
			else if (commandGuid == GUID_EDITPASTE)
				return this.CanPaste;
			else if (commandGuid == GUID_EDITDELETE)
				return this.CanDelete;
			return false;
		}

		public System.Windows.Forms.Control[] Panes
		{
			get
			{
				LList<Control> result = new LList<Control>();
				// this order is significant!
				result.Add(_libraryTree);
				result.AddRange(_contentsControl.Panes);
				return result.ToArray();
			}
		}

		#endregion

		#region IView Members

		public System.Windows.Forms.Control Control
		{
			get { return this; }
		}

		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
					"PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorLarge.ico");
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid);
			}
		}

		/// <summary>
		/// Prefers the name from the project structure and falls back to the stub name when the
		/// node is not found there.
		/// </summary>
		public string Caption
		{
			get
			{
				var project = APEnvironment.ObjectMgr.GetProjectStructure(_nProjectHandle);
				var node = project.FindNode(_objectGuid, true);
				if (node != null)
					return node.GetName(true);
				
				return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name;
			}
		}

		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.Document; }
		}

		/// <summary>
		/// Same dispatch order as CanExecuteStandardCommand, so the contents pane handles commands
		/// it accepts and the tree is not touched.
		/// </summary>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (_contentsControl.ExecuteStandardCommand(commandGuid))
				return;
			if (commandGuid == GUID_EDITUNDO)
				this.Undo();
			else if (commandGuid == GUID_EDITREDO)
				this.Redo();
			else if (commandGuid == GUID_EDITCUT)
				this.Cut();
			else if (commandGuid == GUID_EDITCOPY)
				this.Copy();
			else if (commandGuid == GUID_EDITPASTE)
				this.Paste();
			else if (commandGuid == GUID_EDITDELETE)
				this.Delete();
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
					"PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorSmall.ico");
			}
		}

		public DockingPosition PossibleDockingPositions
		{
			get { return DockingPosition.Document; }
		}

		#endregion

		#region ILibManEditor4 Members

		/// <summary>
		/// Returns the ids selected after the action ran, as produced by the action's Redo.
		/// </summary>
		public long[] AddManagedLibraries(string[] libraries, string[] namespaces, bool replaceByPlaceholdersIfPossible)
		{
			var action = new AddManagedLibrariesAction(this, libraries, namespaces, replaceByPlaceholdersIfPossible);
			return ExecuteAndRecordAction(action);
		}

		/// <summary>
		/// Returns the new item's id, or -1 when the object can't be modified, the user declines a
		/// license prompt, no item can be created, or the library is already present.
		/// </summary>
		internal long DoAddManagedLibrary(long nItemId, string stName, string stNamespace, ExtendedLibManItemAttributes attributes, IDictionary<string, IExpression> parameterValues, bool replaceByPlaceholderIfPossible)
		{
			if (stName == null)
				throw new ArgumentNullException("stName");
			
			var manObj = GetLibManObject(true);
			if (manObj == null)
				return -1;
			
			ILibManItem lmi = null;
			
			// In simplified mode the name may be turned into a placeholder item: the device above
			// this object gives the target settings in which a placeholder for the library is
			// looked up.
			if (Common.EnableSimplifiedLibraryHandling && replaceByPlaceholderIfPossible)
			{
				var deviceObject = GetParentDeviceObject();
				var deviceIdentification = deviceObject != null ? GetDeviceIdentification(deviceObject) : null;
				var targetSettings = deviceIdentification != null ?
					APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification)
					: null;
				
				string placeholderName, matchingLibraryName;
				if (Common.FindPlaceholderForLibrary(targetSettings, stName, out placeholderName,
				                                     out matchingLibraryName, out stNamespace))
				{
					var plmo = manObj as ILibManObject3;
					if (plmo != null)
					{
						// The placeholder's matching library name replaces the requested name, so
						// the repository lookup and duplicate message below use it.
						stName = matchingLibraryName;
						lmi = plmo.CreatePlaceholderLibManItem(placeholderName, stName, nItemId);
					}
				}
			}
			
			ILibraryLicenseInfo licenseInfo = null;
			IManagedLibraryRepository rep;
			var mlib = APEnvironment.ManagedLibraryMgr.FindLibrary(stName, out rep);
			// A missing library only shows an error; an ILibManObject2 can still create the item
			// by name, while older objects return -1 below.
			if (mlib == null)
			{
				string msg = string.Format(APEnvironment.Engine.ResourceManager.GetString(
					typeof(Strings), "ManagedLibraryNotFound"), stName);
				APEnvironment.Engine.MessageService.Error(msg);
			}
			if (mlib as PELTELOR.ElreVia.LibManObject.IManagedLibrary5 != null)
				licenseInfo = ((PELTELOR.ElreVia.LibManObject.IManagedLibrary5)mlib).RequiredLicenseInfo;
			// A library whose license is missing is added only if the user answers Yes; the
			// default answer is Yes.
			if (licenseInfo != null && !licenseInfo.CheckLicense())
			{
				string msg = string.Format(Strings.LicenseRequiredPromptAdd2, licenseInfo.NoLicenseText);
				PromptResult result = (PromptResult)APEnvironment.Engine.MessageService.Prompt(msg,
					PromptChoice.YesNo, PromptResult.Yes);
				if (result != PromptResult.Yes)
					return -1;
			}
			
			if (lmi == null)
			{
				if (manObj as PELTELOR.ElreVia.LibManObject.ILibManObject2 != null)
				{
					lmi = ((PELTELOR.ElreVia.LibManObject.ILibManObject2)manObj).CreateManagedLibManItem(stName, nItemId);
				}
				else if (mlib != null)
				{
					lmi = manObj.CreateManagedLibManItem(mlib);
				}
				else
					return -1;
			}
			
			Debug.Assert(lmi != null);
			
			// Duplicates are detected by the object's own Contains on the freshly created item,
			// before anything is added.
			if (manObj.Contains(lmi))
			{
				string msg = string.Format(APEnvironment.Engine.ResourceManager.GetString(
					typeof(Strings), "ManagedLibraryAlreadyInserted"), stName);
				APEnvironment.Engine.MessageService.Warning(msg);
				return -1;
			}
			
			if (stNamespace != null)
				lmi.Namespace = stNamespace;
			
			attributes.WriteToItem(lmi);
			
			// Supplied parameter values overwrite matching keys in the item's current values;
			// other keys keep their values.
			if (parameterValues != null && lmi as ILibManItem3 != null)
			{
				var parameterValuesCurrent = ((ILibManItem3)lmi).GetParameterValues();
				foreach(var value in parameterValues)
				{
					parameterValuesCurrent[value.Key] = value.Value;
				}
			}
			
			manObj.Add(lmi);
			
			// Infos are refreshed before the tree node is added so the new node is shown with its
			// current state.
			UpdateLibraryInfos(false);
			
			_libraryTreeModel.AddItem(lmi.Id, true);

			Save(true);
			
			return lmi.Id;
		}

		/// <summary>
		/// Reads the identification from the stub's device property if it has one, otherwise loads
		/// the object; the no-simulation identification is preferred when available.
		/// </summary>
		private IDeviceIdentification GetDeviceIdentification(IMetaObjectStub mos)
		{
			foreach (IObjectProperty properties in mos.Properties)
			{
				if (properties as IDeviceProperty != null)
				{
					return ((IDeviceProperty)properties).DeviceIdentification;
				}
			}
			var mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
			if (mo.Object as IDeviceObject5 != null)
				return ((IDeviceObject5)mo.Object).DeviceIdentificationNoSimulation;
			else if (mo.Object as IDeviceObject != null)
				return ((IDeviceObject)mo.Object).DeviceIdentification;
			return null;
		}

		/// <summary>
		/// Starts with this object itself and walks up through parent guids, returning the first
		/// stub whose type is a device object, or null when the chain ends first.
		/// </summary>
		private IMetaObjectStub GetParentDeviceObject()
		{
			int projectHandle = this.ProjectHandle;
			Guid objectGuid = this.ObjectGuid;
			while (objectGuid != Guid.Empty)
			{
				var mo = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
				Debug.Assert(mo != null);
				if (typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(mo.ObjectType))
					return mo;
				objectGuid = mo.ParentObjectGuid;
			}
			return null;
		}

		public long[] AddUnmanagedLibraries(string[] paths, Guid projectConverterFactoryGuid)
		{
			var action = new AddUnmanagedLibrariesAction(this, paths, projectConverterFactoryGuid);
			return ExecuteAndRecordAction(action);
		}

		/// <summary>
		/// Returns the new id or -1; a non-empty converter guid creates a converted item instead of
		/// a plain unmanaged one.
		/// </summary>
		internal long DoAddUnmanagedLibrary(long nItemId, string stPath, Guid projectConverterFactoryGuid, string stNamespace, ExtendedLibManItemAttributes attributes)
		{
			if (stPath == null)
				throw new ArgumentNullException("stPath");
			
			var manObj = GetLibManObject(true);
			if (manObj == null)
				return -1;
			
			ILibManItem lmi;
			
			// Only ILibManObject2 can create an item under a given id; with nItemId -1, or an
			// older object, the overloads without an id are used.
			if (manObj as PELTELOR.ElreVia.LibManObject.ILibManObject2 != null && nItemId != -1)
			{
				if (projectConverterFactoryGuid == Guid.Empty )
				{
			          lmi = ((PELTELOR.ElreVia.LibManObject.ILibManObject2)manObj).CreateUnmanagedLibManItem(stPath, nItemId);
				}
				else
				{
					lmi = ((PELTELOR.ElreVia.LibManObject.ILibManObject2)manObj).CreateConvertedLibManItem(stPath, projectConverterFactoryGuid, nItemId);				
				}
			}
			else if (projectConverterFactoryGuid == Guid.Empty )
			{
				lmi = manObj.CreateUnmanagedLibManItem(stPath);
			}
			else
			{
				lmi = manObj.CreateConvertedLibManItem(stPath, projectConverterFactoryGuid);				
			}
			
			Debug.Assert(lmi != null);
			
			if (manObj.Contains(lmi))
			{
				string msg = string.Format(APEnvironment.Engine.ResourceManager.GetString(
					typeof(Strings), "UnmanagedLibraryAlreadyInserted"), stPath);
				APEnvironment.Engine.MessageService.Warning(msg);
				return -1;
			}
			
			if (stNamespace != null)
				lmi.Namespace = stNamespace;
			
			attributes.WriteToItem(lmi);
			
			manObj.Add(lmi);
			
			UpdateLibraryInfos(false);
			
			_libraryTreeModel.AddItem(lmi.Id, true);

			Save(true);
			
			return lmi.Id;
		}

		public long[] AddPlaceholderLibraries(string[] placeholderNames, string[] defaultResolutions, string[] namespaces)
		{
			var action = new AddPlaceholderLibrariesAction(this, placeholderNames, defaultResolutions, namespaces);
			return ExecuteAndRecordAction(action);
		}

		/// <summary>
		/// Both names are required; the default resolution must be a library the repository can
		/// find, otherwise an error is shown and -1 returned.
		/// </summary>
		internal long DoAddPlaceholderLibrary(long nItemId, string stPlaceholderName, string stDefaultResolution, Guid resolverGuid, string stNamespace, ExtendedLibManItemAttributes attributes)
		{
			if (stPlaceholderName == null)
				throw new ArgumentNullException("stPlaceholderName");
			
			if (stDefaultResolution == null)
				throw new ArgumentNullException("stDefaultResolution");
			
			var manObj = GetLibManObject(true);
			if (manObj == null)
				return -1;
			
			IManagedLibraryRepository rep;
			if (APEnvironment.ManagedLibraryMgr.FindLibrary(stDefaultResolution, out rep) == null)
			{
				string stMsg = string.Format(APEnvironment.Engine.ResourceManager.GetString(
					typeof(Strings), "ManagedLibraryNotFound"), stDefaultResolution);
				APEnvironment.Engine.MessageService.Error(stMsg);
				return -1;
			}
			
			ILibManItem lmi;
			
			// Placeholder items need ILibManObject3; older objects get an error message and -1.
			if (manObj as PELTELOR.ElreVia.LibManObject.ILibManObject3 != null)
			{
				var plmo = ((PELTELOR.ElreVia.LibManObject.ILibManObject3)manObj);
				lmi = plmo.CreatePlaceholderLibManItem(stPlaceholderName, stDefaultResolution, nItemId);
			}
			else
			{
				string stMsg = APEnvironment.Engine.ResourceManager.GetString(
					typeof(Strings), "PlaceholderLibrariesNotSupported");
				APEnvironment.Engine.MessageService.Error(stMsg);
				return -1;
			}
			
			Debug.Assert(lmi != null);
			
			// The resolver guid is set before the duplicate check, so it is part of the item that
			// Contains compares.
			if (lmi as IPlaceholderLibManItem2 != null)
				((IPlaceholderLibManItem2)lmi).ResolverGuid = resolverGuid;
			
			if (manObj.Contains(lmi))
			{
				string msg = string.Format(APEnvironment.Engine.ResourceManager.GetString(
					typeof(Strings), "PlaceholderLibraryAlreadyInserted"), stPlaceholderName);
				APEnvironment.Engine.MessageService.Warning(msg);
				return -1;
			}
			if (stNamespace != null)
				lmi.Namespace = stNamespace;
			
			attributes.WriteToItem(lmi);
			
			manObj.Add(lmi);
			
			UpdateLibraryInfos(false);
			
			_libraryTreeModel.AddItem(lmi.Id, true);

			Save(true);
			
			return lmi.Id;
		}

		/// <summary>
		/// Simplified mode edits exactly one top-level library; the full dialog accepts any number
		/// of them.
		/// </summary>
		public bool CanProperties
		{
			get
			{
				if (Common.EnableSimplifiedLibraryHandling)
					return this.SelectedTopLevelNodeCount == 1;
				else
					return this.SelectedTopLevelNodeCount > 0;
			}
		}

		public void Properties()
		{
			try
			{
				if (Common.EnableSimplifiedLibraryHandling)
				{
					// this is just a check
					var manObj = GetLibManObject(false);
					Debug.Assert(manObj != null);
					var blacklisted = Common.GetBlacklistedLibrariesForLibManObject(manObj);
					var selection = GetSelectedTopLevelNodes();
					Debug.Assert(selection != null);
					// Only managed items and placeholders with an effective resolution have a
					// library to show; any other item, or a blacklisted one, ends the method
					// without a dialog.
					ILibManItem lmi = selection.Count == 1 ? selection[0].Item : null;
					
					IManagedLibrary mil;
					if (lmi as IManagedLibManItem != null)
						mil = ((IManagedLibManItem)lmi).ManagedLibrary;
					else if (lmi as IPlaceholderLibManItem != null)
						mil = ((IPlaceholderLibManItem)lmi).EffectiveResolution;
					else
						mil = null;
					
					if (mil == null || Common.IsLibraryBlacklistedInDeviceDescr(mil.DisplayName, blacklisted))
						return;
					
					var dlg = new SimplePropertiesDialog();
					dlg.Initialize(mil.Title, mil.Version, mil.Company,
					               lmi.Namespace);
					
					if (dlg.ShowDialog(this) != DialogResult.OK)
						return;
					
					// The item is found again in the modifiable copy because the one read above
					// belongs to the read copy.
					manObj = GetLibManObject(true);
					if (manObj == null)
						return;
					try
					{
						// Groups the namespace change into one compound action; the Save in
						// finally then commits it after the action is closed.
						_undoMgr.BeginCompoundAction(string.Empty);
						
						lmi = manObj.Find(lmi.Id);
						Debug.Assert(lmi != null);
						
						if (lmi.Namespace != dlg.Namespace)
						{
							var action = new ChangeNamespaceAction(this, lmi.Id, dlg.Namespace);
							ExecuteAndRecordAction(action);
						}
					}
					finally
					{
						this._undoMgr.EndCompoundAction();
						Save(true);
					}
				}
				else
				{
					var manObj = GetLibManObject(false);
					Debug.Assert(manObj != null);
					var blacklisted = Common.GetBlacklistedLibrariesForLibManObject(manObj);
					var selection = GetSelectedTopLevelNodes();
					Debug.Assert(selection != null);
					var ids = new long[selection.Count];
					for (int i = 0; i < selection.Count; i++)
						ids[i] = selection[i].ItemId;
					
					var dlg = new PropertiesDialog();
					dlg.Initialize(manObj, ids, blacklisted);
					
					// Nothing is changed when the dialog is cancelled or reports no changes.
					if (dlg.ShowDialog(this) != DialogResult.OK || !dlg.HasChanges)
						return;
					
					manObj = GetLibManObject(true);
					if (manObj == null)
						return;
					
					try
					{
						_undoMgr.BeginCompoundAction(string.Empty);
						
						foreach (long id in ids)
						{
							ILibManItem lmi = manObj.Find(id);
							Debug.Assert(lmi != null);
							
							// An empty namespace in the dialog means "leave each item's namespace
							// as it is", which matters when several items with different
							// namespaces are selected.
							if (!string.IsNullOrEmpty(dlg.Namespace))
							{
								if (lmi.Namespace != dlg.Namespace)
								{
									var action = new ChangeNamespaceAction(this, lmi.Id, dlg.Namespace);
									ExecuteAndRecordAction(action);
								}
							}
							
							var newAttributes = ExtendedLibManItemAttributes.CreateFromItem(lmi);
							// Indeterminate means the selected items differed and the user left
							// the box alone, so that attribute keeps each item's own value.
							if (dlg.HideWhenReferencedAsDependency != CheckState.Indeterminate)
								newAttributes.HideWhenReferencedAsDependency = (dlg.HideWhenReferencedAsDependency == CheckState.Checked);
							if (dlg.PublishSymbolsInContainer != CheckState.Indeterminate)
								newAttributes.PublishSymbolsInContainer = (dlg.PublishSymbolsInContainer == CheckState.Checked);
							if (dlg.QualifiedAccessOnly != CheckState.Indeterminate)
								newAttributes.QualifiedOnly = (dlg.QualifiedAccessOnly == CheckState.Checked);
							if (dlg.Optional != CheckState.Indeterminate)
								newAttributes.Optional = (dlg.Optional == CheckState.Checked);
							var aaction = new ChangeExtendedAttributesAction(this, lmi.Id, newAttributes);
							ExecuteAndRecordAction(aaction);
							
							if (lmi as IManagedLibManItem != null)
							{
								string name;
								AbstractVersion version;
								string company;
								Common.ParseDisplayName(lmi.Name, out name, out version, out company);
								// Only the version is replaced in the display name. Example: "Foo,
								// 1.0 (X)" with dialog version "2.0" gives "Foo, 2.0 (X)", which
								// is then swapped in by a replace action.
								if (!string.IsNullOrEmpty(dlg.Version) && version.ToString() != dlg.Version)
								{
									string newDisplayName = string.Format("{0}, {1} ({2})", name, dlg.Version, company);
									var action = new ReplaceManagedLibraryAction(this, lmi.Id, newDisplayName);
									ExecuteAndRecordAction(action);
								}
							}
							else if (lmi as IPlaceholderLibManItem != null)
							{
								if (!string.IsNullOrEmpty(dlg.DefaultLibrary)
								    && ((IPlaceholderLibManItem)lmi).DefaultResolution != dlg.DefaultLibrary)
								{
									var action = new ChangeDefaultResolutionAction(this, lmi.Id, dlg.DefaultLibrary);
									ExecuteAndRecordAction(action);
								}
							}
						}
					}
					finally
					{
						this._undoMgr.EndCompoundAction();
						Save(true);
					}
				}
			}
			finally
			{
				// refocus for shortcuts
				_libraryTree.Focus();
				_libraryTree.Select();
			}
		}

		public bool CanExport
		{
			get { return this.SelectedTopLevelNodeCount == 1; }
		}

		/// <summary>
		/// Uses the first selected node, top-level or not; items without a resolvable managed
		/// library are not exported.
		/// </summary>
		public void Export()
		{
			var selection = GetSelectedNodes().FirstOrDefault();
			var lmi = selection != null ? selection.Item : null;
			IManagedLibrary lib;
			
			if (lmi as IManagedLibManItem != null)
				lib = ((IManagedLibManItem)lmi).ManagedLibrary;
			else if (lmi as IPlaceholderLibManItem != null)
				lib = ((IPlaceholderLibManItem)lmi).EffectiveResolution;
			else
				lib = null;
			
			if (lib == null)
				return;
			
			LibraryUIServices.Singleton.ExportLibrary(this, lib);
		}

		/// <summary>
		/// Reads the old namespace from the read copy first, then applies the new one to the
		/// modifiable copy; the old value is returned even if no modifiable copy could be obtained.
		/// </summary>
		internal string DoChangeNamespace(long nItemId, string stNamespace)
		{
			var manObj = this.GetLibManObject(false);
			Debug.Assert(manObj != null);
			var lmi = manObj.Find(nItemId);
			Debug.Assert(lmi != null);
			string oldNamespace = lmi.Namespace;

			manObj = GetLibManObject(true);
			if (manObj != null)
			{
				lmi = manObj.Find(nItemId);
				Debug.Assert(lmi != null);
				lmi.Namespace = stNamespace;
				_libraryTreeModel.ModifyItem(lmi.Id);
				Save(true);
			}
			return oldNamespace;
		}

		/// <summary>
		/// Captures the current attributes into the out parameter before writing the new ones, so
		/// the caller can restore them.
		/// </summary>
		internal void DoChangeExtendedAttributes(long nItemId, ExtendedLibManItemAttributes attributes, out ExtendedLibManItemAttributes oldAttributes)
		{
			var manObj = GetLibManObject(false);
			Debug.Assert(manObj != null);
			var lmi = manObj.Find(nItemId);
			oldAttributes = ExtendedLibManItemAttributes.CreateFromItem(lmi);
			
			manObj = GetLibManObject(true);
			if (manObj != null)
			{
				lmi = manObj.Find(nItemId);
				attributes.WriteToItem(lmi);
				Save(true);
			}
		}

		internal string DoChangeDefaultResolution(long nItemId, string stDefaultResolution)
		{
			var manObj = GetLibManObject(false);
			Debug.Assert(manObj != null);
			var lmi = manObj.Find(nItemId) as IPlaceholderLibManItem;
			Debug.Assert(lmi != null);
			string oldResolution = lmi.DefaultResolution;
			
			manObj = GetLibManObject(true);
			if (manObj != null)
			{
				lmi = manObj.Find(nItemId) as IPlaceholderLibManItem;
				Debug.Assert(lmi != null);
				((ILibManItem)lmi).Release();
				lmi.DefaultResolution = stDefaultResolution;
				((ILibManItem)lmi).Load();
				UpdateLibraryInfos(false);
				_libraryTreeModel.ModifyItem(((ILibManItem)lmi).Id);
				Save(true);
			}
			return oldResolution;
		}

		/// <summary>
		/// Visible for a single selected node whose library has no precompile context, i.e. is not
		/// available; items without a file reference qualify unless they are placeholders that need
		/// no resolution.
		/// </summary>
		public bool CanTryToReloadLibrary
		{
			get
			{
				var selection = GetSelectedNodes();
				Debug.Assert(selection != null);
				if (selection.Length != 1)
					return false;
				if (selection[0].Item == null)
					return false;
				if (selection[0].Item.FileReference == null)
				{
					// "library" without file reference
					var p = selection[0].Item as IPlaceholderLibManItem3;
					if (p != null && p.ResolutionNotRequired)
						return false;
					return true;
				}
				IPreCompileContext context;
				if (selection[0].Item as IManagedLibManItem != null
				    && ((IManagedLibManItem)selection[0].Item).ManagedLibrary != null)
				{
					context = Common.GetLibraryContext(((IManagedLibManItem)selection[0].Item)
					                                   .ManagedLibrary.DisplayName);
				}
				else if (selection[0].Item as IPlaceholderLibManItem != null
				         && ((IPlaceholderLibManItem)selection[0].Item).EffectiveResolution != null)
				{
					context = Common.GetLibraryContext(((IPlaceholderLibManItem)selection[0].Item)
					                                   .EffectiveResolution.DisplayName);
				}
				else
				{
					context = Common.GetLibraryContext(selection[0].Item.Name);
				}
				return context == null;
			}
		}

		/// <summary>
		/// Items without a file reference are reloaded directly, others update their file
		/// reference; failures are shown as error messages and leave the tree unchanged.
		/// </summary>
		public void TryToReloadLibrary()
		{
			var selection = GetSelectedNodes();
			Debug.Assert(selection != null);
            if (selection.Length == 1)
			{
            	try
            	{
            		if (selection[0].Item.FileReference == null)
					{
            			// the library is a "placeholder" library without file reference
						selection[0].Item.Load();
					}
					else
					{
						selection[0].Item.FileReference.Update();
					}
					UpdateLibraryInfos(false);
					_libraryTreeModel.ModifyItem(selection[0].ItemId);
					OnLibraryTreeSelectionChanged(this, EventArgs.Empty);
            	}
            	catch (Exception ex)
            	{
	                APEnvironment.Engine.MessageService.Error(ex.Message);
            	}
			}
		}

		private bool CanDelete
		{
			get	{ return this.SelectedTopLevelNodeCount > 0; }
		}

		/// <summary>
		/// Remove the selected top level libraries.
		/// </summary>
		private void Delete()
		{
			// Fetching the modifiable copy first aborts the delete when the object can't be
			// modified.
			if (GetLibManObject(true) == null)
				return;

			var selection = GetSelectedTopLevelNodes();
			Debug.Assert(selection != null);
			var itemIds = new long[selection.Count];
			for (int i = 0; i < selection.Count; i++)
				itemIds[i] = selection[i].ItemId;

			var action = new RemoveLibrariesAction(this, itemIds);
			ExecuteAndRecordAction(action);
		}

		/// <summary>
		/// Returns the removed item, or null when the object can't be modified or the user declines
		/// removing a system library (the prompt defaults to No).
		/// </summary>
		internal ILibManItem DoDelete(long nItemId)
		{
			var manObj = GetLibManObject(true);
			if (manObj == null)
				return null;
			var lmi = manObj.Find(nItemId);
			if (lmi.SystemLibrary)
			{
				string stMsg = string.Format(APEnvironment.Engine.ResourceManager.GetString(
					typeof(Strings), "PromptRemoveSystemLibrary"), lmi.Name);
				PromptResult resMsgBox = APEnvironment.Engine.MessageService.Prompt(
					stMsg, PromptChoice.YesNo, PromptResult.No);
				if (resMsgBox != PromptResult.Yes)
					return null;
			}
			
			manObj.Remove(nItemId);

			UpdateLibraryInfos(false);

			_libraryTreeModel.RemoveItem(nItemId);

			Save(true);
			return lmi;
		}

		internal bool CanPlaceholders
		{
			get
			{
				var lmo = this.GetLibManObject(false) as ILibManObject5;
				return lmo != null && lmo.PlaceholderRedirection != null;
			}
		}

		internal void Placeholders()
		{
			var dialog = new PlaceholderDialog2();
			dialog.Initialize(this);
			if (dialog.ShowDialog(this) == DialogResult.OK && dialog.ChangedPlaceholders.Any())
			{
				// Saves the new redirections before resolving dependent placeholders.
				Save(true);
				// When modifying placeholder redirections, all other placeholder resolutions
				// that are bound to the placeholder must also be updated,
				// except if they're optional libraries.
				foreach (
					var lmi in GetLibManObject(false).GetAllLibraries(false)
					.OfType<IPlaceholderLibManItem>()
					.Where(plmi => dialog.ChangedPlaceholders.Contains(plmi.PlaceholderName))
					.Select(plmi => ((ILibManItem)plmi).Id))
				{
					ResolveUnboundPlaceholdersRecursively(lmi, new HashSet<string>(), new HashSet<string>());
				}
				
				// Reload rebuilds the tree and clears undo history after the redirections changed.
				this.Reload();
			}
			
			// re-enable shortcuts
			_libraryTree.Focus();
			_libraryTree.Select();
		}

		/// <summary>
		/// Details need one top-level selection whose library has a file reference and is found in
		/// a repository; the same lookup is repeated in DisplayDetails.
		/// </summary>
		public bool CanDetails
		{
			get
			{
				if (this.SelectedTopLevelNodeCount != 1)
					return false;
				var selection = GetSelectedNodes();
				Debug.Assert(selection != null);
				if (selection.Length != 1)
					return false;
				if (selection[0].Item == null)
					return false;
				if (selection[0].Item.FileReference == null)
					return false;
				string displayName = null;
				if (selection[0].Item as IManagedLibManItem != null
				    && ((IManagedLibManItem)selection[0].Item).ManagedLibrary != null)
				{
					displayName = ((IManagedLibManItem)selection[0].Item)
						.ManagedLibrary.DisplayName;
				}
				else if (selection[0].Item as IPlaceholderLibManItem != null
				         && ((IPlaceholderLibManItem)selection[0].Item).EffectiveResolution != null)
				{
					displayName = ((IPlaceholderLibManItem)selection[0].Item)
						.EffectiveResolution.DisplayName;
				}
				if (string.IsNullOrEmpty(displayName))
					return false;
				
				IManagedLibraryRepository rep;
				var manLib = APEnvironment.ManagedLibraryMgr.FindLibrary(displayName, out rep);
				if (manLib == null || rep == null)
					return false;
				return true;
			}
		}

		/// <inheritdoc />
		public ILibManObject GetLibManObject(bool bToModify)
		{
			IMetaObject mo;
			if (bToModify)
				mo = this.GetObjectToModify();
			else
				mo = this.GetObjectToRead();
			
			if (mo == null)
				return null;
			
			return (ILibManObject)mo.Object;
		}
		
		/// <summary>
		/// Null stands for the built-in libraries tab; the setter does nothing unless SetObject
		/// created a tab control.
		/// </summary>
		public string SelectedExtensionPageIdentifier
		{
			get
			{
				var page = this.SelectedExtensionPage;
				if (page == null)
					return null;
				else
					return page.Identifier;
			}
			set
			{
				if (this.Controls.Count > 0 && this.Controls[0] as TabControl != null)
				{
					foreach (TabPage page in ((TabControl)this.Controls[0]).TabPages)
					{
						// && binds tighter than ||, so a tab matches either as an extension page
						// with this identifier, or as the null-tagged libraries tab when value is
						// null.
						if (page.Tag as ILibManEditorExtensionPage != null
						    && ((ILibManEditorExtensionPage)page.Tag).Identifier == value || page.Tag == null && value == null)
						{
							((TabControl)this.Controls[0]).SelectedTab = page;
							return;
						}
					}
				}
			}
		}

		private ILibManEditorExtensionPage SelectedExtensionPage
		{
			get
			{
				if (this.Controls.Count > 0 && this.Controls[0] as TabControl != null
				    && ((TabControl)this.Controls[0]).SelectedTab != null
				    && ((TabControl)this.Controls[0]).SelectedTab.Tag as ILibManEditorExtensionPage != null)
				{
					return (ILibManEditorExtensionPage)((TabControl)this.Controls[0]).SelectedTab.Tag;
				}
				else
					return null;
			}
		}
		
		/// <summary>
		/// Returns all selected tree nodes, nested ones included; while an extension tab is shown
		/// it returns an empty array instead.
		/// </summary>
		private LibraryTreeNode[] GetSelectedNodes()
		{
			if (this.SelectedExtensionPageIdentifier != null)
			{
				// We don't have any objects to select if an extension tab is active
				return new LibraryTreeNode[0];
			}
			LibraryTreeNode[] result = new LibraryTreeNode[_libraryTree.SelectedNodes.Count];
			for (int i = 0; i < _libraryTree.SelectedNodes.Count; i++ )
			{
				var viewNode = _libraryTree.SelectedNodes[i];
				var node = _libraryTree.GetModelNode(viewNode) as LibraryTreeNode;
				Debug.Assert(node != null);
				result[i] = node;
			}
			return result;
		}

		/// <summary>
		/// Only nodes without a parent count, since only top-level libraries can be edited or
		/// removed from here.
		/// </summary>
		internal IList<LibraryTreeNode> GetSelectedTopLevelNodes()
		{
			LList<LibraryTreeNode> result = new LList<LibraryTreeNode>();
			if (this.SelectedExtensionPageIdentifier == null)
			{
				foreach (var viewNode in _libraryTree.SelectedNodes)
				{
					var node = _libraryTree.GetModelNode(viewNode) as LibraryTreeNode;
					Debug.Assert(node != null);
					if (node.Parent == null)
					{
						result.Add(node);
					}
				}
			}
			return result;
		}

		private int SelectedTopLevelNodeCount
		{
			get
			{
				int result = 0;
				if (this.SelectedExtensionPageIdentifier == null)
				{
					foreach (var viewNode in _libraryTree.SelectedNodes)
					{
						var node = _libraryTree.GetModelNode(viewNode) as LibraryTreeNode;
						Debug.Assert(node != null);
						if (node.Parent == null)
						{
							result++;
						}
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Switches to the libraries tab and replaces the selection with the given ids; ids with no
		/// visible tree node are skipped and null just clears the selection.
		/// </summary>
		private void SetSelectedNodes(long[] itemIds)
		{
			try
			{
				this.SelectedExtensionPageIdentifier = null;
				_libraryTree.BeginUpdate();
				Debug.Assert(GetLibManObject(false) != null);

				_libraryTree.DeselectAll();
				if (itemIds != null)
				{
					foreach (var itemId in itemIds)
					{
						var node = _libraryTreeModel.FindNode(itemId);
						var viewNode = node != null ? _libraryTree.GetViewNode(node) : null;
						if (viewNode != null)
						{
							viewNode.Selected = true;
							viewNode.Focus(0);
							viewNode.EnsureVisible(0);
						}
					}
				}
			}
			finally
			{
				_libraryTree.EndUpdate();
			}
		}
		
		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Mirrors the subscriptions made in OnLoad and when a meta object is fetched; a new
			// delegate for the same target and method removes the earlier one.
			if (_metaObject != null && _metaObject.Object as ILibManObject != null)
				DetachEventHandlers((ILibManObject)_metaObject.Object);
			
			((IManagedLibraryManager8)APEnvironment.ManagedLibraryMgr).Installed -=
				new EventHandler<GlobalManagedLibraryEventArgs>(OnLibraryInstalled);
			((IManagedLibraryManager8)APEnvironment.ManagedLibraryMgr).Uninstalled -=
				new EventHandler<GlobalManagedLibraryEventArgs>(OnLibraryUninstalled);

            if (_projectStructure != null)
            {
				_projectStructure.Changed -= OnProjectStructureChanged;
                _projectStructure = null;
            }

			base.OnHandleDestroyed(e);
		}
		
		private void AttachEventHandlers(ILibManObject lmo)
		{
			Debug.Assert(lmo != null);
			lmo.ItemContentChanged += OnItemContentChanged;
		}
		private void DetachEventHandlers(ILibManObject lmo)
		{
			Debug.Assert(lmo != null);
			lmo.ItemContentChanged -= OnItemContentChanged;
		}
		
		/// <summary>
		/// Can an action on the object be undone?
		/// </summary>
		private bool CanUndo
		{
			get
			{
				return _undoMgr.CanUndo;
			}
		}

		/// <summary>
		/// Can an undone action on the object be restored?
		/// </summary>
		private bool CanRedo
		{
			get
			{
				return _undoMgr.CanRedo;
			}
		}

		/// <summary>
		/// Undo latest action.
		/// </summary>
		private void Undo()
		{
			if (GetLibManObject(true) != null)
			{
				try
				{
					_libraryTree.BeginUpdate();
					var sel = _undoMgr.Undo() as long[];
					SetSelectedNodes(sel);
				}
				finally
				{
					_libraryTree.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Redo latest undone action.
		/// </summary>
		private void Redo()
		{
			if (GetLibManObject(true) != null)
			{
				try
				{
					_libraryTree.BeginUpdate();
					var sel = _undoMgr.Redo() as long[];
					SetSelectedNodes(sel);
				}
				finally
				{
					_libraryTree.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Can content be cut to clip board?
		/// </summary>
		private bool CanCut
		{
			get
			{
				return this.CanCopy && this.CanDelete;
			}
		}

		/// <summary>
		/// Can content be copied to clip board?
		/// </summary>
		private bool CanCopy
		{
			get
			{
				return (this.SelectedExtensionPageIdentifier == null)
					&& _libraryTree.SelectedNodes.Count > 0;
			}
		}

		/// <summary>
		/// Private clipboard format name used by Copy, CanPaste and Paste to recognise library data
		/// placed by this editor.
		/// </summary>
		private static readonly string LIBMAN_CLIPBOARD_FORMAT = "{2BC0D0C9-9E9A-478d-8E0C-D8BD5002E134}";
		/// <summary>
		/// Can cliboard content be placed into editor?
		/// </summary>
		private bool CanPaste
		{
			get
			{
				var dataObject = Clipboard.GetDataObject();
				return dataObject != null && dataObject.GetDataPresent(LIBMAN_CLIPBOARD_FORMAT);
			}
		}

		/// <summary>
		/// Cut the selected libraries to the clipboard.
		/// </summary>
		private void Cut()
		{
			// Copy takes every selected node, but Delete removes only the top-level ones.
			Copy();

			Delete();
		}

		/// <summary>
		/// Copy the selected libraries to the clipboard.
		/// </summary>
		private void Copy()
		{
			// Nested nodes are copied too, serialised together with the top-level ones.
			var selection = GetSelectedNodes();
			Debug.Assert(selection != null);
			ILibManItem[] lmis = new ILibManItem[selection.Length];
			for (int i = 0; i < selection.Length; i++)
				lmis[i] = selection[i].Item;
			
			var bytes = Common.LibManItemsToByteArray(lmis);
			
			Clipboard.SetDataObject(new DataObject(LIBMAN_CLIPBOARD_FORMAT, bytes));
		}

		/// <summary>
		/// Add the libraries held in the clipboard.
		/// </summary>
		private void Paste()
		{
			// All re-added items form one compound action; an exception ends the loop silently,
			// items added before it remain, and the action is still closed and saved.
			try
			{
				_undoMgr.BeginCompoundAction(string.Empty);
				var dataObject = Clipboard.GetDataObject();
				var bytes = dataObject != null ? dataObject.GetData(LIBMAN_CLIPBOARD_FORMAT) as byte[] : null;
				var lmis = bytes != null ? Common.ByteArrayToLibManItems(bytes) : null;
				
				if (lmis != null)
				{
					foreach (var lmi in lmis)
					{
						if (lmi as IManagedLibManItem != null)
						{
							// Namespaces are passed as a one-element array holding null, so the
							// pasted item gets no namespace from the clipboard.
							AddManagedLibraries(new string[] { lmi.Name }, new string[1], false);
						}
						else if (lmi as IUnmanagedLibManItem != null)
						{
							AddUnmanagedLibraries(new string[] { ((IUnmanagedLibManItem)lmi).Path }, Guid.Empty);
						}
						else if (lmi as IConvertedLibManItem != null)
						{
							AddUnmanagedLibraries(new string[] { ((IConvertedLibManItem)lmi).Path },
						                      ((IConvertedLibManItem)lmi).ProjectConverterFactoryGuid);
						}
						else if (lmi as IPlaceholderLibManItem != null)
						{
							AddPlaceholderLibraries(new string[] { lmi.Name },
							                        new string[] { ((IPlaceholderLibManItem)lmi)
							                        		.DefaultResolution }, new string[1]);
						}
					}
				}
			}
			catch
			{
			}
			finally
			{
				_undoMgr.EndCompoundAction();
				Save(true);
			}
		}
		#endregion

		/// <summary>
		/// Standard command ids compared in CanExecuteStandardCommand and ExecuteStandardCommand.
		/// </summary>
		private static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		private static readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
		private static readonly Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
		private static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		private static readonly Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
		private static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		private static readonly Guid GUID_EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");
		private static readonly Guid GUID_EDITOBJECT = new Guid("{42F6ACB9-BD6E-42e7-94BB-6E2A03973B83}");
		
		/// <summary>
		/// Command ids handed to the command manager by the Add and Properties toolbar buttons.
		/// </summary>
		private static readonly Guid GUID_ADDMANAGEDLIBRARY = new Guid("{4F2952DF-747F-4c91-9F8D-46F87680FAA2}");
		private static readonly Guid GUID_PROPERTIES = new Guid("{074427AB-E05A-4680-92C4-86B069AE881C}");

		/// <summary>
		/// Recomputes every toolbar state from the current selection and refills the contents
		/// navigator; also called after reloads and item changes.
		/// </summary>
		private void OnLibraryTreeSelectionChanged(object sender, EventArgs e)
		{
			_propertiesButton.Enabled = this.CanProperties;
			_deleteButton.Enabled = this.CanDelete;
			_tryToReloadButton.Visible = this.CanTryToReloadLibrary;
			_repositoryButton.Visible = Common.EnableRepositoryDialog;
			_repositorySeparator.Visible = Common.EnableRepositoryDialog;
			_placeholdersButton.Visible = true;
			_placeholdersButton.Enabled = this.CanPlaceholders;
			_placeholdersSeparator.Visible = !Common.EnableSimplifiedLibraryHandling;
			_detailsButton.Enabled = this.CanDetails;

			_contentsControl.RefillNavigator(Guid.Empty);
		}

		private void OnItemContentChanged(object sender, LibManItemEventArgs e)
		{
			// Fired by the held meta object when an item's content changes; the item's node and
			// the toolbar are refreshed.
			UpdateLibraryInfos(false);
			_libraryTreeModel.ModifyItem(e.Item.Id);
			OnLibraryTreeSelectionChanged(this, EventArgs.Empty);
		}

		private void OnLibraryTreeMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				APEnvironment.Engine.Frame.DisplayContextMenu(
				    Guid.Empty, null, null, _libraryTree, new Point(e.X, e.Y));
			}
		}

		#region IPrintable Members

		public PELTELOR.ElreVia.Core.Printing.IPrintPainter CreatePrintPainter(long nPosition, int nLength)
		{
			return new LibManPrintPainter(this.GetLibManObject(false));
		}

		#endregion

		public void RefreshViews()
		{
			_contentsControl.RefreshViews(null);
		}

		/// <summary>
		/// Callback for the contents pane: the selected item from the read copy when exactly one
		/// node is selected, null otherwise.
		/// </summary>
		private ILibManItem LibManItemProvider()
		{
			var selection = GetSelectedNodes();
			if (selection != null && selection.Length == 1)
			{
				var manObj = GetLibManObject(false);
				Debug.Assert(manObj != null);
				return manObj.Find(selection[0].ItemId);
			}
			else
				return null;
		}
		
		/// <summary>
		/// Shows the repository details dialog for one selected library with a file reference;
		/// lookup failures only show the exception message.
		/// </summary>
		private void DisplayDetails()
		{
			var selection = GetSelectedNodes();
			Debug.Assert(selection != null);

			if (selection.Length == 1
			    && selection[0].Item.FileReference != null)
			{
				try
				{
					// library details
					string displayName = null;
					if (selection[0].Item as IManagedLibManItem != null
					    && ((IManagedLibManItem)selection[0].Item).ManagedLibrary != null)
					{
						displayName = ((IManagedLibManItem)selection[0].Item)
							.ManagedLibrary.DisplayName;
					}
					else if (selection[0].Item as IPlaceholderLibManItem != null
					         && ((IPlaceholderLibManItem)selection[0].Item).EffectiveResolution != null)
					{
						displayName = ((IPlaceholderLibManItem)selection[0].Item)
							.EffectiveResolution.DisplayName;
					}
					
					if (!string.IsNullOrEmpty(displayName))
					{
						IManagedLibraryRepository rep;
						var manLib = APEnvironment.ManagedLibraryMgr
							.FindLibrary(displayName, out rep);
						if (manLib != null && rep != null)
						{
							var dialog = new ManagedLibraryDetailsDialog();
							dialog.Initialize(manLib, rep, Guid.Empty);
							dialog.ShowDialog(this);
						}
					}
				}
				catch (Exception ex)
				{
					APEnvironment.Engine.MessageService.Error(ex.Message);
				}
			}
			// refocus for shortcuts
			_libraryTree.Focus();
			_libraryTree.Select();
		}
		
		/// <summary>
		/// Selects the tree node whose library display name matches the project's Id, then lets the
		/// contents pane select the object and take focus if it finds it.
		/// </summary>
		public void SelectObject(int projectHandle, Guid objectGuid)
		{
			var project = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
			if (project == null)
				return;
			
			var node = FindLibraryTreeNode(null, project.Id);
			if (node == null)
				return;
			
			var viewNode = _libraryTree.GetViewNode(node);
			if (viewNode != null)
			{
				viewNode.EnsureVisible(0);
				_libraryTree.DeselectAll();
				viewNode.Selected = true;
				viewNode.Focus(0);
				_libraryTree.Focus();
				_libraryTree.Select();
			}
			if (_contentsControl.SetSelectedObject(projectHandle, objectGuid))
			{
				_contentsControl.Focus();
				_contentsControl.Select();
			}
		}
		
		public void SelectObject(int projectHandle, Guid objectGuid, string variable)
		{
			this.SelectObject(projectHandle, objectGuid);
			_contentsControl.RefreshViews(variable);
		}
		
		/// <summary>
		/// Searches all children of one level before descending into any of them, so a match closer
		/// to the top wins; names compare ordinally, ignoring case.
		/// </summary>
		private LibraryTreeNode FindLibraryTreeNode(LibraryTreeNode parent, string displayName)
		{
			ITreeTableNode parentModelNode = parent ?? _libraryTreeModel.Sentinel;
			for (int i = 0; i < parentModelNode.ChildCount; i++)
			{
				var childTreeNode = parentModelNode.GetChild(i) as LibraryTreeNode;
				var id = childTreeNode != null ? childTreeNode.Item : null;
				
				IManagedLibrary library;
				
				if (id as IManagedLibManItem != null)
					library = ((IManagedLibManItem)id).ManagedLibrary;
				else if (id as IPlaceholderLibManItem != null)
					library = ((IPlaceholderLibManItem)id).EffectiveResolution;
				else
					library = null;
				
				if (library != null
				    && string.Equals(library.DisplayName, displayName, StringComparison.OrdinalIgnoreCase))
				{
					return childTreeNode;
				}
			}
			for (int i = 0; i < parentModelNode.ChildCount; i++)
			{
				var childTreeNode = parentModelNode.GetChild(i) as LibraryTreeNode;
				var match = FindLibraryTreeNode(childTreeNode, displayName);
				if (match != null)
				{
					return match;
				}
			}
			
			return null;
		}
		
		private void OnAddButtonClick(object sender, EventArgs e)
		{
			// Toolbar clicks act only when this editor is the view in front, compared via the
			// Equals override above.
			if (!object.Equals(APEnvironment.Engine.Frame.EditorViewInFront, this))
				return;
			
			try
			{
				Cursor = Cursors.WaitCursor;
				// Prefers routing through the command manager; without ICommandManager2 the
				// command is run directly from its own batch arguments, and none means the user
				// cancelled.
				if (APEnvironment.Engine.CommandManager as ICommandManager2 != null)
				{
					((ICommandManager2)APEnvironment.Engine.CommandManager)
						.ExecuteStandardCommand(GUID_ADDMANAGEDLIBRARY, false);
				}
				else
				{
					var cmd = new AddManagedLibraryCommand();
					var args = cmd.CreateBatchArguments();
					if (args != null)
						cmd.ExecuteBatch(args);
				}
			}
			catch (PELTELOR.ElreVia.UserManagement.PermissionNotGrantedException)
			{
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}
		
		private void OnDeleteButtonClick(object sender, EventArgs e)
		{
			if (!object.Equals(APEnvironment.Engine.Frame.EditorViewInFront, this))
				return;
			
			Delete();
		}
		
		private void OnPropertiesButtonClick(object sender, EventArgs e)
		{
			if (!object.Equals(APEnvironment.Engine.Frame.EditorViewInFront, this))
				return;
			
			try
			{
				if (APEnvironment.Engine.CommandManager as ICommandManager2 != null)
				{
					((ICommandManager2)APEnvironment.Engine.CommandManager)
						.ExecuteStandardCommand(GUID_PROPERTIES, false);
				}
				else
				{
					var cmd = new PropertiesCommand();
					var args = cmd.CreateBatchArguments();
					if (args != null)
						cmd.ExecuteBatch(args);
				}
			}
			catch (PELTELOR.ElreVia.UserManagement.PermissionNotGrantedException)
			{
			}
		}

		private void OnDetailsButtonClick(object sender, EventArgs e)
		{
			if (!object.Equals(APEnvironment.Engine.Frame.EditorViewInFront, this))
				return;
			
			DisplayDetails();
		}
		private void OnTryToReloadButtonClick(object sender, EventArgs e)
		{
			if (!object.Equals(APEnvironment.Engine.Frame.EditorViewInFront, this))
				return;
			
			TryToReloadLibrary();
		}
		private void OnPlaceholdersButtonClick(object sender, EventArgs e)
		{
			if (!object.Equals(APEnvironment.Engine.Frame.EditorViewInFront, this))
				return;
			
			Placeholders();
		}
		private void OnRepositoryButtonClick(object sender, EventArgs e)
		{
			var dlg = new LibraryRepositoryDialog();
			dlg.ShowDialog(APEnvironment.FrameForm);
			// refocus for shortcuts
			_libraryTree.Focus();
			_libraryTree.Select();
		}
		/// <summary>
		/// Collects each unavailable library that has a display name, once per distinct download
		/// item, offers them for download, and reloads afterwards so newly installed libraries show
		/// up.
		/// </summary>
		private void OnDownloadMissingLibrariesButtonClick(object sender, EventArgs e)
		{
			var fails = new LList<LibraryDownloadItem>();
			foreach (var info in _libraryTreeModel.LibraryInfos.Values)
			{
				if (info.State == LibraryState.Unavailable && info.DisplayName != null)
				{
					string companyName;
					AbstractVersion version;
					string name;
					if (Common.ParseDisplayName(info.DisplayName, out companyName,
					                            out version, out name))
					{
						var fail = new LibraryDownloadItem(companyName, version.ToString(), name);
						if (!fails.Contains(fail))
							fails.Add(fail);
					}
				}
			}
			var dialog = new LibraryDownloadDialog(fails.ToArray());
			dialog.ShowDialog(this);
			
			Reload();
		}
		
		/// <summary>
		/// Skips everything when the object no longer exists; otherwise the download button and its
		/// separator are shown only when some library is unavailable and downloading is supported.
		/// </summary>
		private void UpdateLibraryInfos(bool refreshTreeImmediately)
		{
			if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid))
			{
				bool hasUnavailables;
				_libraryTreeModel.UpdateLibraryInfos(refreshTreeImmediately, out hasUnavailables);
				if (OptionsHelper.LibraryDownloadNotSupported)
				{
					_downloadMissingLibrariesButton.Enabled = false;
					_downloadMissingLibrariesButton.Visible = false;
					_downloadSeparator.Visible = false;
				}
				else
				{
					_downloadMissingLibrariesButton.Enabled = hasUnavailables;
					_downloadMissingLibrariesButton.Visible = hasUnavailables;
					_downloadSeparator.Visible = hasUnavailables;
				}
			}
		}
		
		public INavigatorControl NavigatorControl
		{
			get { return _contentsControl.NavigatorControl; }
		}
		
		public Control LibraryTreeControl
		{
			get { return _libraryTree; }
		}

		/// <summary>
		/// For the library <paramref name="itemId"/>, all placeholders to which this library is bound
		/// get the matching library version found for the placeholder's name, if the library is unbound
		/// and if the library is not optional. This is repeated recursively.
		/// </summary>
		/// <param name="itemId">The library item for which to set the binding of unbound dependencies.</param>
		/// <param name="processedPlaceholders">The placeholders we have already encountered.</param>
		/// <param name="processedLibraryNames">The libraries we have already encountered.</param>
		public void ResolveUnboundPlaceholdersRecursively(long itemId, HashSet<string> processedPlaceholders, HashSet<string> processedLibraryNames)
		{
			// Each library name is processed once across the whole recursion, so cyclic
			// dependencies end.
			var item = GetLibManObject(false).Find(itemId);
			if (item != null && !processedLibraryNames.Contains(item.Name))
			{
				// Remember that we have encountered this library,
				// so we are not stuck in recursions.
				processedLibraryNames.Add(item.Name);
				if (item as ILibManItem2 != null)
					((ILibManItem2)item).TryLoad();
				else
				{
					try
					{
						// item.Load() could fail if the library could not be found
						// -> ignore, we will ignore the library and its children
						item.Load();
					}
					catch { }
				}
				
				// Dependencies are read after loading; a library that failed to load may return
				// none, which ends this branch.
				var dependencies = item.GetDependencies();
				if (dependencies != null)
				{
					foreach (var dependency in dependencies)
					{
						// Acts only on non-optional placeholders that are unresolved when
						// redirection is ignored, each placeholder name at most once.
						if (dependency as PELTELOR.ElreVia.LibManObject.IPlaceholderLibManItem4 != null
						    && string.IsNullOrEmpty(((PELTELOR.ElreVia.LibManObject.IPlaceholderLibManItem4)dependency)
						                            .EffectiveResolutionIgnoreRedirection)
						    && !ExtendedLibManItemAttributes.CreateFromItem(dependency).Optional)
						{
							string placeholderName = ((PELTELOR.ElreVia.LibManObject.IPlaceholderLibManItem)dependency).PlaceholderName;
							if (processedPlaceholders.Contains(placeholderName))
								continue;
							processedPlaceholders.Add(placeholderName);
							var candidates = Common.FindNewestCandidatesForPlaceholder(placeholderName);
							// A redirection is set only when exactly one newest candidate exists;
							// zero or several candidates leave the placeholder unbound.
							if (candidates != null && candidates.Length == 1)
							{
								try
								{
									// try to apply the candidate
									var lm = GetLibManObject(true) as ILibManObject5;
									if (lm != null)
									{
										lm.PlaceholderRedirection.SetRedirectedPlaceholderResolution(placeholderName,
										                                                             candidates[0]);
									}
								}
								finally
								{
									Save(true);
								}
							}
						}
						// Every dependency is visited recursively, whether or not a redirection
						// was set for it.
						ResolveUnboundPlaceholdersRecursively(dependency.Id, processedPlaceholders, processedLibraryNames);
					}
				}
			}
		}
	}
}
