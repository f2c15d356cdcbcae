/*
 * Hosts a visual editor in the lower split panel and a tabbed top panel holding an interface text
 * editor, a hotkeys editor and an element list editor. Most property-view, persistence, online and
 * key-handling members pass straight through to the inner VisualEditor. Selection, marking and
 * standard commands are routed by which pane has focus or which tab is selected, tracked in
 * _bTopPanelActive. The splitter layout is restored on load and stored per object guid when the
 * splitter moves or a tab is shown, except while it is collapsed for online mode. Reload relies on
 * the project handle and object guid that SetObject hands to the visual editor. Save sets a guard
 * that turns Select, Reload and nested Save calls into no-ops.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.ComponentModel;

using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualEditor.Hotkeys;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TextDocument;

using PELTELOR.ElreVia.Refactoring;

using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.VisualEditor
{
	[TypeGuid("{99A95778-BF27-435A-9CB5-D7435DE47C0B}")]
	[AssociatedOnlineHelpTopic("core.VisualEditor.Editor.chm::/core_visualeditor_editor_home.htm")]
	public class CompoundVisualEditor : UserControl, ICompoundVisualEditor, IPropertyViewModelProvider2, IGenericInterfaceExtensionProvider,
		IRefactoringCommandContext
	{
		/// <summary>
		/// Shared by every instance; it is given to the interface editor at construction and read
		/// again in GetRefactoringContext to reach the visual object's interface text.
		/// </summary>
		private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new VisualTextDocumentProvider();

		/// <summary>
		/// Passed to the hotkeys editor each time Reload finds an IAvailableHotkeysProvider among
		/// the target providers.
		/// </summary>
		private static readonly IHotkeysConfigurationProvider
			VISU_OBJECT_HOTKEYS_CONFIGPROVIDER = new VisualObjectHotkeyConfigurationProvider();
		/// <summary>
		/// Created through ComponentManager with an 'as' cast, so it may be null; Mark, Reload,
		/// SetObject and SetObjectDirect check it before use.
		/// </summary>
		private IIECTextEditor	_interfaceEditorView = null;
		private IHotkeysConfigurationEditor _hotKeysEditor = null;
		private IVisualElemListEditor _visualElemListEditor = null;
		private VisualEditor _visualEditor;
		/// <summary>
		/// Reentrancy guard, true only inside Save; while set, Select, Reload and a nested Save
		/// return at once.
		/// </summary>
		private bool _bDuringSave = false;
		/// <summary>
		/// Identifies the component created in the constructor; the three event methods delegate to
		/// it and throw NotImplementedException when creation yielded null.
		/// </summary>
		private static readonly Guid GUID_GENERICINTERFACEEXTENSIONPROVIDER = new Guid("{BB638AD5-B61D-4e5e-AF2A-C68E0100BFEB}");
		private IGenericInterfaceExtensionProvider
			_baseGenericInterfaceExtensionProvider = null;
		private ImageList _iconImages;
		private System.ComponentModel.IContainer components;
		private TabControl _tabTopPanel;
		private SplitContainerEx _splitContainer;
		/// <summary>
		/// Set when focus enters the tab control; cleared when the visual editor is entered or
		/// clicked, or when Select targets the visual editor. GetSelection reads the hotkeys editor
		/// only while it is true.
		/// </summary>
		private bool _bTopPanelActive = false;



		/// <summary>
		/// Takes the caret from the interface editor and finds the word under it in the interface
		/// text. It reports declIdentifier only when that word matches a signature variable,
		/// ignoring case. Example: a caret inside "nCount" in "nCount : INT;" gives "nCount". If
		/// the signature holds "NCOUNT", the result is ObjectGuid with description "NCOUNT", taken
		/// from OrgName.
		/// </summary>
		public RefactoringContextType GetRefactoringContext(out Guid signatureGuid, out string stDescription)
		{
			signatureGuid = Guid.Empty;
			stDescription = null;

			long nPosition = 0;
			int nLength = -1;

			_interfaceEditorView.GetSelection(out nPosition, out nLength);

			long nLineId = -1;
			short nColumn = -1;
			// The position packs a line id and a column; the line is looked up by id, not by
			// index.
			PositionHelper.SplitPosition(nPosition, out nLineId, out nColumn);
		
			IMetaObject metaobject = GetObjectToRead();
			if (metaobject == null)
				return RefactoringContextType.none;

			string text = null;
			
			ITextDocument textDocument = TEXT_DOCUMENT_PROVIDER.GetTextDocument(metaobject.Object);
			if(textDocument != null && !string.IsNullOrEmpty(textDocument.Text))
			{
				int line = textDocument.FindLineById(nLineId);
				string lineText = textDocument.GetLineText(line);
				int start = TextUtilities.FindWordStart(lineText, nColumn, null);
				// The start search runs from the caret column and the end search from one past it,
				// so the substring covers the whole identifier around the caret.
				int end = TextUtilities.FindWordEnd(lineText, nColumn + 1, null);
				text = lineText.Substring(start, end - start);
			}	
	
			// An empty document, or a caret outside any word, ends here with none and no signature
			// lookup.
			if(string.IsNullOrEmpty(text))
				return RefactoringContextType.none;

			IPreCompileContext context = null;
			ISignature signature = SystemInstances.LanguageModelMgr.FindSignature(ObjectGuid, out context);
			if(signature != null)
			{
				List<IVariable> variables = new List<IVariable>(signature.All);
				foreach(IVariable var in variables)
				{
					if(string.Equals(text, var.OrgName, StringComparison.OrdinalIgnoreCase))
					{
						signatureGuid = ObjectGuid;
						stDescription = var.OrgName;
						return RefactoringContextType.declIdentifier;
					}					
				}
			}
			
			return RefactoringContextType.none;
			
		}

		/// <summary>
		/// InitializeComponent must run first because the rest adds controls into the split
		/// container and tab control it creates. Tabs are added as Interface, Hotkeys, Element list
		/// with image indexes 0, 1, 2, matching the keys set in InitializeComponent. IsTabPageShown
		/// and ShowTopPanelEditor compare the tab index with the CompoundEditorTabPages value.
		/// </summary>
		public CompoundVisualEditor()
		{
			InitializeComponent();

			_baseGenericInterfaceExtensionProvider = ComponentManager.Singleton.CreateInstance(GUID_GENERICINTERFACEEXTENSIONPROVIDER)
				as IGenericInterfaceExtensionProvider;

			_visualEditor = new VisualEditor(this);
			_visualEditor.Dock = DockStyle.Fill;
			// Enter and Click share one handler, so clicking an already focused visual editor
			// still clears the top-panel flag.
			_visualEditor.Enter += new EventHandler(OnEnterVisualEditor);
			_visualEditor.Click += new EventHandler(OnEnterVisualEditor);
			_visualEditor.HotkeysReload += new EventHandler(OnVisualEditorHotkeysReload);
			_splitContainer.Panel2.Controls.Add(_visualEditor);

			_interfaceEditorView = ComponentManager.Singleton.CreateInstance(Guids.IECTextEditor) as IIECTextEditor;
			Debug.Assert(_interfaceEditorView != null);
			// SmallIcon and LargeIcon are read from _visualEditor, so it has to be constructed
			// before this call.
			_interfaceEditorView.Initialize(this, SmallIcon, LargeIcon,
				TEXT_DOCUMENT_PROVIDER, MonitoringMode.Off, false);
			_interfaceEditorView.Control.Dock = DockStyle.Fill;
			IIECTextEditor6 _textEditor6 = _interfaceEditorView as IIECTextEditor6;
			// Only editors that implement the newer interface get precompile errors hidden; others
			// keep their default.
			if (_textEditor6 != null)
				_textEditor6.ShowPrecompileErrors = false;

			_tabTopPanel.Enter += new EventHandler(OnEnterTopTab);

			// initialize interface editor	
			TabPage page = new TabPage();
			page.ImageIndex = 0;
			page.Text = Strings.VisualShowInterface_Name;
			page.Controls.Add(_interfaceEditorView.Control);
			// The Tag carries an access adapter; the standard-command methods and Reload find it
			// through ITabPageEditorAccess.
			page.Tag = new TabPageIViewEditorAccess(_interfaceEditorView);
			_tabTopPanel.TabPages.Add(page);

			// initialize hotkeys editor	
			_hotKeysEditor = new HotkeysEditor();
			_hotKeysEditor.Control.Dock = DockStyle.Fill;
			// Edits made in the hotkeys editor are reported to the visual editor through
			// HotkeysModified.
			_hotKeysEditor.ModificationDone += new EventHandler(OnHotKeysEditorModificationDone);
			page = new TabPage();
			page.ImageIndex = 1;
			page.Text = Strings.Hotkey_Configuration;
			page.Controls.Add(_hotKeysEditor.Control);         
			page.Tag = new TabPageHotKeyEditorAccess(_hotKeysEditor);
			_tabTopPanel.TabPages.Add(page);

			_visualElemListEditor = new VisualElemList.VisualElemListEditor();
			_visualElemListEditor.Control.Dock = DockStyle.Fill;      
			page = new TabPage();
			page.ImageIndex = 2;
			page.Text = Strings.Elementlist_Configuration;
			page.Controls.Add(_visualElemListEditor.Control);
			page.Tag = new TabPageVisualElemListEditorAccess(_visualElemListEditor);
			_tabTopPanel.TabPages.Add(page);
		}

		#region overrides to detect culture changes

		/// <summary>
		/// The subscription lasts only while a window handle exists, and OnHandleDestroyed removes
		/// it so the singleton drops its reference to this control.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			ComponentManager compMgr = ComponentManager.Singleton;
			compMgr.EffectiveCultureChanged += OnEffectiveCultureChanged;
			base.OnHandleCreated (e);
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			ComponentManager compMgr = ComponentManager.Singleton;
			compMgr.EffectiveCultureChanged -= OnEffectiveCultureChanged;
			base.OnHandleDestroyed (e);
		}

		#endregion // overrides

		#region event handlers

		/// <summary>
		/// A culture change closes the whole view instead of relabeling the tabs and editors.
		/// </summary>
		private void OnEffectiveCultureChanged(object sender, EventArgs e)
		{
			SystemInstances.Engine.Frame.CloseView(this);
		}

		#endregion // event handlers

		#region ICompoundVisualEditor	Members
		/// <summary>
		/// False whenever the top panel is minimized, whatever tab is selected.
		/// </summary>
		public bool IsTabPageShown(CompoundEditorTabPages tabPage)
		{
			return !_splitContainer.Panel1Minimized && _tabTopPanel.SelectedIndex == (int)tabPage;
		}

		public void HideTopPanel()
		{
			// don't save here because this is a temporary state
			if (!_splitContainer.Panel1Minimized)
				_splitContainer.MinimizePanel1();
		}

		/// <summary>
		/// Unlike HideTopPanel, this persists the layout: both panels are restored, the tab is
		/// selected, and the state is stored under the object guid.
		/// </summary>
		public void ShowTopPanelEditor(CompoundEditorTabPages tabPage)
		{
			_splitContainer.RestorePanels();
			_tabTopPanel.SelectedIndex = (int)tabPage;
			OptionHelper.StoreSplitContainerExState(_visualEditor.ObjectGuid, _splitContainer, _tabTopPanel);
		}

		public bool VisualEditorActive
		{
			get { return _visualEditor != null && _visualEditor.ContainsFocus; }
		}

		/// <summary>
		/// Two compound editors are equal when their inner visual editors are equal, and
		/// GetHashCode follows the same rule.
		/// </summary>
		public override bool Equals(object obj)
		{
			CompoundVisualEditor other = obj as CompoundVisualEditor;
			if (other == null)
				return false;

			return _visualEditor.Equals(other._visualEditor);
		}

		public override int GetHashCode()
		{
			Debug.Assert(_visualEditor != null);
			return _visualEditor.GetHashCode();
		}

		public IEditorView InterfaceEditorView
		{
			get	{ return _interfaceEditorView; }
		}

		public IVisualEditor VisualEditor
		{
			get	{ return _visualEditor; }
		}


		#endregion // ICompoundVisualEditor Members

		#region IPropertyViewModelProvider2 Members

		public IPropertyNode GetPropertyRootNode()
		{
			return _visualEditor.GetPropertyRootNode();
		}

		#endregion

		#region IPropertyViewModelProvider Members

		public string ProviderName
		{
			get
			{
				return _visualEditor.ProviderName;
			}
		}

		public IPropertyViewNode[] PropertyRootNodes
		{
			get { return _visualEditor.PropertyRootNodes; }
		}

		public IPropertyViewComparer PropertyComparer
		{
			get { return _visualEditor.PropertyComparer; }
		}

		public IPropertyViewFilter PropertyFilter
		{
			get { return _visualEditor.PropertyFilter; }
		}

		public event PropertyViewModelEventHandler ChangedProperties;

		private void DummyMethod()
		{
			PropertyViewModelEventHandler handler = ChangedProperties;
			if (handler != null)
				handler(this, null);
		}

		public bool ShowExpert
		{
			get	{	return _visualEditor.ShowExpert; }
		}

		public string CategoryFilter
		{
			get	{	return _visualEditor.CategoryFilter; }
			set { _visualEditor.CategoryFilter = value; }
		}

		public string DefaultCategory
		{
			get { return _visualEditor.DefaultCategory; }
		}

		#endregion

		#region IEditorView Members

		/// <summary>
		/// Hotkey positions sort before all other positions, and two hotkey positions are ordered
		/// by the hotkeys editor. Any other pair is ordered by the plain difference. Example: a
		/// hotkey position against a normal one gives -1. If either position object cannot be
		/// created, the difference is used directly.
		/// </summary>
		public int ComparePositions(long nPosition1, long nPosition2)
		{
			IVisualSourcePosition3 srcPosition1 = Common.CreateSourcePosition3();
			IVisualSourcePosition3 srcPosition2 = Common.CreateSourcePosition3();
			if (srcPosition1 != null && srcPosition2 != null)
			{
				srcPosition1.Position = nPosition1;
				srcPosition2.Position = nPosition2;

				if (srcPosition1.HotkeyPosition && !srcPosition2.HotkeyPosition)
					return -1;

				if (!srcPosition1.HotkeyPosition && srcPosition2.HotkeyPosition)
					return 1;

				if (srcPosition1.HotkeyPosition && srcPosition2.HotkeyPosition)
					return _hotKeysEditor.ComparePositions(nPosition1, nPosition2);
			}
			return (int)(nPosition1 - nPosition2);
		}

		/// <summary>
		/// The interface tab never supplies the selection here; without the hotkeys tab shown and
		/// focused, the visual editor answers.
		/// </summary>
		public void GetSelection(out long nPosition, out int nLength)
		{
			if (IsTabPageShown(CompoundEditorTabPages.Hotkeys) && _bTopPanelActive)
			{
				_hotKeysEditor.GetSelection(out nPosition, out nLength);
			}
			else
			{
				_visualEditor.GetSelection (out nPosition, out nLength);
			}
		}

		/// <summary>
		/// Decodes what kind of position this is and brings the matching editor forward. Any
		/// exception is swallowed, so a bad position leaves the view unchanged instead of failing
		/// the caller.
		/// </summary>
		public void Select(long nPosition, int nLength)
		{
			if (_bDuringSave)
				return;

			try
			{
				IVisualSourcePosition srcPosition = Common.CreateSourcePosition();
				IVisualSourcePosition3 srcPosition3 = srcPosition as IVisualSourcePosition3;
				srcPosition.Position = nPosition;

				if (srcPosition.VisuInputdefinition)
				{
					ShowTopPanelEditor(CompoundEditorTabPages.Interface);

					long nLine;
					short nColumn;
					PositionHelper.SplitPosition(nPosition, out nLine, out nColumn);
					nLength = 0; // this is because of the visu input position does not support length
					ITextDocument visDoc = (GetObjectToRead().Object as IVisualObject).Interface;
					if (visDoc != null)
					{
						// Bits 16 and up, masked to 20 bits, give a line index. It is turned into
						// the interface document's line id and recombined with the column, because
						// the interface editor addresses lines by id.
						var lineId = visDoc.GetLineId((int)((nPosition >> 16) & 0xFFFFF));
						long newnPosition = PositionHelper.CombinePosition(lineId, nColumn);
						_interfaceEditorView.Select(newnPosition, nLength);
					}
				}
				else if (srcPosition3 != null && srcPosition3.HotkeyPosition)
				{
					ShowTopPanelEditor(CompoundEditorTabPages.Hotkeys);
					_hotKeysEditor.Select(nPosition, nLength);
				}
				else
				{
					Debug.Assert(_visualEditor != null);
					// Cleared so that a later GetSelection reads from the visual editor.
					_bTopPanelActive = false;
					_visualEditor.Select(nPosition, nLength);
				}
			}
			catch
			{
			}
		}

		public void UnmarkAll(object tag)
		{
			_interfaceEditorView.UnmarkAll(tag);
			Debug.Assert(_visualEditor != null);// we can only mark if we have an object
			_visualEditor.UnmarkAll(tag);
		}

		public IEditor Editor
		{
			get { return this; }
		}

		public void Mark(long nPosition, int nLength, object tag)
		{
			// the interface editor may not exist (because it may have been empty on creation)
			if (_interfaceEditorView != null)
				_interfaceEditorView.Mark(nPosition, nLength, tag);

			Debug.Assert(_visualEditor != null);// we can only mark if we have an object
			_visualEditor.Mark(nPosition, nLength, tag);
		}

		/// <summary>
		/// A non-empty online application guid blocks every command. Otherwise the visual editor
		/// decides when it has focus or no tab is selected. If not, the selected tab's access
		/// adapter decides, and a tab without one yields false.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			Debug.Assert(_visualEditor != null);
			// When online no command can be executed
			if (_visualEditor.OnlineState.OnlineApplication != Guid.Empty)
				return false;

			// always send the command to the visual editor because it cannot delegate the command to
			// other special editors
			if (VisualEditorActive || _tabTopPanel.SelectedTab == null)
			{
				return _visualEditor.CanExecuteStandardCommand(commandGuid);
			}

			var access = _tabTopPanel.SelectedTab.Tag as ITabPageEditorAccess;
			return access != null && access.CanExecuteStandardCommand(commandGuid);
		}

		/// <summary>
		/// Only visible panes are listed: the tab panel drops out while the top panel is minimized.
		/// </summary>
		public System.Windows.Forms.Control[] Panes
		{
			get
			{
				if(_splitContainer.Panel1Minimized)
					return new Control[] {_visualEditor};
				return new Control[] {_tabTopPanel, _visualEditor};
			}
		}

		public System.Windows.Forms.Control Control
		{
			get { return this; }
		}

		public Icon LargeIcon
		{
			get { return _visualEditor.LargeIcon; }
		}

		public string Description
		{
			get { return _visualEditor.Description; }
		}

		public string Caption
		{
			get { return _visualEditor.Caption; }
		}

		public DockingPosition DefaultDockingPosition
		{
			get { return (DockingPosition.RelatedObject); }
		}

		/// <summary>
		/// Uses the same routing as CanExecuteStandardCommand; a selected tab whose Tag has no
		/// access adapter silently ignores the command.
		/// </summary>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			Debug.Assert(_visualEditor != null);// editor commands are only valid if we have an object
												// always send the command to the visual editor because it cannot delegate the command to 
												// other special editors

			if (VisualEditorActive || _tabTopPanel.SelectedTab == null)
			{
				_visualEditor.ExecuteStandardCommand(commandGuid);
			}
			else
			{
				// test if the selected tabpage implements the interface which allows executing
				// a standard command
				var access = _tabTopPanel.SelectedTab.Tag as ITabPageEditorAccess;
				if (access != null)
					access.ExecuteStandardCommand(commandGuid);
			}
		}

		public Icon SmallIcon
		{
			get { return _visualEditor.SmallIcon; }
		}

		public DockingPosition PossibleDockingPositions
		{
			get	{ return (DockingPosition.RelatedObject); }
		}

		#endregion

		#region IPersistableObject Members

		public IMetaObject GetObjectToRead()
		{
			return _visualEditor.GetObjectToRead();
		}

		public Guid ObjectGuid
		{
			get { return _visualEditor.ObjectGuid; }
		}

		/// <summary>
		/// Assigns fresh target providers to the visual editor before reloading it. It then reloads
		/// the interface editor and re-initializes the hotkeys and element list editors. Finally,
		/// for a target visu light, it strips every tab except the element list.
		/// </summary>
		public void Reload()
		{
			// ignore
			if (_bDuringSave)
				return;

			IAvailableTargetProvider[] providers = GetCurrentAvailableTargetProviders();
			Debug.Assert(providers != null);

			_visualEditor.AssignAvailableTargetProviders(providers);
			_visualEditor.Reload();

			if (_interfaceEditorView != null)
				_interfaceEditorView.Reload();

			foreach (IAvailableTargetProvider provider in providers)
			{
				// Every hotkeys provider re-initializes the same editor, so with several providers
				// the last one found is the one kept.
				if (provider is IAvailableHotkeysProvider)
					_hotKeysEditor.Initialize(this, VISU_OBJECT_HOTKEYS_CONFIGPROVIDER, (IAvailableHotkeysProvider)provider);
			}
			// The visual editor is cast to both interfaces directly, so a missing implementation
			// throws InvalidCastException rather than being skipped.
			_visualElemListEditor.Initialize((IVisualEditor)_visualEditor, (IVisualElemListProvider)_visualEditor);
			{
				bool isTargetVisuLight = false;
				ITargetVisuLight targetvisu = Utilities.TargetVisuLight;
				// init TargetVisu object
				if (targetvisu != null)
				{
					targetvisu.Initialize(this._visualEditor.ProjectHandle, this._visualEditor.ObjectGuid);
					if (targetvisu.IsTargetVisuLight())
					{
						isTargetVisuLight = true;
					}
					foreach (TabPage tabPage in _tabTopPanel.TabPages)
					{
						ITabPageEditorAccess access = tabPage.Tag as ITabPageEditorAccess;
						if (access != null)
						{
							// Tabs whose Tag has no access adapter are never removed, even for a
							// target visu light.
							if (isTargetVisuLight && !(access is TabPageVisualElemListEditorAccess))
							{
								_tabTopPanel.TabPages.Remove(tabPage);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Hands the object to both editors but does not assign target providers; Reload does that.
		/// </summary>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			if (_interfaceEditorView != null)
				_interfaceEditorView.SetObject(nProjectHandle, objectGuid);
			_visualEditor.SetObject (nProjectHandle, objectGuid);
		}

		/// <summary>
		/// Unlike SetObject, this assigns the target providers itself before the visual editor's
		/// direct set, passing bCopy on unchanged.
		/// </summary>
		internal void SetObjectDirect(int nProjectHandle, Guid objectGuid, bool bCopy)
		{
			if (_interfaceEditorView != null)
				_interfaceEditorView.SetObject(nProjectHandle, objectGuid);
			_visualEditor.SetObject (nProjectHandle, objectGuid);

			IAvailableTargetProvider[] providers = GetCurrentAvailableTargetProviders();
			Debug.Assert(providers != null);

			_visualEditor.AssignAvailableTargetProviders(providers);
			_visualEditor.SetObjectDirect(nProjectHandle, objectGuid, bCopy);
		}

		public int ProjectHandle
		{
			get	{	return _visualEditor.ProjectHandle;	}
		}

		/// <summary>
		/// The guard is cleared in finally, so an exception from DoSave does not leave Select and
		/// Reload disabled.
		/// </summary>
		public void Save(bool bCommit)
		{
			// ignore
			if (_bDuringSave)
				return;

			try
			{
				_bDuringSave = true;
				_visualEditor.DoSave(bCommit, this);
			}
			finally
			{
				_bDuringSave = false;
			}
		}

		public IMetaObject GetObjectToModify()
		{
			return _visualEditor.GetObjectToModify();
		}

		#endregion

		#region handlers for the splitcontainer

		/// <summary>
		/// Image keys 0 to 2 line up with the ImageIndex values given to the three tab pages in the
		/// constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompoundVisualEditor));
			this._iconImages = new System.Windows.Forms.ImageList(this.components);
			this._tabTopPanel = new System.Windows.Forms.TabControl();
			this._splitContainer = new PELTELOR.ElreVia.Controls.Controls.SplitContainerEx();
			((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
			this._splitContainer.Panel1.SuspendLayout();
			this._splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// _iconImages
			// 
			this._iconImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_iconImages.ImageStream")));
			this._iconImages.TransparentColor = System.Drawing.Color.Transparent;
			this._iconImages.Images.SetKeyName(0, "InterfaceEditor.ico");
			this._iconImages.Images.SetKeyName(1, "KeyboardUsageSmall.ico");
			this._iconImages.Images.SetKeyName(2, "ShowVisualElemListSmall.ico");
			// 
			// _tabTopPanel
			// 
			resources.ApplyResources(this._tabTopPanel, "_tabTopPanel");
			this._tabTopPanel.ImageList = this._iconImages;
			this._tabTopPanel.Name = "_tabTopPanel";
			this._tabTopPanel.SelectedIndex = 0;
			// 
			// _splitContainer
			// 
			resources.ApplyResources(this._splitContainer, "_splitContainer");
			this._splitContainer.Name = "_splitContainer";
			// 
			// _splitContainer.Panel1
			// 
			this._splitContainer.Panel1.Controls.Add(this._tabTopPanel);
			// 
			// CompoundVisualEditor
			// 
			this.Controls.Add(this._splitContainer);
			this.Name = "CompoundVisualEditor";
			resources.ApplyResources(this, "$this");
			this.Load += new System.EventHandler(this.OnLoad);
			this._splitContainer.Panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
			this._splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		#region handlers and helpers for hotkey editor

		/// <summary>
		/// The stored layout is restored before SplitterMoved is subscribed, so any splitter move
		/// caused by the restore is not written back.
		/// </summary>
		private void OnLoad(object sender, EventArgs e)
		{
			OptionHelper.RestoreSplitContainerExState(
				_visualEditor.ObjectGuid, _splitContainer,_tabTopPanel);
			_splitContainer.SplitterMoved += new SplitterEventHandler(OnSplitterMoved);
		}

		/// <summary>
		/// Skipped while MinimizePanel1WithoutStoring runs, so the collapsed online layout never
		/// replaces the stored one.
		/// </summary>
		private void OnSplitterMoved(object sender, SplitterEventArgs e)
		{
			if(!_dontStoreSplitterPosition)
				OptionHelper.StoreSplitContainerExState(
				_visualEditor.ObjectGuid, _splitContainer,_tabTopPanel);
		}

		private void OnVisualEditorHotkeysReload(object sender, EventArgs e)
		{
			_hotKeysEditor.Reload ();
		}

		private void OnHotKeysEditorModificationDone(object sender, EventArgs e)
		{
			_visualEditor.HotkeysModified();
		}

		private void OnEnterVisualEditor(object sender, EventArgs e)
		{
			_bTopPanelActive = false;
			if(!_visualEditor.Focused)
				_visualEditor.Focus();
		}

		private void OnEnterTopTab(object sender, EventArgs e)
		{
			_bTopPanelActive = true;
		}

		#endregion handlers and helpers for hotkey editor

		#endregion

		/// <summary>
		/// Built from the current ProjectHandle and ObjectGuid, which come from the visual editor,
		/// so the object must already be set.
		/// </summary>
		private IAvailableTargetProvider[] GetCurrentAvailableTargetProviders()
		{
			AvailableTargetProviderSearcher searcher = new AvailableTargetProviderSearcher(
				ProjectHandle, ObjectGuid);

			return searcher.GetCurrentTargetProviders();
		}

		#region IOnlineHandler Members

		/// <summary>
		/// The flag stays set only for the minimize itself; finally resets it even if the split
		/// container throws.
		/// </summary>
		private void MinimizePanel1WithoutStoring ()
		{
			try
			{
				_dontStoreSplitterPosition = true;
				if(!_splitContainer.Panel1Minimized)
					_splitContainer.MinimizePanel1();
			}
			finally
			{
				_dontStoreSplitterPosition = false;
			}
		}

		bool _dontStoreSplitterPosition = false;

		#endregion


		#region IOnlineHandler2 Members

		public bool SelectOnlineState(OnlineUI.IOnlineUIServices uiServices, out OnlineUI.OnlineState onlineState)
		{
			return _visualEditor.SelectOnlineState(uiServices, out onlineState);
		}

		/// <summary>
		/// Going online collapses the top panel without storing it. Going offline restores the
		/// layout stored for the object guid.
		/// </summary>
		public OnlineUI.OnlineState OnlineState
		{
			get {return _visualEditor.OnlineState; }
			set 
			{ 
				_visualEditor.OnlineState = value;
				if (_visualEditor.IsOnline())
					MinimizePanel1WithoutStoring ();
				else
					OptionHelper.RestoreSplitContainerExState(
						_visualEditor.ObjectGuid, _splitContainer,_tabTopPanel);
			}
		}
		#endregion

		public bool NotifyOnly()
		{
			return _visualEditor.NotifyOnly();
		}

		#region IGenericInterfaceExtensionProvider Members

		/// <summary>
		/// Delegates to the base provider when it exists; otherwise it throws, and DetachFromEvent
		/// and RaiseEvent do the same.
		/// </summary>
		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.AttachToEvent (stEvent, callback);
				return;
			}
			throw new NotImplementedException();
		}

		public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.DetachFromEvent (stEvent, callback);
				return;
			}
			throw new NotImplementedException();
		}

		public void RaiseEvent(string stEvent, XmlDocument eventData)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.RaiseEvent (stEvent, eventData);
				return;
			}
			throw new NotImplementedException();
		}

		/// <summary>
		/// Exactly the five names handled by CallFunction return true; the match is case-sensitive
		/// and null throws.
		/// </summary>
		public bool IsFunctionAvailable(string stFunction)
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");

			switch(stFunction)
			{
				case "DoNotSaveProvider":
					return true;
				case "GetExpansionType":
					return true;
				case "GetPersistenceGuid":
					return true;
				case "GetExpandedNodes":
					return true;
				case "SetExpandedNodes":
					return true;
			}

			return false;
		}

		/// <summary>
		/// Unknown names, and known names the visual editor does not support, return an empty
		/// Output element. DoNotSaveProvider always builds its own Output with a boolean, false by
		/// default. The other four pass the caller's document through to the visual editor and
		/// return its result unchanged.
		/// </summary>
		public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");
			if (functionData == null)
				throw new ArgumentNullException("functionData");

			XmlDocument result = new XmlDocument();
			result.AppendChild(result.CreateElement("Output"));

			IGenericInterfaceExtensionProvider visualEditorProvider = _visualEditor;

			switch(stFunction)
			{
				case "DoNotSaveProvider":
					bool doNotSaveProvider = false;
					if (_visualEditor != null && visualEditorProvider.IsFunctionAvailable("DoNotSaveProvider"))
					{
						XmlDocument docInput = new XmlDocument();
						docInput.AppendChild(docInput.CreateElement("Input"));
						XmlDocument docOutput = visualEditorProvider.CallFunction("DoNotSaveProvider", docInput);
						// XmlConvert.ToBoolean accepts "true", "false", "1" and "0", and throws
						// FormatException on other text.
						doNotSaveProvider = System.Xml.XmlConvert.ToBoolean(docOutput.DocumentElement.InnerText);
					}
					result.DocumentElement.InnerText = System.Xml.XmlConvert.ToString(doNotSaveProvider);
					break;
				case "GetExpansionType":
					if (_visualEditor != null && visualEditorProvider.IsFunctionAvailable("GetExpansionType"))
						return visualEditorProvider.CallFunction("GetExpansionType", functionData);
					break;
				case "GetPersistenceGuid":
					if (_visualEditor != null && visualEditorProvider.IsFunctionAvailable("GetPersistenceGuid"))
						return visualEditorProvider.CallFunction("GetPersistenceGuid", functionData);
					break;
				case "GetExpandedNodes":
					if (_visualEditor != null && visualEditorProvider.IsFunctionAvailable("GetExpandedNodes"))
						return visualEditorProvider.CallFunction("GetExpandedNodes", functionData);
					break;
				case "SetExpandedNodes":
					if (_visualEditor != null && visualEditorProvider.IsFunctionAvailable("SetExpandedNodes"))
						return visualEditorProvider.CallFunction("SetExpandedNodes", functionData);
					break;
			}

			return result;
		}

		#endregion

		#region IKeyHandlingView Members

		/// <summary>
		/// Key handling is forwarded only while the visual editor has focus; otherwise keys are
		/// reported as not handled.
		/// </summary>
		public bool InterceptKeys
		{
			get { return VisualEditorActive ? _visualEditor.InterceptKeys : false; }
		}

		public bool HandleKeyDown(KeyEventArgs key)
		{
			return VisualEditorActive ? _visualEditor.HandleKeyDown(key) : false;
		}

		public bool HandleKeyUp(KeyEventArgs key)
		{
			return VisualEditorActive ? _visualEditor.HandleKeyUp(key) : false;
		}

		#endregion

		#region IViewHasMovableSplitter Members

		/// <summary>
		/// Bottom means only the visual editor shows, Top means only the tab panel shows, and
		/// Middle shows both. The setter maps each value back to the matching split-container call
		/// and ignores any other value.
		/// </summary>
		public MovableSplitterPosition MovableSplitterPosition
		{
			get 
			{
				if (_splitContainer.Panel1Minimized)
					return MovableSplitterPosition.Bottom;
				if (_splitContainer.Panel2Minimized)
					return MovableSplitterPosition.Top;
				
				return MovableSplitterPosition.Middle;
			}
			set
			{
				switch(value)
				{
					case MovableSplitterPosition.Bottom:
						_splitContainer.MinimizePanel1 ();
						break;
					case MovableSplitterPosition.Top:
						_splitContainer.MinimizePanel2 ();
						break;
					case MovableSplitterPosition.Middle:
						_splitContainer.RestorePanels ();
						break;
				}
			}
		}

		#endregion
	}
}
