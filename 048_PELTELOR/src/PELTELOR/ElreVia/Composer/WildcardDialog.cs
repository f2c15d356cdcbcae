/*
 * Builds a modal dialog that lets the user assign concrete devices to wildcard device types, with
 * one tab and tree table per top-level module and a device selection panel beside them. Devices
 * are grouped by type across each module tree. Each group becomes a root node, and its devices'
 * current assignments are read from the project's wildcard options. When a wildcard node is
 * selected, the filters and allowed device IDs of neighbouring devices up the module hierarchy are
 * gathered and passed to the selection panel. The editor in column 1 then takes the panel's first
 * selected device ID as the new value. New, Load and Save switch the options file and rebuild
 * every tree, and OK writes the edited options back to the generator data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Web;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Column 1 is the device column throughout this class: AdjustColumns stretches it,
	/// UpdateTreeTableView writes it, NeedsShow tests it, and only it gets the wildcard editor.
	/// </summary>
	public class WildcardDialog : Form
	{
		/// <summary>
		/// Maps each top-level module to the tree table on its tab; RefillAllttvs walks these keys,
		/// and the Properties dialog receives them.
		/// </summary>
		System.Collections.Generic.IDictionary<IGenDevToplevelModuleObj, TreeTableView> m_DevTree;
		/// <summary>
		/// Project number from which GetGeneratorData() reaches the wildcard options on every read
		/// and write in this dialog.
		/// </summary>
		int m_nProj;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private Button m_btOK;
        private DeviceSelectionControl m_DevSel;
		private SplitContainer m_Container;
		/// <summary>
		/// Checked by default in the designer; when checked, GetFiltersForWildcardNode looks only
		/// at the device's own module and its direct parent, otherwise at every ancestor.
		/// </summary>
		private CheckBox m_CheckOnlyFirstParents;
		private TabControl m_Tabs;
		private Button m_btProperties;
		private Button m_btLoad;
		private Button m_btNew;
		private TextBox m_FileNameText;
		private Button m_btSave;
		private Button m_btCancel;

		public WildcardDialog(int nProj, IList<IGenDevToplevelModuleObj> devTree)
		{
			InitializeComponent();
			m_nProj = nProj;
			this.FormClosing += OnFormClosing;
			this.Load += OnLoad;
			m_Tabs.SelectedIndexChanged += OnTabChanged;

			m_DevTree = new Dictionary<IGenDevToplevelModuleObj, TreeTableView>();

			// Runs before the loop below, which hands m_DevSel.DeviceCatalogue to each column-1
			// editor.
			m_DevSel.CreateDeviceCategory(this);

			DevGenWildcardOptions wildOpts = nProj.GetGeneratorData().WildcardOptions;
			// Paired with SetCopyToGeneratorData in the OK handler, so Cancel leaves the generator
			// data as it was.
			wildOpts.SetGeneratorDataToCopy();
			// The last used options file is loaded only when the options are not yet filled;
			// otherwise the existing settings are kept.
			if (!wildOpts.IsFilled)
			{
				wildOpts.CurrentFile = DevGenOptions.LastSelectedWildcardOptionsFile;
				wildOpts.LoadWildcardOptions();
			}
			m_FileNameText.Text = DevGenOptions.LastSelectedWildcardOptionsFile;

			foreach (IGenDevToplevelModuleObj curDev in devTree)
			{
				var ttv = new TreeTableView();
				var tp = new TabPage(curDev.Instance.InstanceName);
				tp.Controls.Add(ttv);
				m_DevTree[curDev] = ttv;
				ttv.Dock = DockStyle.Fill;
				ttv.MultiSelect = false;
				ttv.ShowLines = true;
				ttv.ShowPlusMinus = true;
				ttv.ShowRootLines = true;
				ttv.AutoScroll = true;
				ttv.OpenEditOnDblClk = true;
				ttv.SelectionChanged += OnSelectionChanged;
				ttv.SizeChanged += OnSizeChanged;
				ttv.KeyDown += OnKeyDown;
				m_Tabs.TabPages.Add(tp);

				var model = new DefaultTreeTableModel();
				model.AddColumn(Strings.DevGen_Dlg_WildType, HorizontalAlignment.Left, WildcardDlgTreeTableViewRenderer.WildcardDlg, TextBoxTreeTableViewEditor.TextBox, false);
				// Only the selected-device column is editable, and it uses the editor that reads
				// the catalogue's selection.
				model.AddColumn(Strings.DevGen_Dlg_SelDev, HorizontalAlignment.Left, WildcardDlgTreeTableViewRenderer.WildcardDlg, new WildcardDlgTreeTableViewEditor(ttv, m_DevSel.DeviceCatalogue), true);
				model.AddColumn(Strings.DevGen_Dlg_Relations, HorizontalAlignment.Left, WildcardDlgTreeTableViewRenderer.WildcardDlg, TextBoxTreeTableViewEditor.TextBox, false);

				ttv.Model = model;
			}
			RefillAllttvs();
		}

		/// <summary>
		/// Rebuilds every tab from the current wildcard options under one LengthyOperation, so New
		/// and Load can reuse it after switching files.
		/// </summary>
		public void RefillAllttvs()
		{
			using (var l = new LengthyOperation())
			{
				foreach (var curDev in m_DevTree.Keys)
				{
					FillModel(curDev, (DefaultTreeTableModel)m_DevTree[curDev].Model, m_DevTree[curDev]);
					AdjustColumns(m_DevTree[curDev]);

                    // Each module becomes one progress task, sized by its tree table's node count,
                    // before the parent-node update reports through the same callback.
                    l.ProgressCallback.NextTask(Strings.DevGen_Wild_BuildingWild + curDev.Instance.InstanceName, m_DevTree[curDev].GetNodeCount(true), "Node");

					WildcardDeviceTypeNode.UpdateAllParentDeviceNodes(m_DevTree[curDev], null, null, l.ProgressCallback);
					m_DevTree[curDev].Refresh();
				}
			}
		}

		/// <summary>
		/// Replaces all root nodes with one WildcardDeviceTypeNode per type string found in the
		/// module tree, then fills column 1 for every type and device by passing null filters.
		/// </summary>
		public void FillModel(IGenDevModuleObj devObj, DefaultTreeTableModel ttvModel, TreeTableView ttv)
		{
			var devsByType = new Dictionary<string, IList<IGenDevDeviceObj>>(); 
			CollectTypesAndDevices(devObj, devsByType);
			ttvModel.ClearRootNodes();
			foreach (var curDevType in devsByType.Keys)
			{
				ttvModel.AddRootNode(new WildcardDeviceTypeNode(m_nProj, this, curDevType, devsByType[curDevType], ttv));
			}
			UpdateTreeTableView(ttv, null, null);
		}

		public void UpdateShownTab()
		{
			var tp = m_Tabs.TabPages[m_Tabs.SelectedIndex];

			// Looks through the selected tab's controls for the first TreeTableView rather than
			// assuming its position.
			var firstTreeTableviewIndex = Fun.Find((int ind) => tp.Controls[ind] is TreeTableView, Fun.SeqI(0, 1, tp.Controls.Count - 1));
			var curTtv = tp.Controls[firstTreeTableviewIndex] as TreeTableView;
            UpdateTreeTableView(curTtv, null, null);

		}

		/// <summary>
		/// A null stDevType or stDevID matches everything; otherwise both comparisons ignore case.
		/// Only wildtype nodes are touched.
		/// </summary>
		public void UpdateTreeTableView(TreeTableView ttv, string stDevType, string stDevID)
		{
			var wildOpts = m_nProj.GetGeneratorData().WildcardOptions;
			foreach (TreeTableViewNode curNode in ttv.Nodes)
			{
				var curTypeNode = (WildcardDeviceTypeNode)curNode.View.GetModelNode(curNode);
				if (stDevType == null || stDevType.StrEqCI(curTypeNode.DevType))
				{
					if (curTypeNode.IsWildtype)
					{
						foreach (WildcardDeviceNode curDeviceNode in curTypeNode.Children)
						{
							if (stDevID == null || stDevID.StrEqCI(curDeviceNode.DeviceObj.Decl.DeviceID))
							{
								bool bNeedDevice;
								// The options key joins type and device ID with a colon, e.g. type
								// "Sensor" and device "D1" give "Sensor:D1".
								IDeviceIdentification devicId = wildOpts.GetWildcardTypeDevice(curTypeNode.DevType + ":" + curDeviceNode.DeviceObj.Decl.DeviceID, out bNeedDevice);
								if (devicId == null)
								{
									// With no stored device the node is cleared, but the
									// bNeedDevice flag from the lookup is still passed on.
									curDeviceNode.SetDevice(null, bNeedDevice);
								}
								else
								{
									curDeviceNode.SetValue(1, wildOpts.GetWildcardTypeDevice(curTypeNode.DevType + ":" + curDeviceNode.DeviceObj.Decl.DeviceID, out bNeedDevice));
								}
							}
						}
					}
				}
			}
		}

		public void OnTabChanged(object sender, EventArgs e)
		{
			UpdateShownTab();
		}

		/// <summary>
		/// Auto-sizes every column except column 1, which takes the remaining width less a 25-pixel
		/// margin. Example: a 600-wide view whose other columns size to 150 and 100 gives column 1
		/// a width of 325.
		/// </summary>
		public static void AdjustColumns(TreeTableView ttv)
		{
			int sum = 0;
			for (int i = 0; i < ttv.Columns.Count; i++)
			{
				if (i != 1)
				{
					ttv.AdjustColumnWidth(i, true);
					sum += ttv.Columns[i].Width;
				}
			}
			ttv.Columns[1].Width = ttv.Width - sum - 25;
		}

		public void OnSizeChanged(object sender, EventArgs e)
		{
			var ttv = sender as TreeTableView;
			if (ttv == null)
				return;

			AdjustColumns(ttv);
		}

		/// <summary>
		/// Returns the model node behind the first selected row, or null when the sender is not a
		/// TreeTableView or nothing is selected.
		/// </summary>
		public ITreeTableNode GetNodeIfPossible(object sender)
		{
			var ttv = sender as TreeTableView;
			if (ttv == null)
				return null;

			if (ttv.SelectedNodes.Count == 0)
				return null;

			var selectedNode = ttv.SelectedNodes[0];
			return ttv.GetModelNode(selectedNode);
		}

		/// <summary>
		/// A type node's first device stands for the whole type when computing filters.
		/// Non-wildtype nodes and other node kinds leave the selection panel's filter unchanged.
		/// </summary>
		public void OnSelectionChanged(object sender, EventArgs e)
		{
			var selectedModelNode = GetNodeIfPossible(sender);
			if (selectedModelNode == null)
				return;

			IGenDevDeviceObj curDev = null;
			if (selectedModelNode is WildcardDeviceTypeNode)
			{
				if ((selectedModelNode as WildcardDeviceTypeNode).IsWildtype)
				{
					curDev = Fun.First<IGenDevDeviceObj>((selectedModelNode as WildcardDeviceTypeNode).DeviceObjs);
				}
				else
				{
					return;
				}
			}
			else if (selectedModelNode is WildcardDeviceNode)
			{
				if ((selectedModelNode as WildcardDeviceNode).IsWildtype)
				{
					curDev = (selectedModelNode as WildcardDeviceNode).DeviceObj;
				}
				else
				{
					return;
				}
			}
			if (curDev == null)
				return;

			IDictionary<string, bool> filter;
			IDictionary<IDeviceIdentification, bool> allowedOnly;
			IDeviceIdentification devIdContext;
			GetFiltersForWildcardNode(curDev, out filter, out allowedOnly, out devIdContext);
			m_DevSel.SetFilter(filter.Keys, allowedOnly.Keys, devIdContext);
		}

		/// <summary>
		/// Delete clears assignments: on a type node for all its devices, on a device node for that
		/// device along with its wildcard standard.
		/// </summary>
		public void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				var selectedModelNode = GetNodeIfPossible(sender);
				if (selectedModelNode == null)
					return;

				if (selectedModelNode is WildcardDeviceTypeNode)
				{
					if ((selectedModelNode as WildcardDeviceTypeNode).IsWildtype)
					{
						(selectedModelNode as WildcardDeviceTypeNode).SetAllDevices(null, true);
					}
				}
				else if (selectedModelNode is WildcardDeviceNode)
				{
					if ((selectedModelNode as WildcardDeviceNode).IsWildtype)
					{
						(selectedModelNode as WildcardDeviceNode).SetDevice(null, true);
						(selectedModelNode as WildcardDeviceNode).SetWildcardStandard(null);
					}
				}
			}
		}

		/// <summary>
		/// Starting at the device's module and climbing parents, collects the filters and allowed
		/// IDs of every other device in those modules that has a resolved device and matches the
		/// device's ParentDeviceID (or every such device when there is none). The dictionaries act
		/// as sets, so duplicates collapse. devIdContext keeps the last match, so a match in an
		/// outer module overrides one in an inner module.
		/// </summary>
		public void GetFiltersForWildcardNode(IGenDevDeviceObj genDev, out IDictionary<string, bool> filter, out IDictionary<IDeviceIdentification, bool> allowedOnly, out IDeviceIdentification devIdContext)
		{
			filter = new Dictionary<string, bool>();
			allowedOnly = new Dictionary<IDeviceIdentification, bool>();
			devIdContext = null;

			var curDevObj = genDev.ModuleDeviceObj;
			while (curDevObj != null)
			{
				foreach (var curDevObjChild in curDevObj.Devices.Values)
				{
					if (curDevObjChild.GetDevice(true) == null)
						continue;
					if (genDev == curDevObjChild)
						continue;
					if (genDev.Decl.ParentDeviceID == null || genDev.Decl.ParentDeviceID.StrEqCI(curDevObjChild.Decl.DeviceID))
					{
						var filterList = new List<string>();
						var allowedList = new List<IDeviceIdentification>();
						curDevObjChild.GetDevice(true).GetFiltersForDevice(true, filterList, allowedList);

						foreach (var curFilter in filterList)
						{
							filter[curFilter] = true;
						}
						foreach (var curAllow in allowedList)
						{
							allowedOnly[curAllow] = true;
						}
						devIdContext = curDevObjChild.DeviceIdentification;
					}
				}
				// With the box checked, the first pass (own module) moves to the parent, and the
				// second pass sets curDevObj to null. So exactly two levels are searched;
				// unchecked, the walk continues until Parent is null.
				if (!m_CheckOnlyFirstParents.Checked)
				{
					curDevObj = curDevObj.Parent;
				}
				else if (curDevObj == genDev.ModuleDeviceObj)
				{
					curDevObj = curDevObj.Parent;
				}
				else
					curDevObj = null;
			}
		}

		/// <summary>
		/// Groups devices depth-first, this module before its children. The key is the wildcard
		/// type for wildcard objects, otherwise one of two fixed labels for auto-inserted or static
		/// devices. The same key in different modules shares one list.
		/// </summary>
		public void CollectTypesAndDevices(IGenDevModuleObj curDevObj, IDictionary<string, IList<IGenDevDeviceObj>> devices)
		{
			foreach (var curDev in curDevObj.Devices.Values)
			{
				string stType = null;
				if (curDev is IGenDevWildcardObj)
				{
					var wildcardName = (curDev as IGenDevWildcardObj).WildcardDecl.WildcardType;
					stType = wildcardName;
				}
				else
				{
					if (curDev.AutoInserted)
					{
						stType = Strings.DevGen_Dlg_AutoInserted;
					}
					else
					{
						stType = Strings.DevGen_Dlg_StaticInserted;
					}
				}
				IList<IGenDevDeviceObj> devList;
				if (!devices.TryGetValue(stType, out devList))
				{
					devList = new List<IGenDevDeviceObj>();
				}
				devList.Add(curDev);
				devices[stType] = devList;
			}
			foreach (var curChildObj in curDevObj.Children)
			{
				CollectTypesAndDevices(curChildObj, devices);
			}
		}

        /// <summary>
        /// Returns the distinct properties declared by IO demand objects anywhere in the module
        /// tree, gathered into a dictionary used as a set.
        /// </summary>
        public IList<string> GetAllChildIOProperties(IGenDevModuleObj curDevObj)
        {
            var result = new Dictionary<string, bool>();
            GetAllChildIOPropertiesRec(curDevObj, result);
            return result.Keys.ToList();
        }

        public void GetAllChildIOPropertiesRec(IGenDevModuleObj curDevObj, IDictionary<string, bool> props)
        {
            foreach (var curIO in curDevObj.IOs.Values)
            {
                var ioDemand = curIO as IGenDevIODemandObj;
                if (ioDemand != null)
                {
                    foreach (var curProp in ioDemand.DemandDecl.Properties)
                    {
                        props[curProp] = true;
                    }
                }
            }
            foreach (var curChild in curDevObj.Children)
            {
                GetAllChildIOPropertiesRec(curChild, props);
            }
        }

		/// <summary>
		/// True when any type root node on any tab shows an empty string in column 1, meaning that
		/// type still has no device chosen.
		/// </summary>
		public bool NeedsShow()
		{
			foreach (var ttv in TreeTableViews)
			{
				foreach (TreeTableViewNode curTypeNode in ttv.Nodes)
				{
					var curTypeNodeSel = ttv.GetModelNode(curTypeNode) as WildcardDeviceTypeNode;
					if (curTypeNodeSel.GetValue(1).Equals(String.Empty))
						return true;
				}
			}
			return false;
		}

		private void m_btOK_Click(object sender, EventArgs e)
		{
			if (NeedsShow())
			{
				this.DialogResult = DialogResult.Cancel;
			}

			// Saves generated device properties, then copies the edited options back to the
			// generator data and remembers the current file for the next opening.
			GeneratedDeviceProperties.SaveAll();
			var wildOpts = m_nProj.GetGeneratorData().WildcardOptions;
			wildOpts.SetCopyToGeneratorData();
			DevGenOptions.LastSelectedWildcardOptionsFile = m_FileNameText.Text;
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Relies on each tab holding its tree table as its only control, as the constructor builds
		/// it.
		/// </summary>
		public TreeTableView SelectedTreeTableView
		{
			get
			{
				if (m_Tabs.TabCount > 0)
					return (TreeTableView)m_Tabs.SelectedTab.Controls[0];
				else
					return null;
			}
		}
		public IEnumerable<TreeTableView> TreeTableViews
		{
			get
			{
				foreach (var curTab in m_Tabs.TabPages)
				{
					yield return (TreeTableView)(curTab as TabPage).Controls[0];
				}
			}
		}

		private void m_btProperties_Click(object sender, EventArgs e)
		{
			using (var propertiesDialog = new PropertiesDialog(m_DevTree.Keys))
			{
				propertiesDialog.ShowDialog(SystemInstances.FrameForm);
			}
		}

		/// <summary>
		/// Window bounds and splitter position are stored only when the dialog is not cancelled,
		/// for OnLoad to restore. Any type left without a device still forces the result to Cancel.
		/// </summary>
		public void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			if (this.DialogResult != DialogResult.Cancel)
			{
				DevGenOptions.LastWildcardBounds = this.DesktopBounds;
				DevGenOptions.LastWildcardSplit = m_Container.SplitterDistance;
				this.DialogResult = DialogResult.OK;
			}
			if (NeedsShow())
			{
				this.DialogResult = DialogResult.Cancel;
			}
		}

		/// <summary>
		/// Both stored values can be null before the first accepted close, in which case the
		/// designer layout stays.
		/// </summary>
		public void OnLoad(object sender, EventArgs e)
		{
			if (DevGenOptions.LastWildcardBounds != null)
			{
				this.DesktopBounds = (Rectangle)DevGenOptions.LastWildcardBounds;
			}
			if (DevGenOptions.LastWildcardSplit != null)
			{
				m_Container.SplitterDistance = (int)DevGenOptions.LastWildcardSplit;
			}
		}

		/// <summary>
		/// Starts a new options file: clears the settings, loads from the chosen path, rebuilds the
		/// trees, and writes the cleared settings to that file.
		/// </summary>
		private void m_btNew_Click(object sender, EventArgs e)
		{
			var dlg = new SaveFileDialog();
			dlg.InitialDirectory = DevGenOptions.LastSelectedWildcardOptionsFile;
			dlg.Filter = "xml files (*.xml)|*.xml";
			dlg.FilterIndex = 0;
			dlg.RestoreDirectory = true;

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				DevGenOptions.LastSelectedWildcardOptionsFile = dlg.FileName;
				m_FileNameText.Text = dlg.FileName;

				DevGenWildcardOptions wildOpts = m_nProj.GetGeneratorData().WildcardOptions;
				wildOpts.ClearSettings();
				wildOpts.CurrentFile = dlg.FileName;
				wildOpts.LoadWildcardOptions();
				RefillAllttvs();
				wildOpts.SaveWildcardOptions();
			}
			dlg.Dispose();
		}

		/// <summary>
		/// Same as New but without saving, so the trees show whatever the chosen file holds.
		/// </summary>
		private void m_btLoad_Click(object sender, EventArgs e)
		{
			var dlg = new OpenFileDialog();
			dlg.InitialDirectory = DevGenOptions.LastSelectedWildcardOptionsFile;
			dlg.Filter = "xml files (*.xml)|*.xml";
			dlg.FilterIndex = 0;
			dlg.RestoreDirectory = true;

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				DevGenOptions.LastSelectedWildcardOptionsFile = dlg.FileName;
				m_FileNameText.Text = dlg.FileName;

				DevGenWildcardOptions wildOpts = m_nProj.GetGeneratorData().WildcardOptions;
				wildOpts.ClearSettings();
				wildOpts.CurrentFile = dlg.FileName;
				wildOpts.LoadWildcardOptions();
				RefillAllttvs();
			}
		}

		/// <summary>
		/// Writes the current settings under the chosen name without clearing or reloading them, so
		/// the trees need no rebuild.
		/// </summary>
		private void m_btSave_Click(object sender, EventArgs e)
		{
			var dlg = new SaveFileDialog();
			dlg.InitialDirectory = DevGenOptions.LastSelectedWildcardOptionsFile;
			dlg.Filter = "xml files (*.xml)|*.xml";
			dlg.FilterIndex = 0;
			dlg.RestoreDirectory = true;

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				DevGenOptions.LastSelectedWildcardOptionsFile = dlg.FileName;
				m_FileNameText.Text = dlg.FileName;

				var wildOpts = m_nProj.GetGeneratorData().WildcardOptions;
				wildOpts.CurrentFile = dlg.FileName;
				wildOpts.SaveWildcardOptions();
			}
			dlg.Dispose();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WildcardDialog));
			this.m_btOK = new System.Windows.Forms.Button();
			this.m_Container = new System.Windows.Forms.SplitContainer();
			this.m_Tabs = new System.Windows.Forms.TabControl();
			this.m_CheckOnlyFirstParents = new System.Windows.Forms.CheckBox();
			this.m_btProperties = new System.Windows.Forms.Button();
			this.m_btLoad = new System.Windows.Forms.Button();
			this.m_btNew = new System.Windows.Forms.Button();
			this.m_FileNameText = new System.Windows.Forms.TextBox();
			this.m_btSave = new System.Windows.Forms.Button();
			this.m_btCancel = new System.Windows.Forms.Button();
			this.m_DevSel = new PELTELOR.ElreVia.Composer.DeviceSelectionControl();
			((System.ComponentModel.ISupportInitialize)(this.m_Container)).BeginInit();
			this.m_Container.Panel1.SuspendLayout();
			this.m_Container.Panel2.SuspendLayout();
			this.m_Container.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_btOK
			// 
			resources.ApplyResources(this.m_btOK, "m_btOK");
			this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btOK.Name = "m_btOK";
			this.m_btOK.UseVisualStyleBackColor = true;
			this.m_btOK.Click += new System.EventHandler(this.m_btOK_Click);
			// 
			// m_Container
			// 
			resources.ApplyResources(this.m_Container, "m_Container");
			this.m_Container.Name = "m_Container";
			// 
			// m_Container.Panel1
			// 
			this.m_Container.Panel1.Controls.Add(this.m_Tabs);
			// 
			// m_Container.Panel2
			// 
			this.m_Container.Panel2.Controls.Add(this.m_DevSel);
			// 
			// m_Tabs
			// 
			resources.ApplyResources(this.m_Tabs, "m_Tabs");
			this.m_Tabs.Name = "m_Tabs";
			this.m_Tabs.SelectedIndex = 0;
			// 
			// m_CheckOnlyFirstParents
			// 
			resources.ApplyResources(this.m_CheckOnlyFirstParents, "m_CheckOnlyFirstParents");
			this.m_CheckOnlyFirstParents.Checked = true;
			this.m_CheckOnlyFirstParents.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_CheckOnlyFirstParents.Name = "m_CheckOnlyFirstParents";
			this.m_CheckOnlyFirstParents.UseVisualStyleBackColor = true;
			// 
			// m_btProperties
			// 
			resources.ApplyResources(this.m_btProperties, "m_btProperties");
			this.m_btProperties.Name = "m_btProperties";
			this.m_btProperties.UseVisualStyleBackColor = true;
			this.m_btProperties.Click += new System.EventHandler(this.m_btProperties_Click);
			// 
			// m_btLoad
			// 
			resources.ApplyResources(this.m_btLoad, "m_btLoad");
			this.m_btLoad.Name = "m_btLoad";
			this.m_btLoad.UseVisualStyleBackColor = true;
			this.m_btLoad.Click += new System.EventHandler(this.m_btLoad_Click);
			// 
			// m_btNew
			// 
			resources.ApplyResources(this.m_btNew, "m_btNew");
			this.m_btNew.Name = "m_btNew";
			this.m_btNew.UseVisualStyleBackColor = true;
			this.m_btNew.Click += new System.EventHandler(this.m_btNew_Click);
			// 
			// m_FileNameText
			// 
			resources.ApplyResources(this.m_FileNameText, "m_FileNameText");
			this.m_FileNameText.BackColor = System.Drawing.SystemColors.Menu;
			this.m_FileNameText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_FileNameText.Name = "m_FileNameText";
			// 
			// m_btSave
			// 
			resources.ApplyResources(this.m_btSave, "m_btSave");
			this.m_btSave.Name = "m_btSave";
			this.m_btSave.UseVisualStyleBackColor = true;
			this.m_btSave.Click += new System.EventHandler(this.m_btSave_Click);
			// 
			// m_btCancel
			// 
			resources.ApplyResources(this.m_btCancel, "m_btCancel");
			this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btCancel.Name = "m_btCancel";
			this.m_btCancel.UseVisualStyleBackColor = true;
			// 
			// m_DevSel
			// 
			resources.ApplyResources(this.m_DevSel, "m_DevSel");
			this.m_DevSel.Name = "m_DevSel";
			// 
			// WildcardDialog
			// 
			this.AcceptButton = this.m_btOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btCancel;
			this.Controls.Add(this.m_btCancel);
			this.Controls.Add(this.m_btSave);
			this.Controls.Add(this.m_FileNameText);
			this.Controls.Add(this.m_btNew);
			this.Controls.Add(this.m_btLoad);
			this.Controls.Add(this.m_btProperties);
			this.Controls.Add(this.m_CheckOnlyFirstParents);
			this.Controls.Add(this.m_Container);
			this.Controls.Add(this.m_btOK);
			this.Name = "WildcardDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.m_Container.Panel1.ResumeLayout(false);
			this.m_Container.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_Container)).EndInit();
			this.m_Container.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}

	/// <summary>
	/// Editor for the selected-device column. It opens no visible control and instead takes the
	/// value from the device catalogue's current selection.
	/// </summary>
	public class WildcardDlgTreeTableViewEditor : ITreeTableViewEditor2
	{
		TreeTableView m_ttv;
		PELTELOR.ElreVia.DeviceObject.IDeviceCatalogue5 m_dc;
		public WildcardDlgTreeTableViewEditor(TreeTableView ttv, PELTELOR.ElreVia.DeviceObject.IDeviceCatalogue5 dc)
		{
			m_ttv = ttv;
			m_dc = dc;
		}

		public long GetPositionOffset(Control control)
		{
			return 0;
		}
		public void SetPositionOffset(long lPositionOffset, Control control)
		{
		}

		/// <summary>
		/// Returns the first device ID selected in the catalogue, or null when none is selected.
		/// </summary>
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			if (m_dc.SelectedDeviceIds.Length > 0)
			{
				return m_dc.SelectedDeviceIds[0];
			}
			return null;
		}

		/// <summary>
		/// Non-wildtype nodes return null and cannot be edited. For the rest, a hidden zero-size
		/// TextBox is returned with bEditComplete set to true, so the edit finishes at once and
		/// AcceptEdit supplies the value.
		/// </summary>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			var modelNode = node.View.GetModelNode(node);
			if (modelNode is WildcardDeviceTypeNode)
			{
				if (!(modelNode as WildcardDeviceTypeNode).IsWildtype)
					return null;
			}
			else if (modelNode is WildcardDeviceNode)
			{
				if (!(modelNode as WildcardDeviceNode).IsWildtype)
					return null;
			}
			bEditComplete = true;
			return new TextBox { Visible = false, Size = new Size(0, 0) };
		}
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
	}

}
