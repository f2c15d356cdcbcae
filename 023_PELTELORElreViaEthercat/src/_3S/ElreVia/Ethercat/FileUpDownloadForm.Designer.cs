namespace PELTELOR.ElreVia.Ethercat
{
    partial class FileUpDownloadForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button _btOk;
        private System.Windows.Forms.Button _btCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private Controls.NumericUpDownWarning _numPassword;
        private System.Windows.Forms.TextBox _tbString;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileUpDownloadForm));
            this._btOk = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._numPassword = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._tbString = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this._numPassword)).BeginInit();
            this.SuspendLayout();
            // 
            // _btOk
            // 
            resources.ApplyResources(this._btOk, "_btOk");
            this._btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btOk.Name = "_btOk";
            this._btOk.UseVisualStyleBackColor = true;
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            this._btCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _numPassword
            // 
            this._numPassword.Hexadecimal = true;
            resources.ApplyResources(this._numPassword, "_numPassword");
            this._numPassword.Name = "_numPassword";
            this._numPassword.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // _tbString
            // 
            resources.ApplyResources(this._tbString, "_tbString");
            this._tbString.Name = "_tbString";
            // 
            // FileUpDownloadForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tbString);
            this.Controls.Add(this._numPassword);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileUpDownloadForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this._numPassword)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
