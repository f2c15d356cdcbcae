/*
 * Hosts a trace configuration editor: two tree-table views (one for the trace record and its
 * variables, one for diagrams and their axes), a settings panel, link labels and a shared context
 * menu. Each user action is turned into a call on a controller that implements
 * ITraceConfigDialogViewListener. The controller calls back through the
 * ITraceConfigDialogModelListener members to install table models, show or enable commands, fill
 * submenus and pick which settings control fills the panel. The constructor builds no child
 * controls, so Initialize must run before the control is shown or any handler fires. A nested
 * layout engine places every control by hand, scaled for display density, and restores the inner
 * splitter position stored for the trace.
 */
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Trace.Configuration.Common;
using PELTELOR.ElreVia.Trace.Configuration.TableModel;
using PELTELOR.ElreVia.TraceObject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace PELTELOR.ElreVia.Trace.Configuration
{
	/// <summary>
	/// Every forwarding member dereferences the controller field, which is set only in Initialize,
	/// so none of them may be used before that call.
	/// </summary>
	public class TraceConfigEditor : UserControl, ITraceConfigDialogModelListener
	{
		#region ...Variables...

		/// <summary>
		/// The controller that receives every user action; it also receives the four
		/// settings-control controllers through its constructor and Initialize.
		/// </summary>
		private ITraceConfigDialogViewListener _traceConfigDialogViewListener;
		/// <summary>
		/// Created once in the constructor and handed to both the record and the variable settings
		/// controllers, so both work with the same input category.
		/// </summary>
		private IInputAssistantCategory _catParams;
		/// <summary>
		/// Object guid of the trace being edited; it is the key under which the inner splitter
		/// position is stored and restored.
		/// </summary>
		private Guid _gdTrace;
		private bool _bFromController;
		/// <summary>
		/// Set only while the layout engine runs, so that splitter moves caused by restoring the
		/// stored position are not written back as a user change.
		/// </summary>
		private bool _bDuringLayouting;

		#endregion

		#region ...Controls...

		/// <summary>
		/// The five settings controls are created in Initialize and swapped into the settings panel
		/// by TraceNodeSelected according to the kind of the selected node.
		/// </summary>
		private Record.RecordSettingsControl _recordSettingsControl;
		private Variable.VariableSettingsControl _variableSettingsControl;
		private Appearance.AppearanceSettingsControl _appearanceSettingsControl;
		private Appearance.Axis.AxisSettingsControl _timeAxisSettingsControl;
		private Appearance.Axis.AxisSettingsControl _yAxisSettingsControl;
		private Label _divider;
		private TreeTableView _treeTableView;
		private TreeTableView _treeTableViewDiagrams;
		private LinkLabel _linkAddVariable;
		private LinkLabel _linkAddDiagram;
		private Panel _panelSettings;
		private LinkLabel _linkDeleteVariable;
		private LinkLabel _linkDeleteDiagram;
		private LinkLabel _linkResetAppearance;
		private TD.SandBar.MenuBar _menuBar;
		private TD.SandBar.MenuBarItem _contextMenu;
		private TD.SandBar.MenuButtonItem _menuButtonItemAddVariable;
		private TD.SandBar.MenuButtonItem _menuButtonItemAddNewVariable;
		private TD.SandBar.MenuButtonItem _menuButtonItemAddExistingVariable;
		private TD.SandBar.MenuButtonItem _menuButtonItemAssignToDiagram;
		private TD.SandBar.MenuButtonItem _menuButtonItemAddDiagram;
		private TD.SandBar.MenuButtonItem _menuButtonItemCut;
		private TD.SandBar.MenuButtonItem _menuButtonItemCopy;
		private TD.SandBar.MenuButtonItem _menuButtonItemPaste;
		private TD.SandBar.MenuButtonItem _menuButtonItemDelete;
		private TD.SandBar.MenuButtonItem _menuButtonItemEnabled;
		private ToolTip _tt;
		private IContainer components;
		private SplitContainer _splitContainerOuter;
		private SplitContainer _splitContainerInner;

		#endregion

		#region ...Layout...

		private TraceConfigDialogLayoutEngine _layoutEngine;

		#endregion

		#region ...Конструктор...
		public TraceConfigEditor()
		{
			// Runs before InitializeComponent, so the category exists by the time Initialize
			// passes it to the controllers.
			_catParams = ConfH.CreateParamInputCategory();
		}
		#endregion
		#region ...ITraceConfigDialogModelListener...

		/// <summary>
		/// Forwards to the controller; the ModifiedPacket property returns the same result.
		/// </summary>
		internal ITraceRecord6 GetModifiedPackage()
		{
			return _traceConfigDialogViewListener.GetModifiedPackage();
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components holds the tooltip; the settings controls are not added to it.
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TraceConfigEditor));
			this._divider = new System.Windows.Forms.Label();
			this._linkAddVariable = new System.Windows.Forms.LinkLabel();
			this._linkDeleteVariable = new System.Windows.Forms.LinkLabel();
			this._menuBar = new TD.SandBar.MenuBar();
			this._contextMenu = new TD.SandBar.MenuBarItem();
			this._treeTableViewDiagrams = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._tt = new System.Windows.Forms.ToolTip(this.components);
			this._panelSettings = new System.Windows.Forms.Panel();
			this._linkAddDiagram = new System.Windows.Forms.LinkLabel();
			this._linkDeleteDiagram = new System.Windows.Forms.LinkLabel();
			this._linkResetAppearance = new System.Windows.Forms.LinkLabel();
			this._splitContainerOuter = new System.Windows.Forms.SplitContainer();
			this._splitContainerInner = new System.Windows.Forms.SplitContainer();
			((System.ComponentModel.ISupportInitialize)(this._splitContainerOuter)).BeginInit();
			this._splitContainerOuter.Panel1.SuspendLayout();
			this._splitContainerOuter.Panel2.SuspendLayout();
			this._splitContainerOuter.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._splitContainerInner)).BeginInit();
			this._splitContainerInner.Panel1.SuspendLayout();
			this._splitContainerInner.Panel2.SuspendLayout();
			this._splitContainerInner.SuspendLayout();
			this.SuspendLayout();
			// 
			// _divider
			// 
			resources.ApplyResources(this._divider, "_divider");
			this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._divider.Name = "_divider";
			// 
			// _linkAddVariable
			// 
			resources.ApplyResources(this._linkAddVariable, "_linkAddVariable");
			this._linkAddVariable.Name = "_linkAddVariable";
			this._linkAddVariable.TabStop = true;
			this._linkAddVariable.UseCompatibleTextRendering = true;
			this._linkAddVariable.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkAddVariable_LinkClicked);
			// 
			// _linkDeleteVariable
			// 
			resources.ApplyResources(this._linkDeleteVariable, "_linkDeleteVariable");
			this._linkDeleteVariable.Name = "_linkDeleteVariable";
			this._linkDeleteVariable.TabStop = true;
			this._linkDeleteVariable.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkDeleteVariable_LinkClicked);
			// 
			// _menuBar
			// 
			this._menuBar.Guid = new System.Guid("079112fd-b55e-44ed-b74d-1406c4df02fb");
			this._menuBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this._contextMenu});
			resources.ApplyResources(this._menuBar, "_menuBar");
			this._menuBar.MdiButtonDisplay = TD.SandBar.MenuBar.MdiButtonDisplayMode.Never;
			this._menuBar.Name = "_menuBar";
			this._menuBar.OwnerForm = null;
			this._menuBar.SetSandBarMenu(this._menuBar, this._contextMenu);
			this._menuBar.ShowMdiSystemMenu = false;
			// 
			// _contextMenu
			// 
			resources.ApplyResources(this._contextMenu, "_contextMenu");
			this._contextMenu.BeforePopup += new TD.SandBar.MenuItemBase.BeforePopupEventHandler(this._contextMenu_BeforePopup);
			// 
			// _treeTableViewDiagrams
			// 
			this._treeTableViewDiagrams.AllowColumnReorder = false;
			resources.ApplyResources(this._treeTableViewDiagrams, "_treeTableViewDiagrams");
			this._treeTableViewDiagrams.AutoRestoreSelection = false;
			this._treeTableViewDiagrams.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableViewDiagrams.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._treeTableViewDiagrams.DoNotShrinkColumnsAutomatically = false;
			this._treeTableViewDiagrams.ForceFocusOnClick = false;
			this._treeTableViewDiagrams.GridLines = false;
			this._treeTableViewDiagrams.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._treeTableViewDiagrams.HideSelection = false;
			this._treeTableViewDiagrams.ImmediateEdit = false;
			this._treeTableViewDiagrams.Indent = 20;
			this._treeTableViewDiagrams.KeepColumnWidthsAdjusted = true;
			this._treeTableViewDiagrams.Model = null;
			this._treeTableViewDiagrams.MultiSelect = true;
			this._treeTableViewDiagrams.Name = "_treeTableViewDiagrams";
			this._treeTableViewDiagrams.NoSearchStrings = false;
			this._treeTableViewDiagrams.OnlyWhenFocused = false;
			this._treeTableViewDiagrams.OpenEditOnDblClk = false;
			this._treeTableViewDiagrams.ReadOnly = false;
			this._menuBar.SetSandBarMenu(this._treeTableViewDiagrams, this._contextMenu);
			this._treeTableViewDiagrams.Scrollable = true;
			this._treeTableViewDiagrams.ShowLines = true;
			this._treeTableViewDiagrams.ShowPlusMinus = true;
			this._treeTableViewDiagrams.ShowRootLines = true;
			this._treeTableViewDiagrams.ToggleOnDblClk = false;
			this._treeTableViewDiagrams.SelectionChanged += new System.EventHandler(this.OnTableViewSelectionChanged);
			this._treeTableViewDiagrams.NodeDrag += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewDragEventHandler(this.OnTreeTableViewNodeDrag);
			this._treeTableViewDiagrams.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
			this._treeTableViewDiagrams.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
			this._treeTableViewDiagrams.DragOver += new System.Windows.Forms.DragEventHandler(this.OnDragOver);
			this._treeTableViewDiagrams.GotFocus += new System.EventHandler(this.OnTreeTable_GotFocus);
			this._treeTableViewDiagrams.LostFocus += new System.EventHandler(this.OnTreeTable_LostFocus);
			// 
			// _treeTableView
			// 
			this._treeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.AutoRestoreSelection = false;
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._treeTableView.DoNotShrinkColumnsAutomatically = false;
			this._treeTableView.ForceFocusOnClick = false;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = false;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = true;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.NoSearchStrings = false;
			this._treeTableView.OnlyWhenFocused = false;
			this._treeTableView.OpenEditOnDblClk = false;
			this._treeTableView.ReadOnly = false;
			this._menuBar.SetSandBarMenu(this._treeTableView, this._contextMenu);
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = true;
			this._treeTableView.ShowPlusMinus = true;
			this._treeTableView.ShowRootLines = true;
			this._treeTableView.ToggleOnDblClk = false;
			this._treeTableView.SelectionChanged += new System.EventHandler(this.OnTableViewSelectionChanged);
			this._treeTableView.NodeDrag += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewDragEventHandler(this.OnTreeTableViewNodeDrag);
			this._treeTableView.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
			this._treeTableView.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
			this._treeTableView.DragOver += new System.Windows.Forms.DragEventHandler(this.OnDragOver);
			this._treeTableView.GotFocus += new System.EventHandler(this.OnTreeTable_GotFocus);
			this._treeTableView.LostFocus += new System.EventHandler(this.OnTreeTable_LostFocus);
			// 
			// _panelSettings
			// 
			resources.ApplyResources(this._panelSettings, "_panelSettings");
			this._panelSettings.Name = "_panelSettings";
			// 
			// _linkAddDiagram
			// 
			resources.ApplyResources(this._linkAddDiagram, "_linkAddDiagram");
			this._linkAddDiagram.Name = "_linkAddDiagram";
			this._linkAddDiagram.TabStop = true;
			this._linkAddDiagram.UseCompatibleTextRendering = true;
			this._linkAddDiagram.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkAddDiagram_LinkClicked);
			// 
			// _linkDeleteDiagram
			// 
			resources.ApplyResources(this._linkDeleteDiagram, "_linkDeleteDiagram");
			this._linkDeleteDiagram.Name = "_linkDeleteDiagram";
			this._linkDeleteDiagram.TabStop = true;
			this._linkDeleteDiagram.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkDeleteDiagram_LinkClicked);
			// 
			// _linkResetAppearance
			// 
			resources.ApplyResources(this._linkResetAppearance, "_linkResetAppearance");
			this._linkResetAppearance.Name = "_linkResetAppearance";
			this._linkResetAppearance.TabStop = true;
			this._linkResetAppearance.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkResetAppearance_LinkClicked);
			// 
			// _splitContainerOuter
			// 
			resources.ApplyResources(this._splitContainerOuter, "_splitContainerOuter");
			this._splitContainerOuter.Name = "_splitContainerOuter";
			// 
			// _splitContainerOuter.Panel1
			// 
			this._splitContainerOuter.Panel1.Controls.Add(this._splitContainerInner);
			// 
			// _splitContainerOuter.Panel2
			// 
			this._splitContainerOuter.Panel2.Controls.Add(this._panelSettings);
			// 
			// _splitContainerInner
			// 
			resources.ApplyResources(this._splitContainerInner, "_splitContainerInner");
			this._splitContainerInner.Name = "_splitContainerInner";
			// 
			// _splitContainerInner.Panel1
			// 
			this._splitContainerInner.Panel1.Controls.Add(this._treeTableView);
			// 
			// _splitContainerInner.Panel2
			// 
			this._splitContainerInner.Panel2.Controls.Add(this._treeTableViewDiagrams);
			// 
			// TraceConfigEditor
			// 
			this.Controls.Add(this._splitContainerOuter);
			this.Controls.Add(this._linkResetAppearance);
			this.Controls.Add(this._linkDeleteDiagram);
			this.Controls.Add(this._linkAddDiagram);
			this.Controls.Add(this._menuBar);
			this.Controls.Add(this._linkDeleteVariable);
			this.Controls.Add(this._linkAddVariable);
			this.Controls.Add(this._divider);
			resources.ApplyResources(this, "$this");
			this.MinimumSize = new System.Drawing.Size(760, 423);
			this.Name = "TraceConfigEditor";
			this._splitContainerOuter.Panel1.ResumeLayout(false);
			this._splitContainerOuter.Panel2.ResumeLayout(false);
			this._splitContainerOuter.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._splitContainerOuter)).EndInit();
			this._splitContainerOuter.ResumeLayout(false);
			this._splitContainerInner.Panel1.ResumeLayout(false);
			this._splitContainerInner.Panel1.PerformLayout();
			this._splitContainerInner.Panel2.ResumeLayout(false);
			this._splitContainerInner.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._splitContainerInner)).EndInit();
			this._splitContainerInner.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Losing focus resets the tracked view to Undefined, which the context menu then reports
		/// to the controller when it opens.
		/// </summary>
		private void OnTreeTable_LostFocus(object sender, EventArgs e)
		{
			_eTreetableviewHavingFocus = EditorPosition.Undefined;
		}

		/// <summary>
		/// Kept up to date by the GotFocus and LostFocus handlers and read only when the context
		/// menu is about to open.
		/// </summary>
		private EditorPosition _eTreetableviewHavingFocus;

		private void OnTreeTable_GotFocus(object sender, EventArgs e)
		{
			if (sender == _treeTableView)
			{
				_eTreetableviewHavingFocus = EditorPosition.TraceRecord;
				return;
			}
			if (sender == _treeTableViewDiagrams)
				_eTreetableviewHavingFocus = EditorPosition.Diagrams;
		}

		/// <summary>
		/// Builds the ten context-menu items and wires most of them; the AddExistingVariable and
		/// AssignToDiagram items get no handler here because their submenu entries are filled later
		/// by SetAssignableVariables and SetAssignableDiagrams, each entry carrying its own
		/// handler. The returned order is the order in which the items appear in the menu.
		/// </summary>
		private TD.SandBar.ToolbarItemBase[] CreateContextMenu()
		{
			_menuButtonItemAddVariable = new TD.SandBar.MenuButtonItem();
			_menuButtonItemAddNewVariable = new TD.SandBar.MenuButtonItem();
			_menuButtonItemAddExistingVariable = new TD.SandBar.MenuButtonItem();
			_menuButtonItemAssignToDiagram = new TD.SandBar.MenuButtonItem();
			_menuButtonItemAddDiagram = new TD.SandBar.MenuButtonItem();
			_menuButtonItemCut = new TD.SandBar.MenuButtonItem();
			_menuButtonItemCopy = new TD.SandBar.MenuButtonItem();
			_menuButtonItemPaste = new TD.SandBar.MenuButtonItem();
			_menuButtonItemDelete = new TD.SandBar.MenuButtonItem();
			_menuButtonItemEnabled = new TD.SandBar.MenuButtonItem();

			_menuButtonItemAddVariable.Text = Strings.MenuItemAddVariable;
			_menuButtonItemAddVariable.Activate += _menuButtonItemNewVariable_Activate;

			_menuButtonItemAddNewVariable.Text = Strings.MenuItemAddNewVariable;
			_menuButtonItemAddNewVariable.Activate += _menuButtonItemAddNewVariable_Activate;

			_menuButtonItemAddExistingVariable.Text = Strings.MenuItemAddExistingVariable;

			_menuButtonItemAddDiagram.Text = Strings.MenuItemAddDiagram;
			_menuButtonItemAddDiagram.Activate += _menuButtonItemNewDiagram_Activate;

			_menuButtonItemAssignToDiagram.Text = Strings.MenuItemAssignToDiagram;

			_menuButtonItemEnabled.Text = Strings.MenuItemEnabled;
			_menuButtonItemEnabled.Activate += _menuButtonItemEnabled_Activate;

			// BeginGroup starts a new group at Cut, which sets the clipboard commands apart from
			// the add and assign commands above.
			_menuButtonItemCut.BeginGroup = true;
			_menuButtonItemCut.Shortcut = Shortcut.CtrlX;
			_menuButtonItemCut.Text = Strings.MenuItemCut;
			_menuButtonItemCut.Activate += _menuButtonItemCut_Activate;

			_menuButtonItemCopy.Shortcut = Shortcut.CtrlC;
			_menuButtonItemCopy.Text = Strings.MenuItemCopy;
			_menuButtonItemCopy.Activate += _menuButtonItemCopy_Activate;

			_menuButtonItemPaste.Shortcut = Shortcut.CtrlV;
			_menuButtonItemPaste.Text = Strings.MenuItemPaste;
			_menuButtonItemPaste.Activate += _menuButtonItemPaste_Activate;

			_menuButtonItemDelete.Shortcut = Shortcut.Del;
			_menuButtonItemDelete.Text = Strings.MenuItemDelete;
			_menuButtonItemDelete.Activate += _menuButtonItemDelete_Activate;

			AssignIcon(_menuButtonItemAddVariable, @"AddSmall");
			AssignIcon(_menuButtonItemAddNewVariable, @"AddSmall");
			AssignIcon(_menuButtonItemAddDiagram, @"AddSmall");
			AssignIcon(_menuButtonItemCopy, @"EditCopy");
			AssignIcon(_menuButtonItemCut, @"EditCut");
			AssignIcon(_menuButtonItemPaste, @"EditPaste");
			AssignIcon(_menuButtonItemDelete, @"EditDelete");

			TD.SandBar.ToolbarItemBase[] menuBarItems = new TD.SandBar.ToolbarItemBase[] {
				_menuButtonItemAddVariable,
				_menuButtonItemAddNewVariable,
				_menuButtonItemAddExistingVariable,
				_menuButtonItemAddDiagram,
				_menuButtonItemAssignToDiagram,
				_menuButtonItemEnabled,
				_menuButtonItemCut,
				_menuButtonItemCopy,
				_menuButtonItemPaste,
				_menuButtonItemDelete
			};
			return menuBarItems;
		}

		/// <summary>
		/// Must be called once before the control is used: it builds the child controls, wires the
		/// handlers the designer code does not, creates the settings controls and their
		/// controllers, and finally creates and initializes the dialog controller. The menu items
		/// and settings controls are created before the dialog controller, so any callback it makes
		/// into SetVisible, SetEnabled or TraceNodeSelected finds them non-null.
		/// </summary>
		internal void Initialize(int iProjectHandle, Guid gdApplication, IMetaObject moTrace, ITraceRecord6 traceRecord, ITraceSettings traceSettings, ITraceEditor traceEditor, int iRefreshRateMillis, EditAction editAction)
		{
			InitializeComponent();

			// now we can hook up the event handlers
			_treeTableView.KeyDown += new KeyEventHandler(this.OnTreeTableView_KeyDown);
			_treeTableViewDiagrams.KeyDown += new KeyEventHandler(this.OnTreeTableView_KeyDown);
			// Only the inner splitter is watched; its position is what OnSplitterMoved stores and
			// the layout engine restores.
			_splitContainerInner.SplitterMoved += new SplitterEventHandler(this.OnSplitterMoved);

			_gdTrace = moTrace.ObjectGuid;

			_contextMenu.Items.AddRange(CreateContextMenu());
			_recordSettingsControl = new Record.RecordSettingsControl();
			_variableSettingsControl = new Variable.VariableSettingsControl();
			_appearanceSettingsControl = new Appearance.AppearanceSettingsControl();
			_timeAxisSettingsControl = new Appearance.Axis.AxisSettingsControl();
			_yAxisSettingsControl = new Appearance.Axis.AxisSettingsControl();

			//-- create controllers
			Record.IRecordSettingsControlViewListener recordSettingsControlListener = new Record.RecordSettingsControlController(_recordSettingsControl, iProjectHandle, gdApplication, moTrace, traceSettings, traceEditor, iRefreshRateMillis, _catParams);
			_recordSettingsControl.Controller = recordSettingsControlListener;

			// The variable controller is also given to the dialog controller's constructor, as are
			// the two axis controllers, while the record and appearance controllers reach it only
			// through Initialize.
			Variable.IVariableSettingsControlViewListener veriableSettingsControlListener = new Variable.VariableSettingsControlController(_variableSettingsControl, iProjectHandle, gdApplication, traceRecord, traceEditor, _catParams);
			_variableSettingsControl.Controller = veriableSettingsControlListener;

			Appearance.IAppearanceSettingsControlViewListener appearanceSettingsControlListener = new Appearance.AppearanceSettingsControlController(_appearanceSettingsControl, iProjectHandle);
			_appearanceSettingsControl.Controller = appearanceSettingsControlListener;

			Appearance.Axis.IAxisSettingsControlViewListener timeAxisSettingsControlListener = new Appearance.Axis.AxisSettingsControlController(_timeAxisSettingsControl, iProjectHandle);
			_timeAxisSettingsControl.Controller = timeAxisSettingsControlListener;

			Appearance.Axis.IAxisSettingsControlViewListener yAxisSettingsControlListener = new Appearance.Axis.AxisSettingsControlController(_yAxisSettingsControl, iProjectHandle);
			_yAxisSettingsControl.Controller = yAxisSettingsControlListener;

			_traceConfigDialogViewListener = new TraceConfigDialogController(this,
																			veriableSettingsControlListener,
																			timeAxisSettingsControlListener,
																			yAxisSettingsControlListener,
																			iProjectHandle,
																			gdApplication,
																			traceRecord,
																			traceEditor,
																			editAction);
			// The five controllers are passed in the same order they were created: record,
			// variable, appearance, time axis, Y axis.
			_traceConfigDialogViewListener.Initialize(recordSettingsControlListener,
													veriableSettingsControlListener,
													appearanceSettingsControlListener,
													timeAxisSettingsControlListener,
													yAxisSettingsControlListener);
		}

		/// <summary>
		/// For example, "EditCopy" loads "PELTELOR.ElreVia.Trace.Resources.EditCopy.ico". A null
		/// item is skipped.
		/// </summary>
		private void AssignIcon(TD.SandBar.MenuButtonItem menuItem, string stIconName)
		{
			if (null != menuItem)
				menuItem.Icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), string.Format("PELTELOR.ElreVia.Trace.Resources.{0}.ico", stIconName));
		}

		/// <summary>
		/// Maps a sender to the view it is; any other sender yields Undefined, which the callers
		/// pass on to the controller unchanged.
		/// </summary>
		private EditorPosition GetEditorPosition(object sender)
		{
			EditorPosition eWhichTreeTableView = EditorPosition.Undefined;
			if (_treeTableView == sender)
			{
				eWhichTreeTableView = EditorPosition.TraceRecord;
			}
			else if (_treeTableViewDiagrams == sender)
			{
				eWhichTreeTableView = EditorPosition.Diagrams;
			}
			return eWhichTreeTableView;
		}

		/// <summary>
		/// DragEventArgs carries screen coordinates, so each view converts them with PointToClient
		/// before hit-testing. The result is null when the cursor is over empty space, when the
		/// model node is not an ITraceNode, or when the position is Undefined.
		/// </summary>
		private ITraceNode GetTraceNodeDuringDrag(EditorPosition eInWhichTreeTableView, DragEventArgs e)
		{
			ITraceNode targetTraceNode = null;
			Point targetPosition = new Point(e.X, e.Y);
			TreeTableViewNode viewNode = null;
			switch (eInWhichTreeTableView)
			{
				case EditorPosition.TraceRecord:
					targetPosition = _treeTableView.PointToClient(targetPosition);
					viewNode = _treeTableView.GetNodeAt(targetPosition.X, targetPosition.Y);
					if (null != viewNode)
						targetTraceNode = _treeTableView.GetModelNode(viewNode) as ITraceNode;
					break;
				case EditorPosition.Diagrams:
					targetPosition = _treeTableViewDiagrams.PointToClient(targetPosition);
					viewNode = _treeTableViewDiagrams.GetNodeAt(targetPosition.X, targetPosition.Y);
					if (null != viewNode)
						targetTraceNode = _treeTableViewDiagrams.GetModelNode(viewNode) as ITraceNode;
					break;
			}
			return targetTraceNode;
		}
		#region ...EventHandler...

		private void OnbtOk_Click(object sender, EventArgs e)
		{
			_traceConfigDialogViewListener.SaveChanges();
		}

		/// <summary>
		/// The link handlers from here down only forward to the controller; adding a variable or a
		/// diagram passes null, exactly as the matching context-menu items do.
		/// </summary>
		private void OnLinkAddVariable_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			_traceConfigDialogViewListener.AddVariable(null);
		}

		private void OnLinkDeleteVariable_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			_traceConfigDialogViewListener.Delete();
		}

		private void OnLinkDeleteDiagram_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			_traceConfigDialogViewListener.DeleteDiagram(true);
		}

		private void OnLinkAddDiagram_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			_traceConfigDialogViewListener.AddDiagram(null);
		}

		private void OnLinkResetAppearance_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			_traceConfigDialogViewListener.ResetAppearance();
		}

		/// <summary>
		/// Selections made by the controller itself (under _bFromController) are not reported back,
		/// which avoids echoing the controller's own change to it.
		/// </summary>
		private void OnTableViewSelectionChanged(object sender, EventArgs e)
		{
			if (_bFromController)
				return;

			EditorPosition eInWhichTreeTableView = GetEditorPosition(sender);
			int countSelectedNodes = 0;
			// GetSelectedNode also clears the selection in the other view, so at most one view
			// reports a selection at a time.
			ITraceNode traceNode = GetSelectedNode(sender as TreeTableView, out countSelectedNodes);

			_traceConfigDialogViewListener.TraceNodeSelected(eInWhichTreeTableView, traceNode, countSelectedNodes);
		}

		/// <summary>
		/// The controller decides what is dragged and with which effects; a null data object means
		/// nothing is dragged.
		/// </summary>
		private void OnTreeTableViewNodeDrag(object sender, TreeTableViewDragEventArgs e)
		{
			EditorPosition eInWhichTreeTableView = GetEditorPosition(sender);
			DragDropEffects dragDropEffects = DragDropEffects.None;
			DataObject dragDropDataObject = _traceConfigDialogViewListener.BeginDrag(eInWhichTreeTableView, out dragDropEffects);
			if (null != dragDropDataObject)
			{
				_treeTableView.DoDragDrop(dragDropDataObject, dragDropEffects);
			}
		}

		/// <summary>
		/// On drop the target may be null when the cursor is over empty space; the controller
		/// receives it as is, with the data cast to TraceDragDropDataObject (null for any other
		/// data type).
		/// </summary>
		private void OnDragDrop(object sender, DragEventArgs e)
		{
			EditorPosition eInWhichTreeTableView = GetEditorPosition(sender);
			ITraceNode targetTraceNode = GetTraceNodeDuringDrag(eInWhichTreeTableView, e);
			_traceConfigDialogViewListener.EndDragDrop(eInWhichTreeTableView, targetTraceNode, e.Data as TraceDragDropDataObject);
		}

		/// <summary>
		/// DragEnter and DragOver compute the effect the same way, so the allowed effect is
		/// re-evaluated for the node under the cursor on every move.
		/// </summary>
		private void OnDragEnter(object sender, DragEventArgs e)
		{
			EditorPosition eInWhichTreeTableView = GetEditorPosition(sender);
			ITraceNode targetTraceNode = GetTraceNodeDuringDrag(eInWhichTreeTableView, e);
			e.Effect = _traceConfigDialogViewListener.GetDragDropEffects(eInWhichTreeTableView, targetTraceNode, e.Data as TraceDragDropDataObject);
		}

		private void OnDragOver(object sender, DragEventArgs e)
		{
			EditorPosition eInWhichTreeTableView = GetEditorPosition(sender);
			ITraceNode targetTraceNode = GetTraceNodeDuringDrag(eInWhichTreeTableView, e);
			e.Effect = _traceConfigDialogViewListener.GetDragDropEffects(eInWhichTreeTableView, targetTraceNode, e.Data as TraceDragDropDataObject);
		}

		/// <summary>
		/// Splitter moves during layout come from RestoreSplitContainerExState and are skipped;
		/// only moves outside layout are stored under the trace guid.
		/// </summary>
		private void OnSplitterMoved(object sender, SplitterEventArgs e)
		{
			if (_bDuringLayouting)
				return;

			OptionHelper.StoreSplitContainerExState(_gdTrace, _splitContainerInner);
		}

		/// <summary>
		/// The controller enables or disables the menu entries for the view that last had focus,
		/// just before the menu is shown.
		/// </summary>
		private void _contextMenu_BeforePopup(object sender, TD.SandBar.MenuPopupEventArgs e)
		{
			_traceConfigDialogViewListener.EnablePopupMenuEntries(_eTreetableviewHavingFocus);
		}

		private void OnTreeTableView_KeyDown(object sender, KeyEventArgs e)
		{
			EditorPosition eTreetablewViewHavingKeyHit = EditorPosition.Undefined;
			if (sender == _treeTableView)
			{
				eTreetablewViewHavingKeyHit = EditorPosition.TraceRecord;
			}
			else if (sender == _treeTableViewDiagrams)
			{
				eTreetablewViewHavingKeyHit = EditorPosition.Diagrams;
			}
			// Passes the key code and whether Ctrl was held; a sender that is neither view is
			// reported as Undefined.
			_traceConfigDialogViewListener.TreeTableViewKeyDown(eTreetablewViewHavingKeyHit, e.KeyCode, e.Control);
		}
		private void _menuButtonItemAddNewVariable_Activate(object sender, EventArgs e)
		{
			_traceConfigDialogViewListener.AddNewVariable();
		}

		/// <summary>
		/// Submenu entries built by SetAssignableDiagrams carry their diagram in Tag; entries
		/// without an ITraceDiagram tag are ignored.
		/// </summary>
		private void _menuButtonItemAssignDiagram_Activate(object sender, EventArgs e)
		{
			TD.SandBar.MenuButtonItem menuButton = sender as TD.SandBar.MenuButtonItem;
			if (null != menuButton)
			{
				ITraceDiagram assignableDiagram = menuButton.Tag as ITraceDiagram;
				if (null != assignableDiagram)
				{
					_traceConfigDialogViewListener.AssignDiagram(assignableDiagram);
				}
			}
		}

		/// <summary>
		/// Submenu entries built by SetAssignableVariables carry their variable in Tag; entries
		/// without an ITraceVariable tag are ignored.
		/// </summary>
		private void _menuButtonItemAddExistingVariable_Activate(object sender, EventArgs e)
		{
			TD.SandBar.MenuButtonItem menuButton = sender as TD.SandBar.MenuButtonItem;
			if (null != menuButton)
			{
				ITraceVariable assignableVariable = menuButton.Tag as ITraceVariable;
				if (null != assignableVariable)
				{
					_traceConfigDialogViewListener.AddExistingVariable(assignableVariable);
				}
			}
		}

		private void _menuButtonItemNewVariable_Activate(object sender, EventArgs e)
		{
			_traceConfigDialogViewListener.AddVariable(null);
		}

		private void _menuButtonItemNewDiagram_Activate(object sender, EventArgs e)
		{
			_traceConfigDialogViewListener.AddDiagram(null);
		}

		private void _menuButtonItemCut_Activate(object sender, EventArgs e)
		{
			_traceConfigDialogViewListener.Cut();
		}

		private void _menuButtonItemCopy_Activate(object sender, EventArgs e)
		{
			_traceConfigDialogViewListener.Copy();
		}

		private void _menuButtonItemPaste_Activate(object sender, EventArgs e)
		{
			_traceConfigDialogViewListener.Paste();
		}

		private void _menuButtonItemDelete_Activate(object sender, EventArgs e)
		{
			_traceConfigDialogViewListener.Delete();
		}

		/// <summary>
		/// The check mark is flipped first and the new state is sent, so an unchecked item sends
		/// true; TraceVariableSelected sets the mark from the controller's side.
		/// </summary>
		private void _menuButtonItemEnabled_Activate(object sender, EventArgs e)
		{
			_menuButtonItemEnabled.Checked = !_menuButtonItemEnabled.Checked;
			_traceConfigDialogViewListener.SetEnabled(_menuButtonItemEnabled.Checked);
		}

		/// <summary>
		/// Returns the model node of the first selected view node and the total count; with no view
		/// or no selection it returns null and a count of 0. For three selected rows the count is 3
		/// and only the first row's node is returned.
		/// </summary>
		private ITraceNode GetSelectedNode(TreeTableView treeTableView, out int iCountSelectedNodes)
		{
			iCountSelectedNodes = 0;
			if (null == treeTableView || 0 == treeTableView.SelectedNodes.Count)
				return null;

			SelectedTreeTableViewNodeCollection selectedNodes = treeTableView.SelectedNodes;
			iCountSelectedNodes = selectedNodes.Count;
			if (0 == iCountSelectedNodes)
				return null;

			// Clearing the other view keeps the selection in one view only, matching the single
			// node and count sent to the controller.
			if (_treeTableView == treeTableView)
				_treeTableViewDiagrams.DeselectAll();
			else
				_treeTableView.DeselectAll();

			TreeTableViewNode viewNode = (TreeTableViewNode)selectedNodes[0];
			return treeTableView.GetModelNode(viewNode) as ITraceNode;
		}
		#endregion
		#region ...ITraceConfigDialogModelListener...
		/// <summary>
		/// Positions not listed leave everything unchanged. AddVariable and AddDiagram toggle both
		/// the link and the menu item; the delete positions touch only their links.
		/// </summary>
		public void SetVisible(EditorPosition editorPosition, bool bVisible)
		{
			switch (editorPosition)
			{
				case EditorPosition.AddVariable:
					_linkAddVariable.Visible = bVisible;
					_menuButtonItemAddVariable.Visible = bVisible;
					break;
				case EditorPosition.AddNewVariable:
					_menuButtonItemAddNewVariable.Visible = bVisible;
					break;
				case EditorPosition.AddExistingVariable:
					_menuButtonItemAddExistingVariable.Visible = bVisible;
					break;
				case EditorPosition.AssignToDiagram:
					_menuButtonItemAssignToDiagram.Visible = bVisible;
					break;
				case EditorPosition.AddDiagram:
					_linkAddDiagram.Visible = bVisible;
					_menuButtonItemAddDiagram.Visible = bVisible;
					break;
				case EditorPosition.DeleteVariable:
					_linkDeleteVariable.Visible = bVisible;
					break;
				case EditorPosition.DeleteDiagram:
					_linkDeleteDiagram.Visible = bVisible;
					break;
			}
		}

		/// <summary>
		/// Delete and DeleteDiagram both drive the same Delete menu item, so whichever of the two
		/// is set last decides its state. Positions not listed are ignored.
		/// </summary>
		public void SetEnabled(EditorPosition editorPosition, bool bEnable)
		{
			switch (editorPosition)
			{
				case EditorPosition.AddVariable:
					_menuButtonItemAddVariable.Enabled = bEnable;
					break;
				case EditorPosition.Delete:
					_linkDeleteVariable.Enabled = bEnable;
					_menuButtonItemDelete.Enabled = bEnable;
					break;
				case EditorPosition.Cut:
					_menuButtonItemCut.Enabled = bEnable;
					break;
				case EditorPosition.Copy:
					_menuButtonItemCopy.Enabled = bEnable;
					break;
				case EditorPosition.Paste:
					_menuButtonItemPaste.Enabled = bEnable;
					break;
				case EditorPosition.AddDiagram:
					_menuButtonItemAddDiagram.Enabled = bEnable;
					break;
				case EditorPosition.DeleteDiagram:
					_linkDeleteDiagram.Enabled = bEnable;
					_menuButtonItemDelete.Enabled = bEnable;
					break;
				case EditorPosition.ResetAppearance:
					_linkResetAppearance.Enabled = bEnable;
					break;
				case EditorPosition.AssignToDiagram:
					_menuButtonItemAssignToDiagram.Enabled = bEnable;
					break;
				case EditorPosition.AddExistingVariable:
					_menuButtonItemAddExistingVariable.Enabled = bEnable;
					break;
			}
		}

		/// <summary>
		/// Reports the message through the environment's message service; the empty string and null
		/// are passed as the call's remaining arguments.
		/// </summary>
		public void ShowErrorMessage(string stErrorMessage)
		{
			var messageService = APEnvironment.MessageService;
			messageService.Error(stErrorMessage, string.Empty, null);
		}

		/// <summary>
		/// The model is given its view before it is installed, then the tree is fully expanded so
		/// the node to select has a view node. All of this runs inside BeginUpdate and EndUpdate.
		/// </summary>
		public void SetTableModel(RecordSetTreeTableModel tableModel, ITraceNode traceNode)
		{
			_bFromController = true;
			try
			{
				_treeTableView.BeginUpdate();
				try
				{
					tableModel.TreeTableView = _treeTableView;
					_treeTableView.Model = tableModel;
					_treeTableView.ExpandAll();
					//-- make selection
					TraceNodeSelected(EditorPosition.TraceRecord, traceNode);
				}
				finally
				{
					// TraceNodeSelected clears _bFromController in its own finally, so the flag is
					// already false from the selection onward, including during EndUpdate.
					_treeTableView.EndUpdate();
				}
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// Same sequence as the record overload but makes no selection, so the diagrams view is
		/// left without one.
		/// </summary>
		public void SetTableModel(TracePresentationTreeTableModel tableModel)
		{
			_bFromController = true;
			try
			{
				_treeTableViewDiagrams.BeginUpdate();
				try
				{
					tableModel.TreeTableView = _treeTableViewDiagrams;
					_treeTableViewDiagrams.Model = tableModel;
					_treeTableViewDiagrams.ExpandAll();
				}
				finally
				{
					_treeTableViewDiagrams.EndUpdate();
				}
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// Selects the node in the given view, then shows the matching settings control. Every
		/// exit, including the early returns, passes through both finally blocks, so layout is
		/// always resumed and _bFromController is always reset.
		/// </summary>
		public void TraceNodeSelected(EditorPosition eInWhichControl, ITraceNode selectedNode)
		{
			_bFromController = true;
			try
			{
				TreeTableView treeTableView = null;
				switch (eInWhichControl)
				{
					case EditorPosition.TraceRecord:
						treeTableView = _treeTableView;
						break;
					case EditorPosition.Diagrams:
						treeTableView = _treeTableViewDiagrams;
						break;

				}

				if (treeTableView != null)
				{
					// MultiSelect is switched off only for the assignment and restored in the
					// finally, so the view stays multi-select even if the lookup throws.
					treeTableView.MultiSelect = false;
					try
					{
						TreeTableViewNode viewNode = treeTableView.GetViewNode(selectedNode);
						if (viewNode != null)
						{
							viewNode.Selected = true;
						}
					}
					finally
					{
						treeTableView.MultiSelect = true;
					}
				}

				SuspendLayout();
				try
				{
					// A null node, or a node kind with no settings control, empties the panel.
					if (selectedNode == null)
					{
						_panelSettings.Controls.Clear();
						return;
					}

					UserControl control = null;
					switch (selectedNode.WhichNode)
					{
						case EKindOfNode.Record:
							control = _recordSettingsControl;
							break;
						case EKindOfNode.Variable:
							control = _variableSettingsControl;
							break;
						case EKindOfNode.Diagram:
							control = _appearanceSettingsControl;
							break;
						case EKindOfNode.TimeAxis:
							control = _timeAxisSettingsControl;
							break;
						case EKindOfNode.YAxis:
							control = _yAxisSettingsControl;
							break;
					}

					if (control == null)
					{
						_panelSettings.Controls.Clear();
						return;
					}

					// When the needed control is already shown the panel is neither cleared nor
					// resized.
					if (-1 < _panelSettings.Controls.IndexOf(control))
					{
						return;
					}

					_panelSettings.Controls.Clear();

					// The panel width is the editor width minus the record view width minus 50,
					// and its height is the outer splitter height minus 6; for an editor 900 wide
					// with a 300-wide view and a 400-high splitter that gives 550 by 394.
					Rectangle rectangle = new Rectangle(_panelSettings.Bounds.X,
														_panelSettings.Bounds.Y,
														Bounds.Width - _treeTableView.Bounds.Width - 50,
														_splitContainerOuter.Bounds.Height - 6);
					_panelSettings.Bounds = rectangle;
					control.Dock = DockStyle.Fill;
					_panelSettings.Controls.Add(control);
				}
				finally
				{
					ResumeLayout();
				}
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// Rebuilds the Assign to diagram submenu: one entry per diagram, showing its name and
		/// keeping the diagram in Tag. An empty collection leaves the submenu empty; a null
		/// collection throws in the foreach before the old entries are cleared.
		/// </summary>
		public void SetAssignableDiagrams(ICollection<ITraceDiagram> diagrams)
		{
			List<TD.SandBar.MenuButtonItem> menuAssignableDiagrams = new List<TD.SandBar.MenuButtonItem>();
			foreach (ITraceDiagram assignableDiagram in diagrams)
			{
				TD.SandBar.MenuButtonItem menuAssignableDiagram = new TD.SandBar.MenuButtonItem();
				menuAssignableDiagram.Text = assignableDiagram.Name;
				menuAssignableDiagram.Tag = assignableDiagram;
				menuAssignableDiagram.Activate += _menuButtonItemAssignDiagram_Activate;
				menuAssignableDiagrams.Add(menuAssignableDiagram);
			}
			_menuButtonItemAssignToDiagram.Items.Clear();
			_menuButtonItemAssignToDiagram.Items.AddRange(menuAssignableDiagrams.ToArray());
		}

		/// <summary>
		/// Rebuilds the Add existing variable submenu in the same way, with one entry per variable
		/// showing its variable name.
		/// </summary>
		public void SetAssignableVariables(ICollection<ITraceVariable> variables)
		{
			List<TD.SandBar.MenuButtonItem> menuAssignableVariables = new List<TD.SandBar.MenuButtonItem>();
			foreach (ITraceVariable assignableVariable in variables)
			{
				TD.SandBar.MenuButtonItem menuAssignableVariable = new TD.SandBar.MenuButtonItem();
				menuAssignableVariable.Text = assignableVariable.stVariableName;
				menuAssignableVariable.Tag = assignableVariable;
				menuAssignableVariable.Activate += _menuButtonItemAddExistingVariable_Activate;
				menuAssignableVariables.Add(menuAssignableVariable);
			}
			_menuButtonItemAddExistingVariable.Items.Clear();
			_menuButtonItemAddExistingVariable.Items.AddRange(menuAssignableVariables.ToArray());
		}

		/// <summary>
		/// Sets the Enabled check mark without raising the controller call that the menu handler
		/// makes.
		/// </summary>
		public void TraceVariableSelected(bool bEnabled)
		{
			_menuButtonItemEnabled.Checked = bEnabled;
		}

		public string GetOnlineHelpUrl()
		{
			return _traceConfigDialogViewListener.GetOnlineHelpUrl();
		}

		public ITraceRecord6 SaveChanges()
		{
			return _traceConfigDialogViewListener.SaveChanges();
		}
		#endregion
		#region ...Interface ITraceConfigDialog...
		/// <summary>
		/// Forwards the selection request to the controller without change.
		/// </summary>
		internal void Select(int nListEntry, InputPosition inputPosition, short sOffset, int nLength)
		{
			_traceConfigDialogViewListener.Select(nListEntry, inputPosition, sOffset, nLength);
		}

		/// <see cref="PELTELOR.ElreVia.Trace.Configuration.ITraceConfigDialogModelListener"/>
		public ITraceRecord6 ModifiedPacket
		{
			get { return _traceConfigDialogViewListener.GetModifiedPackage(); }
		}
		#endregion
		#region ...Ladeoptimierer...
		/// <summary>
		/// The engine is created lazily on first access and then reused.
		/// </summary>
		public override LayoutEngine LayoutEngine
		{
			get
			{
				if (_layoutEngine == null)
					_layoutEngine = new TraceConfigDialogLayoutEngine();
				return _layoutEngine;
			}
		}

		/// <summary>
		/// Places the controls by hand instead of with docking or anchoring. Each fixed distance is
		/// multiplied by a scale factor and truncated to int.
		/// </summary>
		private class TraceConfigDialogLayoutEngine : LayoutEngine
		{
			private float _fScaleFactorX;
			private float _fScaleFactorY;

			/// <summary>
			/// The scale factors are read once, when the engine is built, and then stay fixed for
			/// its lifetime.
			/// </summary>
			internal TraceConfigDialogLayoutEngine()
			{
				SizeF imms = Common.ScalingMeasuringForm.ScalingFactors;
				this._fScaleFactorX = imms.Width;
				this._fScaleFactorY = imms.Height;
			}

			/// <summary>
			/// For example, with a factor of 1.5, 130 becomes 195; with 1.25, 2 becomes 2, because
			/// the fraction is dropped.
			/// </summary>
			private int ScaleHorizontally(int iWidth)
			{
				return (int)(iWidth * _fScaleFactorX);
			}

			private int ScaleVertically(int iHeight)
			{
				return (int)(iHeight * _fScaleFactorY);
			}

			/// <summary>
			/// Runs on every layout pass of the editor; _bDuringLayouting is set for the whole pass
			/// and cleared in the finally.
			/// </summary>
			public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
			{
				TraceConfigEditor dlgTraceConfig = (TraceConfigEditor)container;
				try
				{
					dlgTraceConfig._bDuringLayouting = true;

					// The constructor does not build the child controls, so layout passes before
					// Initialize find these fields null and return without placing anything.
					if (dlgTraceConfig._splitContainerOuter == null || dlgTraceConfig._divider == null ||
						dlgTraceConfig._linkAddVariable == null || dlgTraceConfig._linkDeleteVariable == null)
						return true;

					int iWidthContainer = dlgTraceConfig.Bounds.Width;
					// The caption height is subtracted, so every vertical position below is
					// measured from that reduced height.
					int iHeightContainer = dlgTraceConfig.Bounds.Height - SystemInformation.CaptionHeight;

					int iHorizontalSpaceBetweenControls = ScaleHorizontally(2);
					int iHorizontalBevel = ScaleHorizontally(10);

					// Worked at scale 1.0 with a container 760 wide and a reduced height of 400:
					// the splitter area is 722 wide (760-19-19) and 325 high (400-9-66).
					int iTextVarWidth = ScaleHorizontally(130),
						iTextDiagramWidth = ScaleHorizontally(220),
						iControlHeight = ScaleVertically(15),
						iMarginLeft = ScaleHorizontally(19),
						iMarginRight = ScaleHorizontally(19),
						iMarginTop = ScaleVertically(9),
						iMarginBottom = ScaleVertically(66),
						iWidthForSplitter = iWidthContainer - iMarginRight - iMarginLeft,
						iHeightForSplitter = iHeightContainer - iMarginTop - iMarginBottom,
						iDistanceFromVarEntryToSplitter = ScaleVertically(38),
						iDistanceFromLinkEntryToSplitter = ScaleVertically(20),
						iHorizontalSpaceBetweenLinkLabels = ScaleHorizontally(10);

					dlgTraceConfig._splitContainerOuter.SetBounds(iMarginLeft, iMarginTop, iWidthForSplitter, iHeightForSplitter);
					// Restoring on every pass can move the splitter; OnSplitterMoved sees
					// _bDuringLayouting and does not store that move.
					OptionHelper.RestoreSplitContainerExState(dlgTraceConfig._gdTrace, dlgTraceConfig._splitContainerInner);

					Rectangle r;
					// The divider spans the width less 12 at scale 1.0 and sits 59 above the
					// reduced height, at Y 341 for a height of 400.
					r = dlgTraceConfig._divider.Bounds;
					r.Width = iWidthContainer - iHorizontalSpaceBetweenControls - iHorizontalBevel;
					r.Height = ScaleVertically(2);
					r.X = iHorizontalSpaceBetweenControls;
					r.Y = iHeightContainer - ScaleVertically(59);
					dlgTraceConfig._divider.Bounds = r;

					// With height 400 the add link is at Y 347 (400-38-15) and the delete link at
					// Y 365 (400-20-15); the diagram links use the same rows.
					r = dlgTraceConfig._linkAddVariable.Bounds;
					r.Width = iTextVarWidth;
					r.Height = iControlHeight;
					r.X = iMarginLeft;
					r.Y = iHeightContainer - iDistanceFromVarEntryToSplitter - iControlHeight;
					dlgTraceConfig._linkAddVariable.Bounds = r;

					r = dlgTraceConfig._linkDeleteVariable.Bounds;
					r.Width = iTextVarWidth;
					r.Height = iControlHeight;
					r.X = iMarginLeft;
					r.Y = iHeightContainer - iDistanceFromLinkEntryToSplitter - iControlHeight;
					dlgTraceConfig._linkDeleteVariable.Bounds = r;

					// The diagram links start one link width plus a gap to the right, at X 159
					// (19+130+10) at scale 1.0.
					r = dlgTraceConfig._linkAddDiagram.Bounds;
					r.Width = iTextVarWidth;
					r.Height = iControlHeight;
					r.X = iMarginLeft + iTextVarWidth + iHorizontalSpaceBetweenLinkLabels;
					r.Y = iHeightContainer - iDistanceFromVarEntryToSplitter - iControlHeight;
					dlgTraceConfig._linkAddDiagram.Bounds = r;

					r = dlgTraceConfig._linkDeleteDiagram.Bounds;
					r.Width = iTextVarWidth;
					r.Height = iControlHeight;
					r.X = iMarginLeft + iTextVarWidth + iHorizontalSpaceBetweenLinkLabels;
					r.Y = iHeightContainer - iDistanceFromLinkEntryToSplitter - iControlHeight;
					dlgTraceConfig._linkDeleteDiagram.Bounds = r;

					// The reset link sits on the add row after two link widths and two gaps, at X
					// 299 (19+260+20), and is wider, 220.
					r = dlgTraceConfig._linkResetAppearance.Bounds;
					r.Width = iTextDiagramWidth;
					r.Height = iControlHeight;
					r.X = iMarginLeft + (2 * iTextVarWidth) + (2 * iHorizontalSpaceBetweenLinkLabels);
					r.Y = iHeightContainer - iDistanceFromVarEntryToSplitter - iControlHeight;
					dlgTraceConfig._linkResetAppearance.Bounds = r;
				}
				finally
				{
					dlgTraceConfig._bDuringLayouting = false;
				}

				// False is returned after a full pass, true only on the early exit above.
				return false;
			}
		}
		#endregion
	}
}
