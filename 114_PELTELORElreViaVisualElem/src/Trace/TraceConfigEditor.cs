using TD.SandBar;
namespace PELTELOR.ElreVia.VisualElem.Trace {
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Windows.Forms.Layout;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.VisualElem.Trace.TableModel;
	using PELTELOR.ElreVia.VisualElem.Trace.Record;
	using PELTELOR.ElreVia.VisualElem.Trace.Variable;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.DataSourcesObject;

	/// <summary>
	/// This class is the view part of the Trace configuration dialog
	/// </summary>
	[TypeGuid("{3C7CC765-B8CE-4576-B785-BE34F3BAAF87}")]
	public class TraceConfigEditor : UserControl, ITraceConfigEditor2, IDisposable, ITraceConfigDialogModelListener2 {

		/// <summary>
		/// Receives every user action from this view; it is created in Initialize, so every handler
		/// and public method needs Initialize to have run first.
		/// </summary>
		private ITraceConfigDialogViewListener m_traceConfigDialogViewListener;
		private bool m_bUsable = false;
		/// <summary>
		/// True while the view changes the tree selection itself, so OnTableViewSelectionChanged
		/// does not pass that change back to the controller.
		/// </summary>
		private bool m_bFromController = false;
		// Data source handed over to the settings controllers
		private IDataSourceObject m_dataSource = null;

		#region Sub user controls
		private RecordSettingsControl m_recordSettingsControl = null;
		private VariableSettingsControl m_variableSettingsControl = null;
		#endregion Sub user controls

		#region Sub components and code necessary for designer
		private System.Windows.Forms.Label m_divider;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView m_treeTableView;
		private System.Windows.Forms.LinkLabel m_linkAddVariable;
		private System.Windows.Forms.Panel m_panelSettings;
		private System.Windows.Forms.LinkLabel m_linkDeleteVariable;
		private MenuBar m_menuBar;
		private TD.SandBar.MenuBarItem m_contextMenu;
		private TD.SandBar.MenuButtonItem m_menuButtonItemAddVariable;
		private TD.SandBar.MenuButtonItem m_menuButtonItemCut;
		private TD.SandBar.MenuButtonItem m_menuButtonItemCopy;
		private TD.SandBar.MenuButtonItem m_menuButtonItemPaste;
		private TD.SandBar.MenuButtonItem m_menuButtonItemDeleteVariable;
		private TD.SandBar.MenuButtonItem m_menuButtonItemExportConfiguration;
		private LayoutingPanel m_panelLayouting;
		private System.Windows.Forms.ToolTip m_tt;
		private TraceConfigDialogLayoutEngine m_layoutEngine;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion Sub components and code necessary for designer

		/// <summary>
		/// Constructor
		/// </summary>
		public TraceConfigEditor() {
		}

		/// <summary>
		/// Call this before Initialize: the data source is handed to the settings controllers only
		/// when they are built there.
		/// </summary>
		internal void SetDataSource(IDataSourceObject dataSource) {
			this.m_dataSource = dataSource;
		}

