/*
 * Dialog that lists network adapters in a tree table so one can be chosen. Callers add adapters,
 * and after OK or a double-click they read the choice with GetSelectedAdapter, which maps the
 * selected view row back to its model node.
 */
namespace PELTELOR.ElreVia.Ethercat
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Controls.Controls;

	public class NetworkAdaptersForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button _btAbort;
		private System.Windows.Forms.Button _btOk;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _adapterTree;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private NetworkAdapterModel _model;


		public NetworkAdaptersForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The model needs the tree that InitializeComponent creates, so it must be built after
			// that call.
			_model = new NetworkAdapterModel(_adapterTree);
			_adapterTree.Model = _model;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkAdaptersForm));
			this._btAbort = new System.Windows.Forms.Button();
			this._btOk = new System.Windows.Forms.Button();
			this._adapterTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.SuspendLayout();
			// 
			// _btAbort
			// 
			resources.ApplyResources(this._btAbort, "_btAbort");
			this._btAbort.DialogResult = System.Windows.Forms.DialogResult.Abort;
			this._btAbort.Name = "_btAbort";
			this._btAbort.Click += new System.EventHandler(this.button1_Click);
			// 
			// _btOk
			// 
			resources.ApplyResources(this._btOk, "_btOk");
			this._btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btOk.Name = "_btOk";
			this._btOk.Click += new System.EventHandler(this._okButton_Click);
			// 
			// _adapterTree
			// 
			this._adapterTree.AllowColumnReorder = false;
			resources.ApplyResources(this._adapterTree, "_adapterTree");
			this._adapterTree.AutoRestoreSelection = false;
			this._adapterTree.BackColor = System.Drawing.SystemColors.Window;
			this._adapterTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._adapterTree.DoNotShrinkColumnsAutomatically = false;
			this._adapterTree.ForceFocusOnClick = false;
			this._adapterTree.GridLines = false;
			this._adapterTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._adapterTree.ImmediateEdit = false;
			this._adapterTree.Indent = 20;
			this._adapterTree.KeepColumnWidthsAdjusted = false;
			this._adapterTree.Model = null;
			this._adapterTree.MultiSelect = true;
			this._adapterTree.Name = "_adapterTree";
			this._adapterTree.NoSearchStrings = false;
			this._adapterTree.OnlyWhenFocused = false;
			this._adapterTree.OpenEditOnDblClk = false;
			this._adapterTree.ReadOnly = false;
			this._adapterTree.Scrollable = true;
			this._adapterTree.ShowLines = true;
			this._adapterTree.ShowPlusMinus = true;
			this._adapterTree.ShowRootLines = true;
			this._adapterTree.ToggleOnDblClk = false;
			this._adapterTree.DoubleClick += new System.EventHandler(this._adapterTree_DoubleClick);
			// 
			// NetworkAdaptersForm
			// 
			this.AcceptButton = this._btOk;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._btAbort;
			this.ControlBox = false;
			this.Controls.Add(this._adapterTree);
			this.Controls.Add(this._btOk);
			this.Controls.Add(this._btAbort);
			this.Name = "NetworkAdaptersForm";
			this.ResumeLayout(false);

		}
		#endregion

		public void AddAdapter(NetworkAdapter adapter)
		{
			_model.AddAdapter(adapter);
			// All columns are resized after every added adapter, so each call refits widths to the
			// rows added so far.
			for (int l_i = 0; l_i < _adapterTree.Columns.Count; l_i++)
			{
				_adapterTree.AdjustColumnWidth(l_i, true);
			}
		}

		public NetworkAdapter GetSelectedAdapter() 
		{
			if (_adapterTree.SelectedNodes.Count > 0) 
			{
				try 
				{
					TreeTableViewNode node = _adapterTree.SelectedNodes[0];
					// Only the first selected row is used. A failed cast or lookup is swallowed
					// and returns null.
					NetworkAdapterNode l_node = (NetworkAdapterNode) _adapterTree.GetModelNode(node);
					if (l_node != null) 
					{
						return l_node.Adapter;
					}
				} 
				catch {}
			}
			return null;
			
		}

		private void _okButton_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			this.Close();
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			// Abort disposes the form rather than closing it, while the button itself carries
			// DialogResult.Abort.
			this.Dispose();
		}

		private void _adapterTree_DoubleClick(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			this.Close();
		}

	}
}
