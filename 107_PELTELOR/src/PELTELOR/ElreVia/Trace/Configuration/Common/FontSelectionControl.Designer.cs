namespace PELTELOR.ElreVia.Trace.Configuration.Common
{
    partial class FontSelectionControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FontSelectionControl));
            this._btSelectFont = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _btSelectFont
            // 
            resources.ApplyResources(this._btSelectFont, "_btSelectFont");
            this._btSelectFont.Name = "_btSelectFont";
            this._btSelectFont.UseVisualStyleBackColor = true;
            this._btSelectFont.Click += new System.EventHandler(this._btSelectFont_Click);
            // 
            // FontSelectionControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._btSelectFont);
            this.Name = "FontSelectionControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button _btSelectFont;
    }
}
