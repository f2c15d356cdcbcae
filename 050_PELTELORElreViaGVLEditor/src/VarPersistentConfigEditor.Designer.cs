namespace PELTELOR.ElreVia.GVLEditor
{
    partial class VarPersistentConfigEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean form resources.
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VarPersistentConfigEditor));
            this._lbTitle = new System.Windows.Forms.Label();
            this._lbApplication = new System.Windows.Forms.Label();
            this._lbOffset = new System.Windows.Forms.Label();
            this._lbSize = new System.Windows.Forms.Label();
            this._tbOffset = new System.Windows.Forms.TextBox();
            this._tbSize = new System.Windows.Forms.TextBox();
            this._lbBytes = new System.Windows.Forms.Label();
            this._cbApplication = new System.Windows.Forms.ComboBox();
            this._pSegments = new System.Windows.Forms.Panel();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _lbTitle
            // 
            resources.ApplyResources(this._lbTitle, "_lbTitle");
            this._lbTitle.Name = "_lbTitle";
            // 
            // _lbApplication
            // 
            resources.ApplyResources(this._lbApplication, "_lbApplication");
            this._lbApplication.Name = "_lbApplication";
            // 
            // _lbOffset
            // 
            resources.ApplyResources(this._lbOffset, "_lbOffset");
            this._lbOffset.Name = "_lbOffset";
            // 
            // _lbSize
            // 
            resources.ApplyResources(this._lbSize, "_lbSize");
            this._lbSize.Name = "_lbSize";
            // 
            // _tbOffset
            // 
            resources.ApplyResources(this._tbOffset, "_tbOffset");
            this._tbOffset.Name = "_tbOffset";
            this._tbOffset.TextChanged += new System.EventHandler(this._tbOffset_TextChanged);
            // 
            // _tbSize
            // 
            resources.ApplyResources(this._tbSize, "_tbSize");
            this._tbSize.Name = "_tbSize";
            this._tbSize.TextChanged += new System.EventHandler(this._tbSize_TextChanged);
            // 
            // _lbBytes
            // 
            resources.ApplyResources(this._lbBytes, "_lbBytes");
            this._lbBytes.Name = "_lbBytes";
            // 
            // _cbApplication
            // 
            this._cbApplication.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cbApplication, "_cbApplication");
            this._cbApplication.FormattingEnabled = true;
            this._cbApplication.Name = "_cbApplication";
            this._cbApplication.SelectedIndexChanged += new System.EventHandler(this._cbApplication_SelectedIndexChanged);
            this._cbApplication.Click += new System.EventHandler(this._cbApplication_Click);
            // 
            // _pSegments
            // 
            resources.ApplyResources(this._pSegments, "_pSegments");
            this._pSegments.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._pSegments.Name = "_pSegments";
            this._pSegments.MouseClick += new System.Windows.Forms.MouseEventHandler(this._pSegments_MouseClick);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // VarPersistentConfigEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._cbApplication);
            this.Controls.Add(this._pSegments);
            this.Controls.Add(this._lbBytes);
            this.Controls.Add(this._tbSize);
            this.Controls.Add(this._tbOffset);
            this.Controls.Add(this._lbSize);
            this.Controls.Add(this._lbOffset);
            this.Controls.Add(this._lbApplication);
            this.Controls.Add(this._lbTitle);
            this.Name = "VarPersistentConfigEditor";
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label _lbTitle;
        private System.Windows.Forms.Label _lbApplication;
        private System.Windows.Forms.Label _lbOffset;
        private System.Windows.Forms.Label _lbSize;
        private System.Windows.Forms.TextBox _tbOffset;
        private System.Windows.Forms.TextBox _tbSize;
        private System.Windows.Forms.Label _lbBytes;
        private System.Windows.Forms.ComboBox _cbApplication;
        private System.Windows.Forms.Panel _pSegments;
        private System.Windows.Forms.ErrorProvider _errorProvider;
    }
}
