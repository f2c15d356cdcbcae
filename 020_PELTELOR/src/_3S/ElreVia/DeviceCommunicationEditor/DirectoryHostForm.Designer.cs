namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  partial class DirectoryHostForm
  {
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Button CancelDir;
	private System.Windows.Forms.Button _DirOK;
	private System.Windows.Forms.TextBox _directoryNameTxt;
	private System.Windows.Forms.ErrorProvider _error;
	private System.Windows.Forms.GroupBox groupBox1;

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
	  System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DirectoryHostForm));
	  this.CancelDir = new System.Windows.Forms.Button();
	  this._DirOK = new System.Windows.Forms.Button();
	  this._directoryNameTxt = new System.Windows.Forms.TextBox();
	  this._error = new System.Windows.Forms.ErrorProvider(this.components);
	  this.groupBox1 = new System.Windows.Forms.GroupBox();
	  ((System.ComponentModel.ISupportInitialize)(this._error)).BeginInit();
	  this.groupBox1.SuspendLayout();
	  this.SuspendLayout();
	  // 
	  // CancelDir
	  // 
	  this.CancelDir.DialogResult = System.Windows.Forms.DialogResult.Cancel;
	  resources.ApplyResources(this.CancelDir, "CancelDir");
	  this.CancelDir.Name = "CancelDir";
	  this.CancelDir.UseVisualStyleBackColor = true;
	  // 
	  // _DirOK
	  // 
	  resources.ApplyResources(this._DirOK, "_DirOK");
	  this._DirOK.Name = "_DirOK";
	  this._DirOK.UseVisualStyleBackColor = true;
	  this._DirOK.Click += new System.EventHandler(this.OnOkButtonClick);
	  // 
	  // _directoryNameTxt
	  // 
	  resources.ApplyResources(this._directoryNameTxt, "_directoryNameTxt");
	  this._directoryNameTxt.Name = "_directoryNameTxt";
	  this._directoryNameTxt.TextChanged += new System.EventHandler(this._directoryNameTxt_TextChanged);
	  // 
	  // _error
	  // 
	  this._error.ContainerControl = this;
	  // 
	  // groupBox1
	  // 
	  this.groupBox1.Controls.Add(this._directoryNameTxt);
	  resources.ApplyResources(this.groupBox1, "groupBox1");
	  this.groupBox1.Name = "groupBox1";
	  this.groupBox1.TabStop = false;
	  // 
	  // DirectoryHostForm
	  // 
	  this.AcceptButton = this._DirOK;
	  this.AccessibleRole = System.Windows.Forms.AccessibleRole.Dialog;
	  resources.ApplyResources(this, "$this");
	  this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	  this.CancelButton = this.CancelDir;
	  this.CausesValidation = false;
	  this.Controls.Add(this.groupBox1);
	  this.Controls.Add(this.CancelDir);
	  this.Controls.Add(this._DirOK);
	  this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
	  this.MaximizeBox = false;
	  this.MinimizeBox = false;
	  this.Name = "DirectoryHostForm";
	  ((System.ComponentModel.ISupportInitialize)(this._error)).EndInit();
	  this.groupBox1.ResumeLayout(false);
	  this.groupBox1.PerformLayout();
	  this.ResumeLayout(false);
	}

	#endregion
  }
}
