/*
 * Shows a fixed dialog listing network variable parameters in a three-column tree table with
 * parameter, value and default value columns. The constructor builds the controls, wraps the given
 * array in a NetVarParameterModel, attaches the model to the view and then fills it with one root
 * node per parameter. OK sets DialogResult.OK and closes, while Cancel returns Cancel through the
 * DialogResult set on its button.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// Dialog to set configuration options for network variables.
	/// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_f_networkvariables.htm"),
		AssociatedOnlineHelpTopic("core.frame.overview.chm::/network_variables.htm")]
    public class NetworkProtocolSettings : System.Windows.Forms.Form
    {
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableView;
        private System.Windows.Forms.Button _buttonOK;
        private System.Windows.Forms.Button _buttonCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Kept by reference; the model holds the same array, so nodes work on the caller's
        /// parameter objects.
        /// </summary>
        private INetVarParameter[] _nwParams;
        private NetVarParameterModel _model;

		public NetworkProtocolSettings(INetVarParameter[] parameter)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			_nwParams = parameter;
			// The model is attached to the view before Refill, so the rows added by Refill appear
			// in the already bound view.
			_model = new NetVarParameterModel(_nwParams);
			_treeTableView.Model = _model;
			_model.Refill();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkProtocolSettings));
			this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._buttonOK = new System.Windows.Forms.Button();
			this._buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _treeTableView
			// 
			this._treeTableView.AccessibleDescription = null;
			this._treeTableView.AccessibleName = null;
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BackgroundImage = null;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._treeTableView.DoNotShrinkColumnsAutomatically = false;
			this._treeTableView.Font = null;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = true;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = false;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.OpenEditOnDblClk = true;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = true;
			this._treeTableView.ShowPlusMinus = false;
			this._treeTableView.ShowRootLines = false;
			// 
			// _buttonOK
			// 
			this._buttonOK.AccessibleDescription = null;
			this._buttonOK.AccessibleName = null;
			resources.ApplyResources(this._buttonOK, "_buttonOK");
			this._buttonOK.BackgroundImage = null;
			this._buttonOK.Font = null;
			this._buttonOK.Name = "_buttonOK";
			this._buttonOK.Click += new System.EventHandler(this._buttonOK_Click);
			// 
			// _buttonCancel
			// 
			this._buttonCancel.AccessibleDescription = null;
			this._buttonCancel.AccessibleName = null;
			resources.ApplyResources(this._buttonCancel, "_buttonCancel");
			this._buttonCancel.BackgroundImage = null;
			this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._buttonCancel.Font = null;
			this._buttonCancel.Name = "_buttonCancel";
			// 
			// NetworkProtocolSettings
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Controls.Add(this._buttonCancel);
			this.Controls.Add(this._buttonOK);
			this.Controls.Add(this._treeTableView);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NetworkProtocolSettings";
			this.ShowIcon = false;
			this.ResumeLayout(false);

		}
		#endregion
		#region TreeTable Eventhandler
        
		/// <summary>
		/// DialogResult is set before Close so that ShowDialog callers see OK.
		/// </summary>
		private void _buttonOK_Click(object sender, System.EventArgs e) 
		{
			DialogResult = DialogResult.OK;
			Close();
        }
        #endregion
    }

    /// <summary>
    /// Adapts an INetVarParameter array to the tree table: the three columns are fixed at
    /// construction and rows come from Refill.
    /// </summary>
    class NetVarParameterModel : AbstractTreeTableModel
    {
        private INetVarParameter[] _params;

        public NetVarParameterModel(INetVarParameter[] prms)
        {
            _params = prms;

            UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextParameter"),
                                       HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                                       TextBoxTreeTableViewEditor.TextBox, false);
            // The value column is the only one added with its final flag set to true; parameter
            // and default value are added with false.
            UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextValue"),
                                       HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                                       TextBoxTreeTableViewEditor.TextBox, true);
            
            UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextDefaultValue"),
                                       HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                                       TextBoxTreeTableViewEditor.TextBox, false);
        }
        
        #region IModel

        /// <summary>
        /// Clears existing rows first, so calling it again rebuilds the table rather than appending
        /// duplicates. The rows follow array order, so parameter 0 becomes the first row.
        /// </summary>
        public void Refill()
        {
            UnderlyingModel.ClearRootNodes();

            ArrayList parms = new ArrayList();
            foreach (INetVarParameter param in _params)
            {
                // Each node gets the parameter and this model, with no filtering, so every entry
                // of _params appears.
                NetVarParameterNode o = new NetVarParameterNode(param, this);

                UnderlyingModel.AddRootNode(o);
                parms.Add(param.Name);
            }
        }
        #endregion
    }
    
}
