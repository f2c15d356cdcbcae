/*
 * Editor page that shows a slave's IOxS configuration as a tree table. Register builds the
 * three-column view model, creates the controller and loads the icon provider. The controller
 * later passes a loaded SlaveConfig to DisplayData, which rebuilds every root node and creates a
 * node per submodule under the slave, its modules and their submodule devices. After the rebuild,
 * expansion and selection are restored by matching NodeIDs against the previous node list. The
 * expand, collapse and selection handlers keep each model node's Expanded flag and selectedNode in
 * step with the view, and the restore depends on that. The checkbox turns channel nodes on or off
 * and rebuilds from the last slave shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.IOxS
{
	[AssociatedOnlineHelpTopic("core_ProfinetIO_Configuration_Editor.chm::/PNIO_IOxS.htm")]
	public class IOxSControl : UserControl, IEditorPage, IVisibleEditor
	{
		#region instance data

		/// <summary>
		/// Set by Register; until then GetConnector returns null.
		/// </summary>
		private PNIOSlaveConnectorEditor editor;
		private IOxSController controller;
		private IHasDynamicIcons icons;
		private Guid iconFactoryGuid = new Guid("{02867743-ec58-47a2-ae84-4eeaa6617bb0}");

		private DefaultTreeTableModel viewModel;
		/// <summary>
		/// Only the first selected model node is kept, so a rebuild can reselect a node with the
		/// same ID.
		/// </summary>
		private IOxSNodeBase selectedNode;
		private bool hidden;
		/// <summary>
		/// Last config passed to DisplayData, reused by the checkbox handler to rebuild the tree.
		/// </summary>
		private SlaveConfig slave;
		/// <summary>
		/// Holds each top-level submodule node plus every node of each module subtree, flattened;
		/// RestoreNodes indexes these by ID.
		/// </summary>
		List<IOxSNodeBase> nodes;
		/// <summary>
		/// Mirrors the checkbox; when false, CreateSubmoduleNode adds only status nodes and no
		/// channel nodes.
		/// </summary>
		private bool showIOChannels = true;

		private IContainer components;
		private TreeTableView treeModel;
		private CheckBox showIOCheckBox;

		#endregion

		#region Constructor, Destructor
		public IOxSControl()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region IEditorPage Members

		public string PageName
		{
			get { return Strings.IOxS_PageName; }
		}

		public Icon Icon
		{
			get { return null; }
		}

		public Control Control
		{
			get { return this; }
		}

		#endregion

		#region manage register/unregister

		/// <summary>
		/// Init runs first because it attaches the view model and tree events. The controller
		/// subscribes to project changes in its constructor. DisplayData needs the icon provider
		/// for module rows.
		/// </summary>
		internal void Register(PNIOSlaveConnectorEditor editor)
		{
			this.editor = editor;

			Init();

			this.controller = new IOxSController(this, editor.IoxsModes);

			//load icons
			icons = ComponentManager.Singleton.InstanceFactory.CreateInstance(iconFactoryGuid) as IHasDynamicIcons;
		}

		/// <summary>
		/// Column order here must match IOxSColumnIndex 0 to 2, because the nodes' GetValue and
		/// SetValue are keyed by those indices.
		/// </summary>
		private void Init()
		{
			viewModel = new DefaultTreeTableModel();

			viewModel.AddColumn(Strings.IOxS_Column_Submodule, HorizontalAlignment.Left, new IconLabelTreeTableViewRenderer(false), new CheckboxEditor(), true);
			viewModel.AddColumn(Strings.IOxS_Column_Variable, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, new IOEditor(), true);
			viewModel.AddColumn(Strings.IOxS_Column_Address, HorizontalAlignment.Left, new IconLabelTreeTableViewRenderer(false), new IOEditor(), true);

			treeModel.Model = viewModel;
			treeModel.SelectionChanged += new EventHandler(treeModel_SelectionChanged);
			treeModel.AfterExpand += new TreeTableViewEventHandler(treeModel_AfterExpand);
			treeModel.AfterCollapse += new TreeTableViewEventHandler(treeModel_AfterCollapse);
		}

		/// <summary>
		/// The state is stored on the model node so RestoreNodes can reapply it after the next
		/// rebuild.
		/// </summary>
		void treeModel_AfterCollapse(object sender, TreeTableViewEventArgs e)
		{
			IOxSNodeBase node = treeModel.GetModelNode(e.Node) as IOxSNodeBase;
			node.Expanded = false;
		}

		void treeModel_AfterExpand(object sender, TreeTableViewEventArgs e)
		{
			IOxSNodeBase node = treeModel.GetModelNode(e.Node) as IOxSNodeBase;
			node.Expanded = true;
		}

		/// <summary>
		/// With multi-select on, only SelectedNodes[0] is remembered; an empty selection clears it.
		/// </summary>
		void treeModel_SelectionChanged(object sender, EventArgs e)
		{
			if (treeModel.SelectedNodes.Count > 0)
			{
				TreeTableViewNode viewnode = treeModel.SelectedNodes[0];
				selectedNode = treeModel.GetModelNode(viewnode) as IOxSNodeBase;
			}
			else
			{
				selectedNode = null;
			}
		}

		/// <summary>
		/// Detaches the controller from project-structure events; after this, changes no longer
		/// trigger reloads.
		/// </summary>
		internal void Unregister(PNIOSlaveConnectorEditor editor)
		{
			controller.Dispose();
		}


		#endregion

		#region IVisibleEditor Members

		/// <summary>
		/// Showing the page makes the controller visible, which reloads at once if the project
		/// changed while the page was hidden.
		/// </summary>
		public bool IsHidden
		{
			get { return this.hidden; }
			set
			{
				hidden = value;
				controller.Visible = !hidden;
			}
		}

		#endregion

		#region model updating
		internal void Reload()
		{
			controller.Reload();
		}

		/// <summary>
		/// Disables the tree while the controller reloads or writes an IOxS change; Unlock
		/// re-enables it.
		/// </summary>
		public void Lock()
		{
			this.treeModel.Enabled = false;
		}

		public void Unlock()
		{
			this.treeModel.Enabled = true;
		}

		#endregion

		#region TreeModel creation

		/// <summary>
		/// Child order is input channels, InputPS, output channels, OutputPS. Only ReadWrite
		/// channels become IO nodes. A submodule with inputs only gets InputPS; one with outputs
		/// only gets OutputPS; one with both gets both; one with neither still gets InputPS.
		/// </summary>
		private SubmoduleNode CreateSubmoduleNode(PNIODevice pnDevice, Submodule submodule)
		{
			SubmoduleNode snode = new SubmoduleNode(controller, pnDevice, submodule);

			bool hasInput = submodule.inputInfos.Count > 0;
			bool hasOutput = submodule.outputInfos.Count > 0;

			if (showIOChannels)
			{

				//create input ChannelNodes -> this_device -> submodules -> in_channels

				foreach (ParamChannelInfo channelInfo in submodule.inputInfos)
				{
					if (channelInfo.accessRight == AccessRight.ReadWrite)
					{
						IONode iNode = CreateIONode(controller, ChannelType.Input, snode, channelInfo);
						snode.AddChild(iNode);
					}
				}
			}

			//create inputps node -> this_device -> submodules -> inputps
			if (hasInput || (!hasInput && !hasOutput))
			{
				IOxSNode pNode = new IOxSNode(controller, snode, submodule.inputPS, IOxSNode.IOxSType.InputPS);
				snode.AddChild(pNode);
			}

			if (showIOChannels)
			{
				//create output ChannelNodes -> this_device -> submodules -> out_channels
				foreach (ParamChannelInfo channelInfo in submodule.outputInfos)
				{
					if (channelInfo.accessRight == AccessRight.ReadWrite)
					{
						IONode iNode = CreateIONode(controller, ChannelType.Output, snode, channelInfo);
						snode.AddChild(iNode);
					}

				}
			}

			//create outputps node -> this_device -> submodules -> outputps
			if (hasOutput)
			{
				IOxSNode pNode = new IOxSNode(controller, snode, submodule.outputPS, IOxSNode.IOxSType.OutputPS);
				snode.AddChild(pNode);
			}

			return snode;
		}

		/// <summary>
		/// Recursive: each sub-channel gets the same channel type and submodule node as its parent.
		/// Sub-channels are added without the access-right check applied at the top level.
		/// </summary>
		private IONode CreateIONode(IOxSController controller, ChannelType channelType, SubmoduleNode submoduleNode, ChannelInfo channelInfo)
		{
			IONode ioNodes = new IONode(controller, submoduleNode, channelInfo);
			ioNodes.ChannelType = channelType;
			foreach (ChannelInfo subInfo in channelInfo.subChannels)
			{
				IONode subnode = CreateIONode(controller, channelType, submoduleNode, subInfo);
				ioNodes.AddChild(subnode);
			}
			return ioNodes;
		}

		#endregion

		#region display functions

		/// <summary>
		/// Asks the editor frame for this editor's connector; returns null before Register.
		/// </summary>
		public IConnector GetConnector(bool writable)
		{
			IConnector connector = null;
			if (editor != null)
			{
				connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, writable);
			}
			return connector;
		}

		/// <summary>
		/// The old list is captured before being replaced so RestoreNodes can carry expansion and
		/// selection over. BeginUpdate and EndUpdate bracket the rebuild.
		/// </summary>
		internal void DisplayData(SlaveConfig slave)
		{
			List<IOxSNodeBase> oldNodes = nodes;
			//History data: nodes with isSelected and isExpanded
			this.slave = slave;
			this.nodes = new List<IOxSNodeBase>();

			this.treeModel.BeginUpdate();

			viewModel.ClearRootNodes();

			//create this_device node
			//create nodes from submodules which are on the slave
			foreach (Submodule submodule in slave.submodules)
			{
				SubmoduleNode snode = CreateSubmoduleNode(slave, submodule);
				viewModel.AddRootNode(snode);
				this.nodes.Add(snode);
			}

			//create modules
			foreach (ModuleConfig moduleDevice in slave.moduleDevices)
			{
				// The module's icon comes from its meta object stub in the primary project, looked
				// up by the module's guid.
				IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(IOxSController.PrimaryProjectHandle, moduleDevice.guid);
				Icon icon = icons.GetSmallIcon(mos);

				PNDeviceNode moduleNode = new PNDeviceNode(controller, moduleDevice);
				moduleNode.Icon = icon;

				foreach (Submodule submodule in moduleDevice.internalSubmodules)
				{
					// -> module -> submodules
					SubmoduleNode snode = CreateSubmoduleNode(moduleDevice, submodule);
					moduleNode.AddChild(snode);
				}

				//create submodules which are on module devices
				foreach (SubmoduleConfig submoduleDevice in moduleDevice.submoduleDevices)
				{
					IMetaObjectStub submodmos = SystemInstances.ObjectMgr.GetMetaObjectStub(IOxSController.PrimaryProjectHandle, submoduleDevice.guid);
					Icon submodicon = icons.GetSmallIcon(submodmos);

					PNDeviceNode submoduleNode = new PNDeviceNode(controller, submoduleDevice);
					submoduleNode.Icon = submodicon;
					//-> module -> submodules

					SubmoduleNode snode = CreateSubmoduleNode(submoduleDevice, submoduleDevice.submodule);
					submoduleNode.AddChild(snode);

					moduleNode.AddChild(submoduleNode);
				}

				//-> this_device -> modules
				viewModel.AddRootNode(moduleNode);
				// Flattens the module subtree in pre-order so each node can be matched by ID on
				// the next rebuild.
				this.nodes.AddRange(List(moduleNode));
			}

			//restore data
			try
			{
				RestoreNodes(this.nodes, oldNodes);
			}
			catch (Exception ) { }
			this.treeModel.EndUpdate();
		}

		/// <summary>
		/// On the first display (oldNodes null), every listed node except IO nodes is expanded.
		/// Otherwise the new nodes are indexed by ID, any new node whose old counterpart was
		/// expanded is expanded, and the remembered selection is re-applied.
		/// </summary>
		private void RestoreNodes(List<IOxSNodeBase> nodes, List<IOxSNodeBase> oldNodes)
		{
			if (oldNodes == null)
			{
				//expand all - initial
				foreach (IOxSNodeBase modelNode in nodes)
				{
					if (modelNode is IONode)
						continue;
					TreeTableViewNode viewNode = treeModel.GetViewNode(modelNode);
					viewNode.Expand(); //force updating the node
				}
			}
			else
			{

				//create index dictionary
				Dictionary<NodeID, IOxSNodeBase> indexView = new Dictionary<NodeID, IOxSNodeBase>(NodeID.Comparer);
				foreach (IOxSNodeBase modelNode in nodes)
				{
					indexView.Add(modelNode.ID, modelNode);
				}

				//expand nodes
				List<IOxSNodeBase> toExpand = new List<IOxSNodeBase>();
				foreach (IOxSNodeBase modelNode in oldNodes)
				{
					if (modelNode.Expanded)
					{
						IOxSNodeBase node = null;
						if (indexView.TryGetValue(modelNode.ID, out node))
							toExpand.Add(node);
					}
				}
				foreach (IOxSNodeBase modelNode in toExpand)
				{
					TreeTableViewNode viewNode = treeModel.GetViewNode(modelNode);
					viewNode.Expand(); //force updating the node
				}

				//select node
				if (selectedNode != null)
				{
					IOxSNodeBase toSelect = null;
					if (indexView.TryGetValue(selectedNode.ID, out toSelect))
					{
						TreeTableViewNode viewNode = treeModel.GetViewNode(toSelect);
						// Scrolls to and focuses the node before marking it selected.
						if (!viewNode.Visible)
							viewNode.EnsureVisible(0);
						if (!viewNode.Focused)
							viewNode.Focus(0, true);
						viewNode.Selected = true;
					}
				}
			}
		}

		private void StoreExpanded(IOxSNodeBase modelNode)
		{
			TreeTableViewNode viewNode = treeModel.GetViewNode(modelNode);
			modelNode.Expanded = viewNode.Expanded;
			foreach (IOxSNodeBase child in modelNode.Children)
			{
				StoreExpanded(child);
			}
		}

		/// <summary>
		/// Pre-order flattening: a module with submodule nodes A (child a) and B (child b) gives
		/// [module, A, a, B, b].
		/// </summary>
		private List<IOxSNodeBase> List(IOxSNodeBase modelNode)
		{
			List<IOxSNodeBase> nodes = new List<IOxSNodeBase>();
			nodes.Add(modelNode);
			foreach (IOxSNodeBase child in modelNode.Children)
			{
				nodes.AddRange(List(child));
			}
			return nodes;
		}
		#endregion

		/// <summary>
		/// Rebuilds from the stored slave with the new filter; the restore keeps matching nodes
		/// expanded and selected.
		/// </summary>
		private void showIOCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			this.showIOChannels = showIOCheckBox.Checked;
			DisplayData(this.slave);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(IOxSControl));
			this.treeModel = new TreeTableView();
			this.showIOCheckBox = new CheckBox();
			this.SuspendLayout();
			// 
			// treeModel
			// 
			resources.ApplyResources(this.treeModel, "treeModel");
			this.treeModel.BackColor = SystemColors.Window;
			this.treeModel.BorderStyle = BorderStyle.Fixed3D;
			this.treeModel.DoNotShrinkColumnsAutomatically = true;
			this.treeModel.ForceFocusOnClick = false;
			this.treeModel.GridLines = true;
			this.treeModel.HeaderStyle = ColumnHeaderStyle.Clickable;
			this.treeModel.HideSelection = false;
			this.treeModel.ImmediateEdit = true;
			this.treeModel.Indent = 20;
			this.treeModel.KeepColumnWidthsAdjusted = true;
			this.treeModel.Model = null;
			this.treeModel.MultiSelect = true;
			this.treeModel.Name = "treeModel";
			this.treeModel.OpenEditOnDblClk = true;
			this.treeModel.ReadOnly = false;
			this.treeModel.Scrollable = true;
			this.treeModel.ShowLines = true;
			this.treeModel.ShowPlusMinus = true;
			this.treeModel.ShowRootLines = true;
			// 
			// showIOCheckBox
			// 
			resources.ApplyResources(this.showIOCheckBox, "showIOCheckBox");
			this.showIOCheckBox.Checked = true;
			this.showIOCheckBox.CheckState = CheckState.Checked;
			this.showIOCheckBox.Name = "showIOCheckBox";
			this.showIOCheckBox.UseVisualStyleBackColor = true;
			this.showIOCheckBox.CheckedChanged += new EventHandler(this.showIOCheckBox_CheckedChanged);
			// 
			// IOxSControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.showIOCheckBox);
			this.Controls.Add(this.treeModel);
			this.Name = "IOxSControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

	}
}
