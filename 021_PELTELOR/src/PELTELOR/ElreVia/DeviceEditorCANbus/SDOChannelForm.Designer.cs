namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    partial class SDOChannelForm
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SDOChannelForm));
            this._ChannelTreeView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this._pictureBox = new System.Windows.Forms.PictureBox();
            this._lblError = new System.Windows.Forms.Label();
            this._ErrorPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this._ErrorPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ChannelTreeView
            // 
            resources.ApplyResources(this._ChannelTreeView, "_ChannelTreeView");
            this._ChannelTreeView.BackColor = System.Drawing.SystemColors.Window;
            this._ChannelTreeView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ChannelTreeView.DoNotShrinkColumnsAutomatically = false;
            this._ChannelTreeView.ForceFocusOnClick = false;
            this._ChannelTreeView.GridLines = true;
            this._ChannelTreeView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ChannelTreeView.HideSelection = true;
            this._ChannelTreeView.ImmediateEdit = true;
            this._ChannelTreeView.Indent = 20;
            this._ChannelTreeView.KeepColumnWidthsAdjusted = false;
            this._ChannelTreeView.Model = null;
            this._ChannelTreeView.MultiSelect = false;
            this._ChannelTreeView.Name = "_ChannelTreeView";
            this._ChannelTreeView.NoSearchStrings = false;
            this._ChannelTreeView.OpenEditOnDblClk = true;
            this._ChannelTreeView.ReadOnly = false;
            this._ChannelTreeView.Scrollable = true;
            this._ChannelTreeView.ShowLines = true;
            this._ChannelTreeView.ShowPlusMinus = false;
            this._ChannelTreeView.ShowRootLines = false;
            this._ChannelTreeView.ToggleOnDblClk = false;
            this._ChannelTreeView.BeforeEdit += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._ChannelTreeView_BeforeEdit);
            this._ChannelTreeView.AfterEditAccepted += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._ChannelTreeView_AfterEditAccepted);
            this._ChannelTreeView.AfterEditCancelled += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._ChannelTreeView_AfterEditCancelled);
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btOK.Name = "_btOK";
            this._btOK.UseVisualStyleBackColor = true;
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            this._btCancel.UseVisualStyleBackColor = true;
            // 
            // _pictureBox
            // 
            resources.ApplyResources(this._pictureBox, "_pictureBox");
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.TabStop = false;
            // 
            // _lblError
            // 
            resources.ApplyResources(this._lblError, "_lblError");
            this._lblError.Name = "_lblError";
            // 
            // _ErrorPanel
            // 
            resources.ApplyResources(this._ErrorPanel, "_ErrorPanel");
            this._ErrorPanel.Controls.Add(this._pictureBox);
            this._ErrorPanel.Controls.Add(this._lblError);
            this._ErrorPanel.Name = "_ErrorPanel";
            // 
            // SDOChannelForm
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.ControlBox = false;
            this.Controls.Add(this._ErrorPanel);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.Controls.Add(this._ChannelTreeView);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SDOChannelForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SDOChannelForm_FormClosed);
            this.Shown += new System.EventHandler(this.SDOChannelForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this._ErrorPanel.ResumeLayout(false);
            this._ErrorPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ChannelTreeView;
        private System.Windows.Forms.Button _btOK;
        private System.Windows.Forms.Button _btCancel;
        private System.Windows.Forms.PictureBox _pictureBox;
        private System.Windows.Forms.Panel _ErrorPanel;
        private System.Windows.Forms.Label _lblError;
    }
}
