/*
 * Modal dialog that lists heartbeat consumer entries in a three-column tree table. The caller must
 * call SetFormData before showing it. That call stores each entry's Clone result together with a
 * default node ID and time. The model and one row per stored entry are built only when the form's
 * Shown event fires. There, nonzero defaults are pushed into each row, while zero leaves the row
 * unchanged. OK sets DialogResult.OK and closes, and Cancel closes with DialogResult.Cancel
 * through its designer setting. GetFormData then returns the list of stored clones.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Dialog for editing the heartbeat consumer entries.
    /// </summary>
    [AssociatedOnlineHelpTopicAttribute("core_CANbus_Configuration_Editor.chm::/_can_edt_canopen_manager_general.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_canbus_configuration_editor.chm::/canopen_manager_dialog.htm")]
    public class HeartbeatPropertiesForm : System.Windows.Forms.Form
    {

        /// <summary>
        /// Zero means no default; see the Shown handler.
        /// </summary>
        private int _iDefaultTime = 0;
        private int _iDefaultNodeID = 0;
        private HeartbeatSelectModel _model;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _btCancel;
        private System.Windows.Forms.Button _btOK;
        private TreeTableView _parametersTree;
        private ArrayList _heartbeatConsumer = new ArrayList();

        public HeartbeatPropertiesForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Stores each entry's Clone result rather than the entry itself. Every element must be a
        /// HeartbeatProperties, or the cast throws. Calling this twice appends to the list instead
        /// of replacing it.
        /// </summary>
        public void SetFormData(ArrayList array, int iDefaultNodeID, int iDefaultTime)
        {
            _iDefaultNodeID = iDefaultNodeID;
            _iDefaultTime = iDefaultTime;

            foreach (object o in array)
            {
                object item = ((HeartbeatProperties)o).Clone();
                _heartbeatConsumer.Add(item);
            }
        }
        /// <summary>
        /// Returns the internal list itself, the same instance on every call, whether the user
        /// pressed OK or Cancel.
        /// </summary>
        public ArrayList GetFormData()
        {
            return _heartbeatConsumer;
        }

        /// <summary>
        /// Gives column 0 a fifth of the usable width and splits the rest evenly among the other
        /// columns. For example, with a width of 504 the usable width is 500: column 0 gets 100,
        /// and each of two further columns gets (500 - 100) / 2 = 200.
        /// </summary>
        private void AdjustColumnWidths()
        {
            for (int i = 0; i < _parametersTree.Columns.Count; i++)
            {
                int iNewColWidth = 0;
                int iTreeTableWidth = _parametersTree.Width - 4;
                if (i == 0)
                {
                    iNewColWidth = (int)(iTreeTableWidth * 0.2);
                }
                else
                {
                    iNewColWidth = ((iTreeTableWidth) - ((int)(iTreeTableWidth * 0.2))) / (_parametersTree.Columns.Count - 1);
                }
                _parametersTree.Columns[i].Width = iNewColWidth;
            }
        }

        /// <summary>
        /// Form.Shown fires only the first time the form appears, so the model is built once and
        /// data set with SetFormData afterwards is not shown.
        /// </summary>
        private void HeartbeatPropertiesForm_Shown(object sender, EventArgs e)
        {
            _model = new HeartbeatSelectModel(_parametersTree);

            _parametersTree.Model = _model;
            _parametersTree.Focus();

            for (int i = 0; i < _heartbeatConsumer.Count; i++)
            {
                HeartbeatProperties item = (HeartbeatProperties)_heartbeatConsumer[i];
                HeartbeatNode node = _model.AddHeartbeatNode(item);
                // A zero default leaves the row's own value untouched.
                if (_iDefaultTime != 0)
                {
                    node.HeartBeatDefault = _iDefaultTime;
                }
                if (_iDefaultNodeID != 0)
                {
                    node.DefaultNodeID = _iDefaultNodeID;
                }

            }

            // Widths are set after the model is attached, so the three columns from
            // HeartbeatSelectModel are present.
            AdjustColumnWidths();
        }

        /// <summary>
        /// OK is also the AcceptButton, so pressing Enter ends here too.
        /// </summary>
        private void _btOK_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HeartbeatPropertiesForm));
            this._btCancel = new System.Windows.Forms.Button();
            this._btOK = new System.Windows.Forms.Button();
            this._parametersTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.SuspendLayout();
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.Name = "_btOK";
            this._btOK.Click += new System.EventHandler(this._btOK_Click);
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.AutoRestoreSelection = false;
            this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
            this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = false;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = true;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = false;
            this._parametersTree.Model = null;
            this._parametersTree.MultiSelect = false;
            this._parametersTree.Name = "_parametersTree";
            this._parametersTree.NoSearchStrings = false;
            this._parametersTree.OnlyWhenFocused = false;
            this._parametersTree.OpenEditOnDblClk = true;
            this._parametersTree.ReadOnly = false;
            this._parametersTree.Scrollable = true;
            this._parametersTree.ShowLines = true;
            this._parametersTree.ShowPlusMinus = true;
            this._parametersTree.ShowRootLines = false;
            this._parametersTree.ToggleOnDblClk = false;
            // 
            // HeartbeatPropertiesForm
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.ControlBox = false;
            this.Controls.Add(this._parametersTree);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HeartbeatPropertiesForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Shown += new System.EventHandler(this.HeartbeatPropertiesForm_Shown);
            this.ResumeLayout(false);

        }
        #endregion


    }
}
