/*
 * Shows update information for one download and lets the user start, cancel or close it. The start
 * button puts the form into the DOWNLOAD state and hands the stored URL and the form itself to the
 * download manager singleton. UpdateProgress moves the bar and pumps the message loop, and
 * Canceled reports the state. The cancel link only switches the state back and re-enables closing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_package_manager.htm")]
	public class ProgressDialog : System.Windows.Forms.Form
	{
		#region Fields

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Starts as CANCEL, so Canceled is true until the start button has been pressed.
		/// </summary>
		private DialogState _state = DialogState.CANCEL;
		private System.Windows.Forms.ProgressBar _progressBar;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label _downloadStatus;
		private System.Windows.Forms.LinkLabel _cancelLabel;
		private System.Windows.Forms.GroupBox _downloadBox;
		private System.Windows.Forms.Button _startDownloadButton;
		private System.Windows.Forms.Button _closeButton;
		private System.Windows.Forms.GroupBox _updateInfoBox;
		private System.Windows.Forms.RichTextBox _richTextBox;
		private Uri _url; 
		#endregion

		#region Constructor

		public enum DialogState
		{
			DOWNLOAD,
			CANCEL
		}

		public ProgressDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// update user interface
			System.Windows.Forms.Application.DoEvents();
			this.Refresh();
		}

		/// <summary>
		/// The URL is only stored here and is used by the start button. A null or empty infoText
		/// keeps whatever text the designer resources put in the box.
		/// </summary>
		public ProgressDialog(Uri url, string infoText): this()
		{
			_url = url;
			if(!String.IsNullOrEmpty(infoText))
			{
				_richTextBox.Text = infoText;
			}
			// set status
			_downloadStatus.Text = Properties.Resources.DownloadIdle;
			//init cancel label
			_cancelLabel.Enabled = false;
		}
		#endregion

		#region Methods

		/// <summary>
		/// Maximum is set before Value, so a new range is in place first. A value outside
		/// 0..maxValue makes the ProgressBar throw. DoEvents lets the form repaint and handle the
		/// cancel link while the caller keeps the UI thread busy.
		/// </summary>
		public void UpdateProgress(int value, int maxValue)
		{
			_progressBar.Maximum = maxValue;
			_progressBar.Minimum = 0;
			_progressBar.Value = value;
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// Only switches the state and the controls. Any running work stops only if code that reads
		/// Canceled reacts to it.
		/// </summary>
		public void Cancel()
		{			
			_closeButton.Enabled = true;
			_cancelLabel.Enabled = false;
			this._state = DialogState.CANCEL;
			_downloadStatus.Text = Properties.Resources.DownloadCanceled;
		}

		public bool Canceled
		{
			get
			{
				return DialogState.CANCEL == this._state;
			}
		}
		#endregion

		#region Events
		private void _cancelLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			this.Cancel();
		}


		/// <summary>
		/// The state becomes DOWNLOAD before Download is called, so Canceled already reads false
		/// during that call. Closing stays disabled until Cancel runs.
		/// </summary>
		private void _startDownloadButton_Click(object sender, System.EventArgs e)
		{	
			this._cancelLabel.Enabled = true;
			this._closeButton.Enabled = false;
			this._downloadStatus.Text = Properties.Resources.DownloadInProgress;
			this._state = DialogState.DOWNLOAD;
			DownloadManager.Instance().Download(_url, this); 
		}

		/// <summary>
		/// Disposes the form directly rather than only closing it, so the instance cannot be shown
		/// again.
		/// </summary>
		private void _closeButton_Click(object sender, System.EventArgs e)
		{
			this.Dispose();
		}
		#endregion
		#region Component Designer generated code
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if(components != null)
					components.Dispose();

			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{ 
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressDialog));
            this._progressBar = new System.Windows.Forms.ProgressBar();
            this.panel1 = new System.Windows.Forms.Panel();
            this._updateInfoBox = new System.Windows.Forms.GroupBox();
            this._richTextBox = new System.Windows.Forms.RichTextBox();
            this._downloadBox = new System.Windows.Forms.GroupBox();
            this._downloadStatus = new System.Windows.Forms.Label();
            this._cancelLabel = new System.Windows.Forms.LinkLabel();
            this._startDownloadButton = new System.Windows.Forms.Button();
            this._closeButton = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this._updateInfoBox.SuspendLayout();
            this._downloadBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _progressBar
            // 
            resources.ApplyResources(this._progressBar, "_progressBar");
            this._progressBar.Name = "_progressBar";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this._updateInfoBox);
            this.panel1.Controls.Add(this._downloadBox);
            this.panel1.Controls.Add(this._startDownloadButton);
            this.panel1.Controls.Add(this._closeButton);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // _updateInfoBox
            // 
            this._updateInfoBox.Controls.Add(this._richTextBox);
            resources.ApplyResources(this._updateInfoBox, "_updateInfoBox");
            this._updateInfoBox.Name = "_updateInfoBox";
            this._updateInfoBox.TabStop = false;
            // 
            // _richTextBox
            // 
            this._richTextBox.BackColor = System.Drawing.Color.White;
            this._richTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._richTextBox.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this._richTextBox, "_richTextBox");
            this._richTextBox.Name = "_richTextBox";
            this._richTextBox.ReadOnly = true;
            // 
            // _downloadBox
            // 
            this._downloadBox.Controls.Add(this._downloadStatus);
            this._downloadBox.Controls.Add(this._progressBar);
            this._downloadBox.Controls.Add(this._cancelLabel);
            resources.ApplyResources(this._downloadBox, "_downloadBox");
            this._downloadBox.Name = "_downloadBox";
            this._downloadBox.TabStop = false;
            // 
            // _downloadStatus
            // 
            resources.ApplyResources(this._downloadStatus, "_downloadStatus");
            this._downloadStatus.Name = "_downloadStatus";
            // 
            // _cancelLabel
            // 
            resources.ApplyResources(this._cancelLabel, "_cancelLabel");
            this._cancelLabel.Name = "_cancelLabel";
            this._cancelLabel.TabStop = true;
            this._cancelLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._cancelLabel_LinkClicked);
            // 
            // _startDownloadButton
            // 
            resources.ApplyResources(this._startDownloadButton, "_startDownloadButton");
            this._startDownloadButton.Name = "_startDownloadButton";
            this._startDownloadButton.UseVisualStyleBackColor = true;
            this._startDownloadButton.Click += new System.EventHandler(this._startDownloadButton_Click);
            // 
            // _closeButton
            // 
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.Name = "_closeButton";
            this._closeButton.UseVisualStyleBackColor = true;
            this._closeButton.Click += new System.EventHandler(this._closeButton_Click);
            // 
            // ProgressDialog
            // 
            this.AcceptButton = this._startDownloadButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._closeButton;
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MinimizeBox = false;
            this.Name = "ProgressDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.panel1.ResumeLayout(false);
            this._updateInfoBox.ResumeLayout(false);
            this._downloadBox.ResumeLayout(false);
            this._downloadBox.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
