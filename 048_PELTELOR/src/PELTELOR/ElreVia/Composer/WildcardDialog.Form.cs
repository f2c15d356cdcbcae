/*
 * Shows one tab per top-level module, each with a three-column tree whose root nodes group all
 * devices below that module by wildcard type, or under fixed auto-inserted and static labels. The
 * wildcard options file is loaded before the trees are filled, because UpdateTreeTableView writes
 * the stored device choice for each wildcard into the nodes. Selecting a wildcard node gathers
 * device filters from other devices in the enclosing modules and passes them to the device
 * selection control. New, Load and Save switch the options file, and closing keeps Cancel while
 * any root node shows an empty column-1 value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Dialog to insert list of WildcardNodes.
	/// </summary>
	public class WildcardDialog : Form
	{
		// The columns of the device trees, as they are added below: the wildcard type (0) and the
		// selected device (1).
		internal const int nColDevice = 0;
		/// <summary>
		/// Column 1 is the selected-device column, the second one added in the constructor.
		/// AdjustColumns gives it the leftover width, and NeedsShow checks it for an empty value.
		/// </summary>
		internal const int nColType = 1;

		/// <summary>
		/// Holds one tree per top-level module, keyed by module. RefillAllttvs walks these keys,
		/// and the Properties dialog receives them.
		/// </summary>
		private IDictionary<IGenDevToplevelModuleObj, TreeTableView> m_DevTree;

		/// <summary>
		/// constructor.
		/// </summary>
		/// <param name="devTree">Dev List of Wildcards on this device description.</param>
		public WildcardDialog(IList<IGenDevToplevelModuleObj> devTree)
		{
			// This must run first, because it creates m_Tabs, m_DevSel and the other controls used
			// below.
			this.InitializeComponent();

			this.FormClosing += this.OnFormClosing;
			this.Load += this.OnLoad;
			this.m_Tabs.SelectedIndexChanged += this.OnTabChanged;

			this.m_DevTree = new Dictionary<IGenDevToplevelModuleObj, TreeTableView>();
			this.m_DevSel.CreateDeviceCategory(this);

			// The options are loaded before any tree is built, since RefillAllttvs at the end
			// fills each tree's device choices from them.
			DevGenWildcardOptions.CurrentFile = DevGenOptions.LastSelectedWildcardOptionsFile;
			DevGenWildcardOptions.LoadWildcardOptions();
			this.m_FileNameText.Text = DevGenWildcardOptions.CurrentFile;


			foreach(IGenDevToplevelModuleObj curDev in devTree)
			{
				// Each tab holds this tree as its only control, which SelectedTreeTableView and
				// TreeTableViews rely on by reading Controls[0].
				TreeTableView curTtv = new TreeTableView();
				TabPage curPage = new TabPage(curDev.Instance.InstanceName);

				curPage.Controls.Add(curTtv);
				
				this.m_DevTree[curDev] = curTtv;

				curTtv.Dock = DockStyle.Fill;
				curTtv.MultiSelect = false;
				curTtv.ShowLines = true;
				curTtv.ShowPlusMinus = true;
				curTtv.ShowRootLines = true;
				curTtv.AutoScroll = true;
				curTtv.OpenEditOnDblClk = true;
				// Every tree shares the same selection and resize handlers; the handlers find the
				// tree through the sender.
				curTtv.SelectionChanged += this.OnSelectionChanged;
				curTtv.SizeChanged += this.OnSizeChanged;
				this.m_Tabs.TabPages.Add(curPage);


				// The column order fixes the indexes used elsewhere: 0 is the wildcard type, 1 is
				// the selected device with its own editor over the device catalogue, and 2 is
				// relations.
				DefaultTreeTableModel model = new DefaultTreeTableModel();
				model.AddColumn(Strings.DevGen_Dlg_WildType, HorizontalAlignment.Left, WildcardDlgTreeTableViewRenderer.WildcardDlg, TextBoxTreeTableViewEditor.TextBox, false);
				model.AddColumn(Strings.DevGen_Dlg_SelDev, HorizontalAlignment.Left, WildcardDlgTreeTableViewRenderer.WildcardDlg, new WildcardDlgTreeTableViewEditor(curTtv, m_DevSel.DeviceCatalogue), true);
				model.AddColumn(Strings.DevGen_Dlg_Relations, HorizontalAlignment.Left, WildcardDlgTreeTableViewRenderer.WildcardDlg, TextBoxTreeTableViewEditor.TextBox, false);

				curTtv.Model = model;
			}

			// The trees are filled only after every tab and model exists.
			RefillAllttvs();
		}


		/// <summary>Refills/Rebuilds all devices so that the newest options are taken into account.</summary>
		public void RefillAllttvs()
		{
			// One progress operation spans all modules, and each module starts a new task sized by
			// its tree's node count.
			using(LengthyOperation lengthy = new LengthyOperation())
			{
				foreach(IGenDevToplevelModuleObj curDev in this.m_DevTree.Keys)
				{
					// For each module the model is rebuilt and the stored choices are reapplied,
					// then the columns are resized, then the parent device nodes are updated with
					// progress, and then the tree is repainted.
					this.FillModel(curDev, (DefaultTreeTableModel) this.m_DevTree[curDev].Model, this.m_DevTree[curDev]);
					AdjustColumns(this.m_DevTree[curDev]);
					lengthy.ProgressCallback.NextTask(Strings.DevGen_Wild_BuildingWild + curDev.Instance.InstanceName, this.m_DevTree[curDev].GetNodeCount(true), "Node");
					WildcardDeviceTypeNode.UpdateAllParentDeviceNodes(this.m_DevTree[curDev], null, null, lengthy.ProgressCallback);
					this.m_DevTree[curDev].Refresh();
				}
			}
		}

		/// <summary>
		/// Fills the given ttv with the default/our view of the wildcard node list.
		/// </summary>
		/// <param name="devObj">starting point of search for wildcards.</param>
		/// <param name="ttvModel">Empty TreeTable.</param>
		/// <param name="ttv">The Tabs TreeTableView.</param>
		public void FillModel(IGenDevModuleObj devObj, DefaultTreeTableModel ttvModel, TreeTableView ttv)
		{
			// Each key becomes one root node, added in the dictionary's enumeration order.
			IDictionary<string, IList<IGenDevDeviceObj>> devices = new Dictionary<string, IList<IGenDevDeviceObj>>();

			this.CollectTypesAndDevices(devObj, devices);

			// Old roots are removed first, so a refill does not duplicate them.
			ttvModel.ClearRootNodes();

			foreach(string curUniqueWildname in devices.Keys)
				ttvModel.AddRootNode(new WildcardDeviceTypeNode(curUniqueWildname, devices[curUniqueWildname], ttv));

			// Applies the stored device choices to the new nodes; the null arguments select every
			// type and every ID.
			UpdateTreeTableView(ttv, null, null);
		}

		/// <summary>Self explaining.</summary>
		public void UpdateShownTab()
		{
			TabPage tab = this.m_Tabs.TabPages[this.m_Tabs.SelectedIndex];
			// The delegate accepts an index whose control on the selected tab is a TreeTableView,
			// and the index found picks that control below.
			int ttvInd = Fun.Find<int>(
				delegate(int ind)
				{
					return tab.Controls[ind] is TreeTableView;
				}, Fun.SeqI(0, 1, tab.Controls.Count - 1));
			TreeTableView ttv = tab.Controls[ttvInd] as TreeTableView;

			UpdateTreeTableView(ttv, null, null);
		}


		/// <summary>Updates all nodes in the TTV after changes in the options. Filters out all ODs not compatible.</summary>
		/// <param name="ttv">The TTV.</param>
		/// <param name="stDevType">Only update nodes of this wildcard Type, null if not wanted.</param>
		/// <param name="stDevID">Only update nodes of this wildcard ID, null if not wanted.</param>
		public static void UpdateTreeTableView(TreeTableView ttv, string stDevType, string stDevID)
		{
			foreach(TreeTableViewNode curNode in ttv.Nodes)
			{
				// The cast holds because FillModel adds only WildcardDeviceTypeNode roots.
				WildcardDeviceTypeNode curWild = (WildcardDeviceTypeNode)curNode.View.GetModelNode(curNode);

				// A null type matches every root; otherwise the types are compared with
				// GenH.StrEqCI. Only wildtype groups are updated, so the auto-inserted and static
				// groups keep their values.
				if(stDevType == null || GenH.StrEqCI(stDevType, curWild.DevType))
				{
					if(curWild.IsWildtype)
					{
						foreach(WildcardDeviceNode curWildDev in curWild.Children)
						{
							if(stDevID == null || GenH.StrEqCI(stDevID, curWildDev.DeviceObj.Decl.DeviceID))
							{
								// The options key joins the type and the device ID with a colon:
								// type Sensor with ID S1 gives Sensor:S1. When nothing is stored,
								// the node's device is cleared; otherwise the stored
								// identification is written into column 1.
								IDeviceIdentification devId = DevGenWildcardOptions.GetWildcardTypeDevice(curWild.DevType + ":" + curWildDev.DeviceObj.Decl.DeviceID);

								if(devId == null)
									curWildDev.SetDevice(null);
								else
									curWildDev.SetValue(1, DevGenWildcardOptions.GetWildcardTypeDevice(curWild.DevType + ":" + curWildDev.DeviceObj.Decl.DeviceID));
							}
						}
					}
				}
			}
		}

		/// <summary>When the tab changes, all data is refreshed.</summary>
		public void OnTabChanged(object sender, EventArgs e)
		{
			UpdateShownTab();
		}

		/// <summary>
		/// Adjusts the column widths to make the ttv use all available space.
		/// </summary>
		/// <param name="ttv">TTV.</param>
		public static void AdjustColumns(TreeTableView ttv)
		{
			// Every column except column 1 is fitted to its content and summed, and column 1 gets
			// the rest minus 25. For example, a view 600 wide with columns 0 and 2 fitted to 150
			// and 100 gives column 1 a width of 325.
			int sum = 0;
			for(int i = 0; i < ttv.Columns.Count; i++)
			{
				if(i != nColType)
				{
					ttv.AdjustColumnWidth(i, true);
					sum += ttv.Columns[i].Width;
				}
			}

			ttv.Columns[nColType].Width = ttv.Width - sum - 25;
		}

		/// <summary>
		/// When the dialog is resized, do so to the column.
		/// </summary>
		public void OnSizeChanged(object sender, EventArgs e)
		{
			TreeTableView ttv = sender as TreeTableView;
			if(ttv == null)
				return;

			AdjustColumns(ttv);
		}

		/// <summary>
		/// When the selection changes, update the device selection field.
		/// </summary>
		public void OnSelectionChanged(object sender, EventArgs e)
		{
			TreeTableView senderTtv = sender as TreeTableView;
			if(senderTtv == null)
				return;

			// With no selection, the device selection filter stays as it was.
			if(senderTtv.SelectedNodes.Count == 0)
				return;

			TreeTableViewNode selNode = senderTtv.SelectedNodes[0];

			IGenDevDeviceObj devObj = null;
			ITreeTableNode selGenericNode = senderTtv.GetModelNode(selNode);

			// Only wildtype nodes change the filter: a type node uses the first device of its
			// group, and a device node uses its own device. Any other node returns without
			// touching the filter.
			if(selGenericNode is WildcardDeviceTypeNode)
			{
				if((selGenericNode as WildcardDeviceTypeNode).IsWildtype)
					devObj = Fun.First((selGenericNode as WildcardDeviceTypeNode).DeviceObjs);
				else
					return;
			}
			else if((selGenericNode is WildcardDeviceNode && (selGenericNode as WildcardDeviceNode).IsWildtype))
				devObj = (selGenericNode as WildcardDeviceNode).DeviceObj;
			else
				return;


			IDictionary<string, bool> filter;
			IDictionary<IDeviceIdentification, bool> allowedOnly;
			IDeviceIdentification curDevInd;

			this.GetFiltersForWildcardNode(devObj, out filter, out allowedOnly, out curDevInd);

			// Only the keys are passed on, because the dictionaries serve as sets that hold each
			// filter entry once.
			this.m_DevSel.SetFilter(filter.Keys, allowedOnly.Keys, curDevInd);
		}

		public void GetFiltersForWildcardNode(IGenDevDeviceObj genDev, out IDictionary<string, bool> filter, out IDictionary<IDeviceIdentification, bool> allowedOnly, out IDeviceIdentification devIdContext)
		{
			filter = new Dictionary<string, bool>();
			allowedOnly = new Dictionary<IDeviceIdentification, bool>();
			devIdContext = null;

			// The walk starts at the device's own module and climbs through the parent modules. In
			// each module, the other devices that return a device from GetDevice(true) add their
			// filters.
			IGenDevModuleObj curMod = genDev.ModuleDeviceObj;

			while(curMod != null)
			{
				foreach(IGenDevDeviceObj curChild in new List<IGenDevDeviceObj>(curMod.Devices.Values))
				{
					// genDev itself is skipped, and devices for which GetDevice(true) returns null
					// add nothing.
					if(curChild.GetDevice(true) != null && genDev != curChild)
					{
						// Only extract the available devices from the constraint, 
						// never needed for wildcards yet.
						if(genDev.Decl.ParentDeviceID == null || GenH.StrEqCI(genDev.Decl.ParentDeviceID, curChild.Decl.DeviceID))
						{
							// A declared ParentDeviceID limits the contributors to the device with
							// that ID; without one, every qualifying sibling contributes.
							List<string> curPossCons = new List<string>();
							List<IDeviceIdentification> curAlwdCons = new List<IDeviceIdentification>();
							DGH.GetFiltersForDevice(curChild.GetDevice(true), true, curPossCons, curAlwdCons);

							foreach(string curCon in curPossCons)
								filter[curCon] = true;

							foreach(IDeviceIdentification curCon in curAlwdCons)
								allowedOnly[curCon] = true;

							// Each contributor overwrites this value, so the context ends as the
							// last contributing device visited.
							devIdContext = curChild.DeviceIdentification;
						}
					}
				}

				// When the box is unchecked, the walk climbs until Parent is null. When it is
				// checked, it visits the own module and its parent only: for module M under P
				// under R, M steps to P because M is genDev's module, and P is not, so the walk
				// stops there.
				if(!this.m_CheckOnlyFirstParents.Checked)
					curMod = curMod.Parent;
				else if(curMod == genDev.ModuleDeviceObj)
					curMod = curMod.Parent;
				else
					curMod = null;
			}
		}

		/// <summary>
		/// Collects all Wildcards in the curDevObj and in devices contained in all successors.
		/// </summary>
		/// <param name="curDevObj">Module object to start the search from.</param>
		/// <param name="devices">Collected list of Wildcards.</param>
		public void CollectTypesAndDevices(IGenDevModuleObj curDevObj, IDictionary<string, IList<IGenDevDeviceObj>> devices)
		{
			// Devices are grouped across the whole subtree. Two wildcards of the same type in
			// different child modules land in one list, in visiting order, with a module's devices
			// before its children's.
			foreach(IGenDevDeviceObj curDev in curDevObj.Devices.Values)
			{
				string stNormWildName = null;
				IList<IGenDevDeviceObj> deviceList;

				if(curDev is IGenDevWildcardObj)
					// It's a wildcard
					stNormWildName = (curDev as IGenDevWildcardObj).WildcardDecl.WildcardType;
				else if(curDev.AutoInserted)
					stNormWildName = Strings.DevGen_Dlg_AutoInserted;
				else
					stNormWildName = Strings.DevGen_Dlg_StaticInserted;

				// Writing the list back stores a new list; for an existing key it stores the same
				// list again.
				if(!devices.TryGetValue(stNormWildName, out deviceList))
					deviceList = new List<IGenDevDeviceObj>();
				deviceList.Add(curDev);
				devices[stNormWildName] = deviceList;
			}

			foreach(IGenDevModuleObj childMod in curDevObj.Children)
			{
				this.CollectTypesAndDevices(childMod, devices);
			}
		}


		/// <summary>Calculates the list of all input demand properties of all IO's on the current device, and recursively on all children, too.</summary>
		/// <param name="curDevObj">starting point.</param>
		/// <returns>combined list.</returns>
		public IList<string> GetAllChildIOProperties(IGenDevModuleObj curDevObj)
		{
			// The dictionary serves as a set, so a property demanded by several IOs appears once
			// in the result.
			IDictionary<string, bool> curProps = new Dictionary<string, bool>();
			GetAllChildIOPropertiesRec(curDevObj, curProps);
			return curProps.Keys.ToList();
		}

		public void GetAllChildIOPropertiesRec(IGenDevModuleObj curDevObj, IDictionary<string, bool> props)
		{
			foreach(IGenDevIOObj curIDObj in curDevObj.IOs.Values)
			{
				// Only demand IOs contribute properties; other IO kinds are skipped.
				IGenDevIODemandObj curIO = curIDObj as IGenDevIODemandObj;

				if(curIO != null)
					foreach(string curProp in curIO.DemandDecl.Properties)
						props[curProp] = true;
			}
			foreach(IGenDevModuleObj curMod in curDevObj.Children)
			{
				this.GetAllChildIOPropertiesRec(curMod, props);
			}
		}

		/// <summary>Determines if all Wildcards in the TreeTableViews are filled, so that the OK button can be pressed.</summary>
		public bool NeedsShow()
		{
			// Only root nodes are checked, and one root with an empty column-1 value in any tree
			// makes the result true.
			foreach(TreeTableView curTTV in this.TreeTableViews)
				foreach(TreeTableViewNode curTTVNode in curTTV.Nodes)
				{
					WildcardDeviceTypeNode outerNode = curTTV.GetModelNode(curTTVNode) as WildcardDeviceTypeNode;

					if(outerNode.GetValue(nColType).Equals(String.Empty))
						return true;
				}

			return false;
		}

		#region GUI interaction
		private void m_btOK_Click(object sender, EventArgs e)
		{
			if(this.NeedsShow())
			{
				DialogResult = DialogResult.Cancel;
			}

			// Device properties and wildcard options are saved before the result is set to OK;
			// OnFormClosing runs afterwards and can still turn the result into Cancel.
			GeneratedDeviceProperties.SaveAll();
			DevGenWildcardOptions.SaveWildcardOptions();
			this.DialogResult = DialogResult.OK;
		}


		/// <summary>Gets the currently visible TreeTable.</summary>
		public TreeTableView SelectedTreeTableView
		{
			get
			{
				// Returns null when there is no tab; otherwise the tree is the page's first
				// control, as the constructor builds it.
				if(this.m_Tabs.TabCount <= 0)
					return null;
				return (TreeTableView) this.m_Tabs.SelectedTab.Controls[0];
			}
		}

		/// <summary>returns all tabs.</summary>
		public IEnumerable<TreeTableView> TreeTableViews
		{
			get
			{
				// Lazily yields each page's tree in tab order.
				foreach(TabPage curPage in this.m_Tabs.TabPages)
					yield return (TreeTableView) curPage.Controls[0];
			}
		}

		/// <summary>The "properties" button that leads to the dialog that sets the properties.</summary>
		private void m_btProperties_Click(object sender, EventArgs e)
		{
			// The Properties dialog opens modally over the application frame and is disposed when
			// it closes.
			using(PropertiesDialog pd = new PropertiesDialog(this.m_DevTree.Keys))
			{
				pd.ShowDialog(SystemInstances.FrameForm);
			}
		}

		/// <summary>events on this dialogs closing.</summary>
		public void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			// Bounds and splitter position are kept for any result but Cancel, and OnLoad restores
			// them on the next opening.
			if(DialogResult != DialogResult.Cancel)
			{
				DevGenOptions.LastWildcardBounds = DesktopBounds;
				DevGenOptions.LastWildcardSplit = this.m_Container.SplitterDistance;
				DialogResult = DialogResult.OK;
			}

			// This check runs after the bounds are stored, so a dialog with an empty column-1
			// value on any root closes as Cancel.
			if (NeedsShow())
			{
				DialogResult = DialogResult.Cancel;
			}
		}

		/// <summary>events on this dialog opening.</summary>
		public void OnLoad(object sender, EventArgs e)
		{
			// Each stored value is applied only when one exists.
			if(DevGenOptions.LastWildcardBounds != null)
				DesktopBounds = DevGenOptions.LastWildcardBounds.Value;

			if(DevGenOptions.LastWildcardSplit != null)
				this.m_Container.SplitterDistance = DevGenOptions.LastWildcardSplit.Value;
		}

		private void m_btNew_Click(object sender, EventArgs e)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.InitialDirectory = DevGenOptions.LastSelectedWildcardOptionsFile;
			dlg.Filter = "xml files (*.xml)|*.xml";
			dlg.FilterIndex = 0;
			dlg.RestoreDirectory = true;
			// Switches to the chosen file, loads its options, rebuilds all trees, and then saves
			// the current options to that file.
			if(dlg.ShowDialog() == DialogResult.OK)
			{
				DevGenOptions.LastSelectedWildcardOptionsFile = dlg.FileName;
				this.m_FileNameText.Text = dlg.FileName;
				DevGenWildcardOptions.CurrentFile = dlg.FileName;
				DevGenWildcardOptions.LoadWildcardOptions();
				this.RefillAllttvs();
				DevGenWildcardOptions.SaveWildcardOptions();
			}
			dlg.Dispose();
		}

		private void m_btLoad_Click(object sender, EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.InitialDirectory = DevGenOptions.LastSelectedWildcardOptionsFile;
			dlg.Filter = "xml files (*.xml)|*.xml";
			dlg.FilterIndex = 0;
			dlg.RestoreDirectory = true;
			// Unlike New, nothing is saved here; the trees are rebuilt from the loaded file.
			if(dlg.ShowDialog() == DialogResult.OK)
			{
				DevGenOptions.LastSelectedWildcardOptionsFile = dlg.FileName;
				this.m_FileNameText.Text = dlg.FileName;
				DevGenWildcardOptions.CurrentFile = dlg.FileName;
				DevGenWildcardOptions.LoadWildcardOptions();
				this.RefillAllttvs();
			}
		}

		private void m_btSave_Click(object sender, EventArgs e)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.InitialDirectory = DevGenOptions.LastSelectedWildcardOptionsFile;
			dlg.Filter = "xml files (*.xml)|*.xml";
			dlg.FilterIndex = 0;
			dlg.RestoreDirectory = true;
			// Changes the current file to the chosen name and writes the options there, without
			// reloading or rebuilding the trees.
			if(dlg.ShowDialog() == DialogResult.OK)
			{
				DevGenOptions.LastSelectedWildcardOptionsFile = dlg.FileName;
				this.m_FileNameText.Text = dlg.FileName;
				DevGenWildcardOptions.CurrentFile = dlg.FileName;
				DevGenWildcardOptions.SaveWildcardOptions();
			}
			dlg.Dispose();
		}

		#endregion

		/// <summary>
		/// Disposes the designer components; base.Dispose releases the form and its child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;

		#region Designer generated code

		private System.Windows.Forms.Button m_btOK;

		/// <summary>
		/// The OK and Cancel buttons carry their own DialogResult and also serve as the form's
		/// accept and cancel buttons.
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
			this.m_DevSel = new DeviceSelectionControl();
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
			this.m_FileNameText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_FileNameText.Name = "m_FileNameText";
			this.m_FileNameText.ReadOnly = true;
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

		private SplitContainer m_Container;
		private DeviceSelectionControl m_DevSel;
		/// <summary>
		/// Checked by default in InitializeComponent, which limits GetFiltersForWildcardNode to the
		/// device's own module and that module's parent.
		/// </summary>
		private CheckBox m_CheckOnlyFirstParents;
		private TabControl m_Tabs;
		private Button m_btProperties;
		private Button m_btLoad;
		private Button m_btNew;
		private TextBox m_FileNameText;
		private Button m_btSave;
		private Button m_btCancel;
		#endregion

	}
}
