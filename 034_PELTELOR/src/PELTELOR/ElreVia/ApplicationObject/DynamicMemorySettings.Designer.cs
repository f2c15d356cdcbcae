namespace PELTELOR.ElreVia.ApplicationObject
{
    partial class DynamicMemorySettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label label1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DynamicMemorySettings));
            this._cbSupport = new System.Windows.Forms.CheckBox();
            this._tbSize = new System.Windows.Forms.TextBox();
            this._lbSizeText = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._checkGenerateAppContent = new System.Windows.Forms.CheckBox();
            label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // _cbSupport
            // 
            resources.ApplyResources(this._cbSupport, "_cbSupport");
            this._cbSupport.Name = "_cbSupport";
            this._cbSupport.UseVisualStyleBackColor = true;
            this._cbSupport.CheckedChanged += new System.EventHandler(this._cbSupport_CheckedChanged);
            // 
            // _tbSize
            // 
            this._errorProvider.SetIconPadding(this._tbSize, ((int)(resources.GetObject("_tbSize.IconPadding"))));
            resources.ApplyResources(this._tbSize, "_tbSize");
            this._tbSize.Name = "_tbSize";
            this._tbSize.TextChanged += new System.EventHandler(this._tbSize_TextChanged);
            // 
            // _lbSizeText
            // 
            resources.ApplyResources(this._lbSizeText, "_lbSizeText");
            this._lbSizeText.Name = "_lbSizeText";
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.SystemColors.Control;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _checkGenerateAppContent
            // 
            resources.ApplyResources(this._checkGenerateAppContent, "_checkGenerateAppContent");
            this._checkGenerateAppContent.Name = "_checkGenerateAppContent";
            this._checkGenerateAppContent.UseVisualStyleBackColor = true;
            this._checkGenerateAppContent.CheckedChanged += new System.EventHandler(this.OnDownloadAppInfo_CheckedChanged);
            // 
            // DynamicMemorySettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._checkGenerateAppContent);
            this.Controls.Add(label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this._lbSizeText);
            this.Controls.Add(this._tbSize);
            this.Controls.Add(this._cbSupport);
            this.Controls.Add(this.groupBox1);
            this.Name = "DynamicMemorySettings";
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox _cbSupport;
        private System.Windows.Forms.TextBox _tbSize;
        private System.Windows.Forms.Label _lbSizeText;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.CheckBox _checkGenerateAppContent;
        private System.Windows.Forms.GroupBox groupBox1;
    }
}