		internal ITraceMgrPacket GetModifiedPackage() {
			return this.m_traceConfigDialogViewListener.GetModifiedPackage();
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
				if (m_traceConfigDialogViewListener != null) {
					m_traceConfigDialogViewListener.BeforeClose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TraceConfigEditor));
			this.m_divider = new System.Windows.Forms.Label();
			this.m_treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.m_linkAddVariable = new System.Windows.Forms.LinkLabel();
			this.m_linkDeleteVariable = new System.Windows.Forms.LinkLabel();
			this.m_panelSettings = new System.Windows.Forms.Panel();
			this.m_menuBar = new TD.SandBar.MenuBar();
			this.m_contextMenu = new TD.SandBar.MenuBarItem();
			this.m_menuButtonItemAddVariable = new TD.SandBar.MenuButtonItem();
			this.m_menuButtonItemCut = new TD.SandBar.MenuButtonItem();
			this.m_menuButtonItemCopy = new TD.SandBar.MenuButtonItem();
			this.m_menuButtonItemPaste = new TD.SandBar.MenuButtonItem();
			this.m_menuButtonItemDeleteVariable = new TD.SandBar.MenuButtonItem();
			this.m_menuButtonItemExportConfiguration = new TD.SandBar.MenuButtonItem();
			this.m_panelLayouting = new PELTELOR.ElreVia.VisualElem.Trace.LayoutingPanel();
			this.m_tt = new System.Windows.Forms.ToolTip(this.components);
			this.m_panelLayouting.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_divider
			// 
			resources.ApplyResources(this.m_divider, "_divider");
			this.m_divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_divider.Name = "_divider";
			// 
			// m_treeTableView
			// 
			this.m_treeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this.m_treeTableView, "_treeTableView");
			this.m_treeTableView.AutoRestoreSelection = false;
			this.m_treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this.m_treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_treeTableView.DoNotShrinkColumnsAutomatically = false;
			this.m_treeTableView.ForceFocusOnClick = false;
			this.m_treeTableView.GridLines = false;
			this.m_treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.m_treeTableView.HideSelection = false;
			this.m_treeTableView.ImmediateEdit = false;
			this.m_treeTableView.Indent = 20;
			this.m_treeTableView.KeepColumnWidthsAdjusted = true;
			this.m_treeTableView.Model = null;
			this.m_treeTableView.MultiSelect = true;
			this.m_treeTableView.Name = "_treeTableView";
			this.m_treeTableView.NoSearchStrings = false;
			this.m_treeTableView.OnlyWhenFocused = false;
			this.m_treeTableView.OpenEditOnDblClk = false;
			this.m_treeTableView.ReadOnly = false;
			this.m_menuBar.SetSandBarMenu(this.m_treeTableView, this.m_contextMenu);
			this.m_treeTableView.Scrollable = true;
			this.m_treeTableView.ShowLines = true;
			this.m_treeTableView.ShowPlusMinus = true;
			this.m_treeTableView.ShowRootLines = true;
			this.m_treeTableView.ToggleOnDblClk = false;
			this.m_treeTableView.SelectionChanged += new System.EventHandler(this.OnTableViewSelectionChanged);
			// 
			// m_linkAddVariable
			// 
			resources.ApplyResources(this.m_linkAddVariable, "_linkAddVariable");
			this.m_linkAddVariable.Name = "_linkAddVariable";
			this.m_linkAddVariable.TabStop = true;
			this.m_linkAddVariable.UseCompatibleTextRendering = true;
			this.m_linkAddVariable.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkAddVariable_LinkClicked);
			// 
			// m_linkDeleteVariable
			// 
			resources.ApplyResources(this.m_linkDeleteVariable, "_linkDeleteVariable");
			this.m_linkDeleteVariable.Name = "_linkDeleteVariable";
			this.m_linkDeleteVariable.TabStop = true;
			this.m_linkDeleteVariable.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkDeleteVariable_LinkClicked);
			// 
			// m_panelSettings
			// 
			resources.ApplyResources(this.m_panelSettings, "_panelSettings");
			this.m_panelSettings.Name = "_panelSettings";
			// 
			// m_menuBar
			// 
			this.m_menuBar.Guid = new System.Guid("079112fd-b55e-44ed-b74d-1406c4df02fb");
			this.m_menuBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.m_contextMenu});
			resources.ApplyResources(this.m_menuBar, "_menuBar");
			this.m_menuBar.MdiButtonDisplay = TD.SandBar.MenuBar.MdiButtonDisplayMode.Never;
			this.m_menuBar.Name = "_menuBar";
			this.m_menuBar.OwnerForm = null;
			this.m_menuBar.SetSandBarMenu(this.m_menuBar, this.m_contextMenu);
			this.m_menuBar.ShowMdiSystemMenu = false;
			// 
			// m_contextMenu
			// 
			this.m_contextMenu.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.m_menuButtonItemAddVariable,
            this.m_menuButtonItemCut,
            this.m_menuButtonItemCopy,
            this.m_menuButtonItemPaste,
            this.m_menuButtonItemDeleteVariable,
            this.m_menuButtonItemExportConfiguration});
			resources.ApplyResources(this.m_contextMenu, "_contextMenu");
			this.m_contextMenu.BeforePopup += new TD.SandBar.MenuItemBase.BeforePopupEventHandler(this._contextMenu_BeforePopup);
			// 
			// m_menuButtonItemAddVariable
			// 
			resources.ApplyResources(this.m_menuButtonItemAddVariable, "_menuButtonItemAddVariable");
			this.m_menuButtonItemAddVariable.Activate += new System.EventHandler(this._menuButtonItemNewVariable_Activate);
			// 
			// m_menuButtonItemCut
			// 
			this.m_menuButtonItemCut.BeginGroup = true;
			resources.ApplyResources(this.m_menuButtonItemCut, "_menuButtonItemCut");
			this.m_menuButtonItemCut.Activate += new System.EventHandler(this._menuButtonItemCut_Activate);
			// 
			// m_menuButtonItemCopy
			// 
			resources.ApplyResources(this.m_menuButtonItemCopy, "_menuButtonItemCopy");
			this.m_menuButtonItemCopy.Activate += new System.EventHandler(this._menuButtonItemCopy_Activate);
			// 
			// m_menuButtonItemPaste
			// 
			resources.ApplyResources(this.m_menuButtonItemPaste, "_menuButtonItemPaste");
			this.m_menuButtonItemPaste.Activate += new System.EventHandler(this._menuButtonItemPaste_Activate);
			// 
			// m_menuButtonItemDeleteVariable
			// 
			resources.ApplyResources(this.m_menuButtonItemDeleteVariable, "_menuButtonItemDeleteVariable");
			this.m_menuButtonItemDeleteVariable.Activate += new System.EventHandler(this._menuButtonItemDeleteVariable_Activate);
			// 
			// m_menuButtonItemExportConfiguration
			// 
			this.m_menuButtonItemExportConfiguration.BeginGroup = true;
			resources.ApplyResources(this.m_menuButtonItemExportConfiguration, "_menuButtonItemExportConfiguration");
			this.m_menuButtonItemExportConfiguration.Activate += new System.EventHandler(this._menuButtonItemExportConfiguration_Activate);
			// 
			// m_panelLayouting
			// 
			resources.ApplyResources(this.m_panelLayouting, "_panelLayouting");
			this.m_panelLayouting.Controls.Add(this.m_panelSettings);
			this.m_panelLayouting.Controls.Add(this.m_treeTableView);
			this.m_panelLayouting.Name = "_panelLayouting";
			// 
			// TraceConfigEditor
			// 
			this.Controls.Add(this.m_panelLayouting);
			this.Controls.Add(this.m_menuBar);
			this.Controls.Add(this.m_linkDeleteVariable);
			this.Controls.Add(this.m_linkAddVariable);
			this.Controls.Add(this.m_divider);
			resources.ApplyResources(this, "$this");
			this.MinimumSize = new System.Drawing.Size(760, 543);
			this.Name = "TraceConfigEditor";
			this.m_panelLayouting.ResumeLayout(false);
			this.m_panelLayouting.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion Component Designer generated code

		#region ITraceConfigDialog implementation
		/// <summary>
		/// Initializes the view.
		/// </summary>
		/// <param name="iProjectHandle">The handle of the project</param>
		/// <param name="gdApplication">The GUID of the current application</param>
		/// <param name="traceMgrPacket">The TraceMgr data object</param>
		public void Initialize(int iProjectHandle, Guid gdApplication, ITraceMgrPacket traceMgrPacket) {
			// Short form for the trace dialog: no visualization, no trend storage configurator,
			// modal.
			Initialize(iProjectHandle, gdApplication, System.Guid.Empty,
						traceMgrPacket, ETraceMgrPacketConsumer.eVisuAndConfigDialog, null, true);
		}

		/// <summary>
		/// Initializes the view
		/// </summary>
		/// <param name="iProjectHandle">The handle of the project</param>
		/// <param name="gdApplication">The GUID of the current application</param>
		/// /// <param name="gdVisualization">The GUID of the current visualization</param>
		/// <param name="traceMgrPacket">The TraceMgr data object</param>
		/// <param name="eConsumer">The kind of the trace configuration dialog: eVisuAndConfigDialog if it is a trace configuration dialog, eTrendConfigDialog if it is a trend configuration dialog</param>
		/// <param name="trendStorageConfigurator">The data storage viewlistener</param>
		/// <param name="bModal">Determines if the dialog is modal or not</param>
		public void Initialize(int iProjectHandle, Guid gdApplication, Guid gdVisualization,
								ITraceMgrPacket traceMgrPacket, ETraceMgrPacketConsumer eConsumer,
								ITrendStorageConfigurator trendStorageConfigurator, bool bModal) {
			// The designer controls are built here, not in the constructor, so they stay null
			// until Initialize runs; the layout engine checks for that.
			InitializeComponent();
			// Attached after InitializeComponent because the tree view does not exist before it.
			this.m_treeTableView.KeyDown += new KeyEventHandler(this.OnTreeTableView_KeyDown);
			AssignIcon(m_menuButtonItemAddVariable, "AddSmall");
			AssignIcon(m_menuButtonItemCopy, "EditCopy");
			AssignIcon(m_menuButtonItemCut, "EditCut");
			AssignIcon(m_menuButtonItemPaste, "EditPaste");
			AssignIcon(m_menuButtonItemDeleteVariable, "EditDelete");
			AssignIcon(m_menuButtonItemExportConfiguration, "Export");

			this.m_recordSettingsControl = new RecordSettingsControl();

			this.m_variableSettingsControl = new VariableSettingsControl();

			// The settings controllers must exist before the dialog controller's Initialize, which
			// receives them.
			IRecordSettingsControlViewListener recordSettingsControlController
				= new RecordSettingsControlController(this.m_recordSettingsControl,
					iProjectHandle, gdApplication, gdVisualization,
					eConsumer, trendStorageConfigurator, this.m_dataSource);
			this.m_recordSettingsControl.Controller = recordSettingsControlController;

			IVariableSettingsControlViewListener variableSettingsControlController
				= new VariableSettingsControlController(this.m_variableSettingsControl,
					iProjectHandle, gdApplication, gdVisualization,
					eConsumer, traceMgrPacket, this.m_dataSource);
			this.m_variableSettingsControl.Controller = variableSettingsControlController;

			this.m_traceConfigDialogViewListener = new TraceConfigDialogController(this, iProjectHandle,
				gdApplication, gdVisualization, traceMgrPacket, eConsumer);

			// Initialize controller and view on viewlistener-level
			this.m_traceConfigDialogViewListener.Initialize(recordSettingsControlController,
				variableSettingsControlController, bModal);

			// Change text when used as trend configuration dialog
			if (ETraceMgrPacketConsumer.eTrendConfigDialog == eConsumer) {
				// Trend dialogs get their own title and tooltips; the trace dialog keeps the ones
				// from the resources.
				this.Text = Strings.TrendConfiguration_Title;
				m_tt.SetToolTip(this.m_linkAddVariable, PELTELOR.ElreVia.VisualElem.Trace.Strings.TrendAddVariableTooltip_Text);
				m_tt.SetToolTip(this.m_linkDeleteVariable, PELTELOR.ElreVia.VisualElem.Trace.Strings.TrendDeleteVariableTooltip_Text);
			}
		}
		#endregion ITraceConfigDialog implementation

		private void AssignIcon(MenuButtonItem menuItem, string stIconName) {
			if (menuItem != null) {
				menuItem.Icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType()
					, string.Format("PELTELOR.ElreVia.VisualElem.Resources.{0}.ico", stIconName));
			}
		}

		private void OnbtOk_Click(object sender, System.EventArgs e) {
			this.m_traceConfigDialogViewListener.SaveChanges();
		}

		private void OnLinkAddVariable_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			this.m_traceConfigDialogViewListener.AddVariable(null);
		}

		private void OnLinkDeleteVariable_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			this.m_traceConfigDialogViewListener.DeleteVariable();
		}

		private void OnTableViewSelectionChanged(object sender, System.EventArgs e) {
			// Only selection changes made by the user are reported. Changes made by SetTableModel
			// or TraceNodeSelected are not.
			if (!m_bFromController) {
				ITraceNode selectedTraceNode = this.GetSelectedNode();
				// Only the first selected node is passed, so the count is sent along to tell
				// single from multiple selection.
				this.m_traceConfigDialogViewListener.TraceNodeSelected(selectedTraceNode, m_treeTableView.SelectedNodes.Count);
			}
		}

		private void _contextMenu_BeforePopup(object sender, MenuPopupEventArgs e) {
			this.m_traceConfigDialogViewListener.EnablePopupMenuEntries();
		}

		private void OnTreeTableView_KeyDown(object sender, KeyEventArgs e) {
			this.m_traceConfigDialogViewListener.TreeTableViewKeyDown(e.KeyCode, e.Control);
		}

		private void _menuButtonItemNewVariable_Activate(object sender, System.EventArgs e) {
			this.m_traceConfigDialogViewListener.AddVariable(null);
		}

		private void _menuButtonItemCut_Activate(object sender, System.EventArgs e) {
			this.m_traceConfigDialogViewListener.CutVariable();
		}

		private void _menuButtonItemCopy_Activate(object sender, System.EventArgs e) {
			this.m_traceConfigDialogViewListener.CopyVariable();
		}

		private void _menuButtonItemPaste_Activate(object sender, System.EventArgs e) {
			this.m_traceConfigDialogViewListener.PasteVariable();
		}

		private void _menuButtonItemDeleteVariable_Activate(object sender, System.EventArgs e) {
			this.m_traceConfigDialogViewListener.DeleteVariable();
		}

		private void _menuButtonItemExportConfiguration_Activate(object sender, System.EventArgs e) {
			this.m_traceConfigDialogViewListener.ExportTraceConfiguration();
		}

		private ITraceNode GetSelectedNode() {
			// Returns null when nothing is selected; with several nodes selected, only the first
			// one counts.
			if (m_treeTableView.SelectedNodes.Count == 0) {
				return null;
			} else {
				TreeTableViewNode viewNode = m_treeTableView.SelectedNodes[0];
				return m_treeTableView.GetModelNode(viewNode) as ITraceNode;
			}
		}

		#region ITraceConfigEditor implementation
		/// <summary>
		/// Sets the enable/disable attribute of the 'popup menu'- and other toplevel-entries.
		/// Enabling takes places on popup-menu- and on editor-level.
		/// Disabling takes only places on popup-menu-level. Possibly enabled/disabled children of the menu-entry
		/// remain on their state.
		/// </summary>
		/// <param name="editorPosition">The param specifies, which popup menu entry or toolbar button must be set</param>
		/// <param name="bEnable">true to enable it, false to disable it.</param>
		public void SetEnabled(EditorPosition editorPosition, bool bEnable) {
			// Values not listed here are ignored. The add and delete entries switch both the link
			// label and the menu item.
			switch (editorPosition) {
			case EditorPosition.AddVariable:
				this.m_linkAddVariable.Enabled = bEnable;
				this.m_menuButtonItemAddVariable.Enabled = bEnable;
				break;
			case EditorPosition.DeleteVariable:
				this.m_linkDeleteVariable.Enabled = bEnable;
				this.m_menuButtonItemDeleteVariable.Enabled = bEnable;
				break;
			case EditorPosition.CutVariable:
				this.m_menuButtonItemCut.Enabled = bEnable;
				break;
			case EditorPosition.CopyVariable:
				this.m_menuButtonItemCopy.Enabled = bEnable;
				break;
			case EditorPosition.PasteVariable:
				this.m_menuButtonItemPaste.Enabled = bEnable;
				break;
			case EditorPosition.ExportTraceConfiguration:
				this.m_menuButtonItemExportConfiguration.Enabled = bEnable;
				break;
			}
		}

		/// <summary>
		/// Displays an error message.
		/// </summary>
		/// <param name="stErrorMessage">the message to display</param>
		public void ShowErrorMessage(string stErrorMessage) {
			APEnvironment.MessageService.Error(stErrorMessage, string.Empty, null);
		}

		/// <summary>
		/// Sets the table-model. This method is called by initializing the view or after import.
		/// </summary>
		/// <param name="tableModel">The RecordsetTreeTableModel, that holds all the trace configuration data</param>
		/// <param name="traceNode">The node to select at the end of the method</param>
		public void SetTableModel(RecordSetTreeTableModel tableModel, ITraceNode traceNode) {
			// Setting the model and expanding the tree change the selection; the flag keeps those
			// changes from reaching the controller.
			m_bFromController = true;
			try {
				// Inner try makes sure EndUpdate runs even if the selection throws, while the
				// outer try always resets the flag.
				this.m_treeTableView.BeginUpdate();
				try {
					this.m_treeTableView.Model = tableModel;
					this.m_treeTableView.ExpandAll();
					TraceNodeSelected(traceNode);
				} finally {
					this.m_treeTableView.EndUpdate();
				}
			} finally {
				m_bFromController = false;
			}
		}

		/// <summary>
		/// Performs the actions, that are necessary after a trace node is selected.
		/// </summary>
		/// <param name="selectedNode">The node, that was recently selected by the user</param>
		public void TraceNodeSelected(ITraceNode selectedNode) {
			TraceNodeSelected(selectedNode, EditAction.None);
		}

		/// <summary>
		/// Sets the flag, that determines, whether the dialog is 'usable' in the sense, in which the OK-Button can become enabled.
		/// This flag is controlled by the global flag, which determines, whether the project is writeable, i.e. whether the files
		/// can be changed. After change-authentication and after command protection, this method is called in order to make the
		/// dialog active or inactive.
		/// It is not allowed to call SetEnabled with having bUsable == false in the same time.
		/// </summary>
		/// <param name="bUsable">true, if OK-Button, delete-button and its toolbar-entry may be enabled.</param>
		public void SetDialogUsable(bool bUsable) {
			this.m_bUsable = bUsable;
		}

		/// <summary>
		/// Returns the filename to export
		/// </summary>
		/// <param name="stLastFilePath">The last file path</param>
		/// <returns>The current file path</returns>
		public string GetFilenameToExport(string stLastFilePath) {
			// Stays null when the user cancels, so callers must treat null as "do not export".
			string stFilenameToExport = null;
			using (SaveFileDialog exportFileDialog = new SaveFileDialog()) {
				// compose filter
				exportFileDialog.Filter =
					Strings.TraceFileFilterTrace_Text + "|" + Strings.TraceFileFilterTxt_Text;

				exportFileDialog.Title = Strings.TraceFileSaveExportTitle_Text;
				exportFileDialog.DefaultExt = "trace";
				exportFileDialog.CheckFileExists = false;

				// Without a previous path, the dialog starts in the user's documents folder.
				if (stLastFilePath == null) {
					exportFileDialog.InitialDirectory
						= Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				} else {
					string stLastFileExtension = System.IO.Path.GetExtension(stLastFilePath);
					// The extension check is case-sensitive; any other extension only proposes the
					// folder of the last file, not its name.
					if (stLastFileExtension == ".trace") {
						// set last used filename as proposed filename
						exportFileDialog.FileName = stLastFilePath;
					} else if (stLastFileExtension == ".txt") {
						// set last used filename as proposed filename
						exportFileDialog.FileName = stLastFilePath;
						// set as default extension .TXT
						exportFileDialog.DefaultExt = "txt";
						// set filter index to .TXT
						exportFileDialog.FilterIndex = 2;
					} else {
						// no Measuring or Trace file - set initial directory
						exportFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(stLastFilePath);
					}
				}
				if (DialogResult.OK == exportFileDialog.ShowDialog(this)) {
					stFilenameToExport = exportFileDialog.FileName;
				}
			}
			return stFilenameToExport;
		}

		/// <summary>
		/// Performs the actions, that are necessary after a trace node is selected.
		/// </summary>
		/// <param name="eEditAction">The edit mode to handle, i.e. None, AddVariable or ImportData</param>
		/// <param name="selectedNode">The node, that was recently selected by the user</param>
		public void TraceNodeSelected(ITraceNode selectedNode, EditAction eEditAction) {
			// Flag set so the selection made below is not sent back to the controller as a user
			// selection.
			m_bFromController = true;
			try {
				// select the node in single selection mode
				this.m_treeTableView.MultiSelect = false;
				try {
					TreeTableViewNode nodeToSelect = this.m_treeTableView.GetViewNode(selectedNode);
					if (null != nodeToSelect) {
						nodeToSelect.Selected = true;
					}
				} finally {
					this.m_treeTableView.MultiSelect = true;
				}

				this.SuspendLayout();
				try {
					// With no node selected, the settings panel is emptied.
					if (null == selectedNode) {
						this.m_panelSettings.Controls.Clear();
					} else {
						UserControl nestedControl = null;
						if (selectedNode.IsRecord()) {
							nestedControl = this.m_recordSettingsControl;
						} else {
							nestedControl = this.m_variableSettingsControl;
						}
						// The panel is rebuilt only when the needed control is not already in it,
						// so moving between two variables keeps the same control in place.
						if (0 > this.m_panelSettings.Controls.IndexOf(nestedControl)) {
							this.m_panelSettings.Controls.Clear();
							// PTS 1132126: Reset panel position because auto layouting not done on SuspendLayout
							Rectangle newBounds = new Rectangle(this.m_panelSettings.Bounds.X, this.m_panelSettings.Bounds.Y,
								this.Bounds.Width - this.m_treeTableView.Bounds.Width - 40, this.m_treeTableView.Bounds.Height);
							this.m_panelSettings.Bounds = newBounds;

							nestedControl.Dock = DockStyle.Fill;
							this.m_panelSettings.Controls.Add(nestedControl);
						}
						// Focus moves to the settings only for records or a newly added variable;
						// other selections leave focus in the tree.
						if (selectedNode.IsRecord() || (eEditAction == EditAction.AddVariable)) {
							nestedControl.Focus();
						}
					}
				} finally {
					this.ResumeLayout();
				}
			} finally {
				m_bFromController = false;
			}
		}
		#endregion ITraceConfigEditor implementation

		/// <summary>
		/// Helper function returning, whether the dialog is 'usable' in the sense, in which the OK-Button can become enabled.
		/// This flag is controlled by function SetDialogUsable called by the viewlistener, which is the controller.
		/// </summary>
		/// <returns>true, if OK-Button, delete-button and its toolbar-entry may be enabled.</returns>
		internal bool IsDialogUsable() {
			return this.m_bUsable;
		}

		#region ITraceConfigEditor2 implementation
		/// <summary>
		/// Gets the HTML-Helpfile-URL for the local help system.
		/// </summary>
		/// <returns>The URL of the online help</returns>
		public string GetOnlineHelpUrl() {
			return m_traceConfigDialogViewListener.GetOnlineHelpUrl();
		}

		/// <summary>
		/// Forces applying changes of tables to data access objects. If status-flag dirty is set, the content of
		/// the TraceMgrData object is made persistent. This status-flag is mainly set after deleting trace variables.
		/// If the flag is not set, during the run of the dialog a copy of the TraceMgrData object is made persistent.
		/// This copy is then read again from the files, when re-opening the dialog
		/// </summary>
		/// <returns>The TraceMgrData-Packet at the end of the modal dialog</returns>
		public ITraceMgrPacket SaveChanges() {
			return m_traceConfigDialogViewListener.SaveChanges();
		}

		/// <summary>
		/// Gets the modified packet (WITH DATASET)
		/// </summary>
		public ITraceMgrPacket ModifiedPacket {
			get {
				return m_traceConfigDialogViewListener.GetModifiedPackage();
			}
		}

		/// <summary>
		/// Sets owningEditor
		/// </summary>
		/// <param name="editor">Owning trace editor</param>
		public void SetOwningEditor(IEditor editor) {
			m_traceConfigDialogViewListener.SetOwningEditor(editor);
		}

		/// <summary>
		/// Stores the trigger record
		/// </summary>
		public void BeforeClose() {
			m_traceConfigDialogViewListener.BeforeClose();
		}
		#endregion ITraceConfigEditor2 implementation

		#region TraceConfigDialogLayoutEngine
		/// <summary>
		/// A layout engine specific for the trace configuration dialog.
		/// It positions the layouting panel, the divider and the link labels, scaled by the current scaling factors.
		/// </summary>
		private class TraceConfigDialogLayoutEngine : LayoutEngine {
			/// <summary>
			/// Read once, when the engine is built; later changes to the scaling factors are not
			/// applied.
			/// </summary>
			private float m_fScaleFactorX, m_fScaleFactorY;

			internal TraceConfigDialogLayoutEngine() {
				SizeF sizeFactors = PELTELOR.ElreVia.VisualElem.Trace.Common.ScalingMeasuringForm.ScalingFactors;
				m_fScaleFactorX = sizeFactors.Width;
				m_fScaleFactorY = sizeFactors.Height;
			}

			private int ScaleHorizontally(int iWidth) {
				// The cast truncates. For example, 15 * 1.25 = 18.75 becomes 18.
				return (int)(iWidth * this.m_fScaleFactorX);
			}

			private int ScaleVertically(int iHeight) {
				return (int)(iHeight * this.m_fScaleFactorY);
			}

			public override bool Layout(object container, LayoutEventArgs layoutEventArgs) {
				TraceConfigEditor dialog = (TraceConfigEditor)container;
				// Layout can run before Initialize has built the controls. Returning true here
				// skips positioning until they exist.
				if (null == dialog.m_panelLayouting || null == dialog.m_divider
					|| null == dialog.m_linkAddVariable || null == dialog.m_linkDeleteVariable) {
					return true;
				}

				// scaling may alter the position and size of some controls
				int iWidth = dialog.Bounds.Width;
				// The caption height is taken off, so every offset below counts from the client
				// bottom.
				int iDialogHeight = dialog.Bounds.Height - SystemInformation.CaptionHeight;
				int iDividerXPos = ScaleHorizontally(2);
				int iDividerWidthOffset = ScaleHorizontally(10);
				int iLinkLabelWidth = ScaleHorizontally(150);
				int iLinkLabelHeight = ScaleVertically(15); // needed to initialize link labels
				int iLinkXPos = ScaleHorizontally(19); // needed to initialize link labels
				int iLayoutingXPos = ScaleHorizontally(19);
				int iLayoutingYPos = ScaleVertically(9);
				int iLayoutingRightMargin = ScaleHorizontally(19);
				int iLayoutingBottomMargin = ScaleVertically(66);

				// position the layouting panel
				int iLayoutingWidth = iWidth - iLayoutingXPos - iLayoutingRightMargin;
				int iLayoutingHeight = iDialogHeight - iLayoutingYPos - iLayoutingBottomMargin;

				dialog.m_panelLayouting.SetBounds(iLayoutingXPos, iLayoutingYPos, iLayoutingWidth, iLayoutingHeight);

				// Position the divider near the bottom of the dialog.
				Rectangle newBounds = dialog.m_divider.Bounds;
				newBounds.Width = iWidth - iDividerXPos - iDividerWidthOffset;
				newBounds.Height = ScaleVertically(2);
				newBounds.X = iDividerXPos;
				// The divider sits 59 units above the bottom, inside the 66-unit bottom margin
				// left free under the panel.
				newBounds.Y = iDialogHeight - ScaleVertically(59);
				dialog.m_divider.Bounds = newBounds;

				// Position the link labels
				newBounds = dialog.m_linkAddVariable.Bounds;
				newBounds.Width = iLinkLabelWidth;
				newBounds.Height = iLinkLabelHeight;
				newBounds.X = iLinkXPos;
				// The add link ends 38 units above the bottom. The delete link below it ends at
				// 20, so two 15-unit labels are 3 units apart.
				newBounds.Y = iDialogHeight - ScaleVertically(38) - iLinkLabelHeight;
				dialog.m_linkAddVariable.Bounds = newBounds;

				newBounds = dialog.m_linkDeleteVariable.Bounds;
				newBounds.Width = iLinkLabelWidth;
				newBounds.Height = iLinkLabelHeight;
				newBounds.X = iLinkXPos;
				newBounds.Y = iDialogHeight - ScaleVertically(20) - iLinkLabelHeight;
				dialog.m_linkDeleteVariable.Bounds = newBounds;
				// False means the parent does not need another layout pass.
				return false;
			}
		}
		#endregion TraceConfigDialogLayoutEngine

		/// <summary>
		/// Returns the layout engine (TraceConfigDialogLayoutEngine).
		/// </summary>
		public override LayoutEngine LayoutEngine {
			get {
				// Created on first use, so the scaling factors are read when layout is first
				// requested.
				if (null == this.m_layoutEngine) {
					this.m_layoutEngine = new TraceConfigDialogLayoutEngine();
				}
				return this.m_layoutEngine;
			}
		}
	}
}
