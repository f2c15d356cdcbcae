using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceScan
{
	partial class DeviceDescriptionSelectForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceDescriptionSelectForm));
			this._btOk = new System.Windows.Forms.Button();
			this._btCancel = new System.Windows.Forms.Button();
			this._treetable = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.SuspendLayout();
			// 
			// _btOk
			// 
			resources.ApplyResources(this._btOk, "_btOk");
			this._btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btOk.Name = "_btOk";
			this._btOk.UseVisualStyleBackColor = true;
			this._btOk.Click += new System.EventHandler(this._btOk_Click);
			resources.ApplyResources(this._btCancel, "_btCancel");
			this._btCancel.DialogResult = DialogResult.Cancel;
			this._btCancel.Name = "_btCancel";
			this._btCancel.UseVisualStyleBackColor = true;
			this._btCancel.Click += new System.EventHandler(this._btCancel_Click);
			// 
			// _treetable
			// 
			resources.ApplyResources(this._treetable, "_treetable");
			this._treetable.BackColor = System.Drawing.SystemColors.Window;
			this._treetable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._treetable.DoNotShrinkColumnsAutomatically = false;
			this._treetable.ForceFocusOnClick = false;
			this._treetable.GridLines = false;
			this._treetable.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._treetable.HideSelection = true;
			this._treetable.ImmediateEdit = false;
			this._treetable.Indent = 20;
			this._treetable.KeepColumnWidthsAdjusted = false;
			this._treetable.Model = null;
			this._treetable.MultiSelect = false;
			this._treetable.Name = "_treetable";
			this._treetable.NoSearchStrings = true;
			this._treetable.OpenEditOnDblClk = false;
			this._treetable.ReadOnly = false;
			this._treetable.Scrollable = true;
			this._treetable.ShowLines = true;
			this._treetable.ShowPlusMinus = false;
			this._treetable.ShowRootLines = true;
			this._treetable.ToggleOnDblClk = false;
			this._treetable.SelectionChanged += new System.EventHandler(this._treetable_SelectionChanged);
			this._treetable.DoubleClick += new EventHandler(treeTableView1_DoubleClick);

			// 
			// DeviceSelectForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btCancel;
			this.Controls.Add(this._treetable);
			this.Controls.Add(this._btCancel);
			this.Controls.Add(this._btOk);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeviceSelectForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);

		}

		#endregion

		private Button _btOk;
		private Button _btCancel;
		private TreeTableView _treetable;
	}


	#region class DeviceDescriptionSelectForm
	///<summary>Displays a dialog listing device descriptions with selecting capability.</summary>
	///<remarks>An instance displays a dialog containing the list of device descriptions passed at construction.<p>
	///With <see cref="GetSelectedIndex">GetSelectedIndex</see> the caller gets the selected device description as an index of the device description list.
	///</remarks>
	public partial class DeviceDescriptionSelectForm : Form
	{
		private LDictionary<IDeviceDescription, string> _dictDevices;
		private DeviceDescriptionSelectModel _model;

		///<summary>Creates a device description selecting dialog.</summary>
		///<param name="dictDevices">The device description(s) to display.</param>
		public DeviceDescriptionSelectForm(LDictionary<IDeviceDescription, string> dictDevices)
		{
			InitializeComponent();

			_dictDevices = dictDevices;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			_model = new DeviceDescriptionSelectModel(_treetable);
			_treetable.Model = _model;
			foreach (IDeviceDescription devDesc in _dictDevices.Keys)
			{
				_model.AddRootNode(devDesc);
			}
			for(int i=0;i<_treetable.Columns.Count;++i)
				_treetable.AdjustColumnWidth(i, true);
			try
			{
				_treetable.TopNode.Selected = true;
			}
			catch
			{
				// do nothing
			}
		}


		private void _btOk_Click(Object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void _btCancel_Click(Object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Close dialog on double click!
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void treeTableView1_DoubleClick(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		///<summary>Gets the index of the selected device description.</summary>
		///<remarks>When the dialog closes, the index of the selected device description is available with the returned value.
		///The index is always the index of a device description where <see cref="IDeviceDescription.DeviceInfo">DeviceInfo</see>.
		///<see cref="IDeviceInfo.Name">Name</see> is equal to the selected type.
		///</remarks>
		///<returns>The index &gt;= 0 or -1 if the dialog had not selected a device description on close.
		///A value &lt;= -1 is returned, too, if the selected device description is not in <see cref="_dictDevices"/> (in this case most likely something is wrong...).
		///</returns>
		public int GetSelectedIndex
		{
			get
			{
				if (_treetable.SelectedNodes != null && _treetable.SelectedNodes.Count > 0)
				{
					TreeTableViewNode selectedNode = _treetable.SelectedNodes[0];
					DeviceDescriptionSelectNode selectedDescNode = _treetable.GetModelNode(selectedNode) as DeviceDescriptionSelectNode;

					if (selectedDescNode != null)
					{
						int idx = 0;
						
						foreach (IDeviceDescription desc in _dictDevices.Keys)
						{
							if (object.ReferenceEquals(desc, selectedDescNode.DevDesc))
								return idx;
							
							++idx;
						}
					}
				}
				return -1;
			}
		}

		private void _treetable_SelectionChanged(object sender, EventArgs e)
		{
			if (_treetable.SelectedNodes != null && _treetable.SelectedNodes.Count > 0)
				_btOk.Enabled = true;
			else
				_btOk.Enabled = false;
		}
	}
	#endregion


	#region class DeviceDescriptionSelectModel
	internal class DeviceDescriptionSelectModel : AbstractTreeTableModel
	{
		private TreeTableView _view;

		public DeviceDescriptionSelectModel(TreeTableView view)
		{
			_view = view;

			// add columns
			UnderlyingModel.AddColumn(strings.ColumnName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(strings.ColumnVendor, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(strings.ColumnVersion, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(strings.ColumnOrderNumber, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(strings.ColumnDescription, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}
		
		/// <summary>
		/// Add a root node in the tree model
		/// </summary>
		/// <param name="devdesc">The device description</param>
		/// <returns>The node added to the model</returns>
		public DeviceDescriptionSelectNode AddRootNode(IDeviceDescription devdesc)
		{
			DeviceDescriptionSelectNode node = null;

			try
			{
				_view.BeginUpdate();
				
				node = new DeviceDescriptionSelectNode(devdesc, this);
				UnderlyingModel.AddRootNode(node);
			}
			finally
			{
				_view.EndUpdate();
			}
			return node;
		}
		
	}
	#endregion

	#region class DeviceDescriptionSelectNode
	internal class DeviceDescriptionSelectNode : ITreeTableNode
	{
		#region fields

		private DeviceDescriptionSelectModel _model;
		private IDeviceDescription _devDesc;

		#endregion

		#region constructor

		public DeviceDescriptionSelectNode(IDeviceDescription devdesc, DeviceDescriptionSelectModel model)
		{
			_devDesc = devdesc;
			_model = model;
		}
	
		#endregion
	
		#region properties

		/// <summary>
		/// The device description associated with this node.
		/// </summary>
		public IDeviceDescription DevDesc
		{
			get { return _devDesc; }
		}

		#endregion

		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return 0;
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
					// Name
				case 0:
					return _devDesc.DeviceInfo.Name;

					// Vendor
				case 1:
					return _devDesc.DeviceInfo.Vendor;

					// Version
				case 2:
					return _devDesc.DeviceIdentification.Version;

					// Order number
				case 3:
					return _devDesc.DeviceInfo.OrderNumber;

					// Description
				case 4:
					return _devDesc.DeviceInfo.Description;

				default:
					return String.Empty;
			}
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}
		#endregion
	}
	#endregion

}
