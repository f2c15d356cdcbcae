/*
 * Shows a fixed dialog that names a project in a read-only text box and lists dongle entries in a
 * tree-table view, with a single close button that serves as both accept and cancel. Callers
 * construct it, then call Initialize with the project name and dongle encryption data before
 * showing it. Initialize builds a DongleListModel from that data and attaches it to the view. On
 * load the first node is selected and focused, every column is fitted, and focus moves to the
 * list.
 */
#pragma warning disable 1591

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FileCommands
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Long file history.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Long file history.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Generated code.")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_open_project.htm")]
    [AssociatedOnlineHelpTopic("core.filecommands.file.chm::/open_project.htm")]
    public class DongleRequiredDialog : Form
    {
        public DongleRequiredDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Call this before showing the form, so that OnLoad's selection and column fitting run
        /// against the model assigned here.
        /// </summary>
        internal void Initialize(string stProjectName, IDongleEncryption dongleEncryption)
        {
            _textBox.Text = stProjectName;

            DongleListModel model = new DongleListModel();
            model.Load(dongleEncryption);
            _dongleListView.Model = model;
        }
        
        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Form.Load"/> event.
        /// </summary>
        /// <param name="e">A <see cref="System.EventArgs"/> containing data related to the event.</param>
        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            // An empty list skips selection, but the columns are still fitted and the list still
            // takes focus.
            if (_dongleListView.Nodes.Count > 0)
            {
                _dongleListView.Nodes[0].Selected = true;
                _dongleListView.Nodes[0].Focus(0);
            }

            // The columns are fitted after the selection step, once the model's rows are in the
            // view.
            for (int column = 0; column < _dongleListView.Columns.Count; ++column)
            {
                _dongleListView.AdjustColumnWidth(column, true);
            }

            // Focus goes to the list last, after the first node has been focused.
            _dongleListView.Focus();
        }

        #region Implementation

        /// <summary>
        /// The designer container is disposed only for a managed dispose; the base class then
        /// releases the form itself.
        /// </summary>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Generated code.")]
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources

				 = new System.ComponentModel.ComponentResourceManager(typeof(DongleRequiredDialog));
			this._textBox = new System.Windows.Forms.TextBox();
			this._dongleListView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._closeButton = new System.Windows.Forms.Button();
			System.Windows.Forms.PictureBox pictureBox1;
			System.Windows.Forms.Label label1;
			System.Windows.Forms.Label label3;
			pictureBox1 = new System.Windows.Forms.PictureBox();
			label1 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			resources.ApplyResources(pictureBox1, "pictureBox1");
			pictureBox1.Name = "pictureBox1";
			pictureBox1.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// _textBox
			// 
			this._textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this._textBox, "_textBox");
			this._textBox.Name = "_textBox";
			this._textBox.ReadOnly = true;
			// 
			// label3
			// 
			resources.ApplyResources(label3, "label3");
			label3.Name = "label3";
			// 
			// _dongleListView
			// 
			this._dongleListView.BackColor = System.Drawing.SystemColors.Window;
			this._dongleListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._dongleListView.DoNotShrinkColumnsAutomatically = false;
			this._dongleListView.GridLines = false;
			this._dongleListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._dongleListView.HideSelection = false;
			this._dongleListView.ImmediateEdit = false;
			this._dongleListView.Indent = 20;
			this._dongleListView.KeepColumnWidthsAdjusted = false;
			resources.ApplyResources(this._dongleListView, "_dongleListView");
			this._dongleListView.Model = null;
			this._dongleListView.MultiSelect = false;
			this._dongleListView.Name = "_dongleListView";
			this._dongleListView.OpenEditOnDblClk = false;
			this._dongleListView.ReadOnly = false;
			this._dongleListView.Scrollable = true;
			this._dongleListView.ShowLines = false;
			this._dongleListView.ShowPlusMinus = false;
			this._dongleListView.ShowRootLines = false;
			// 
			// _closeButton
			// 
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._closeButton, "_closeButton");
			this._closeButton.Name = "_closeButton";
			this._closeButton.UseVisualStyleBackColor = true;
			// 
			// DongleRequiredDialog
			// 
			this.AcceptButton = this._closeButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._closeButton;
			this.Controls.Add(this._closeButton);
			this.Controls.Add(this._dongleListView);
			this.Controls.Add(label3);
			this.Controls.Add(this._textBox);
			this.Controls.Add(label1);
			this.Controls.Add(pictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DongleRequiredDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

        private IContainer components = null;
		private TextBox _textBox;
		private TreeTableView _dongleListView;
		private Button _closeButton;
        #endregion Implementation
    }
}

#pragma warning restore 1591
