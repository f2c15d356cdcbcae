namespace PELTELOR.ElreVia.VisualElem.Trace.Common {
    partial class ScalingMeasuringForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScalingMeasuringForm));
            this._tbDummyForScaleWithFixedSize100x20Under96dpi = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _tbDummyForScaleWithFixedSize100x20Under96dpi
            // 
            resources.ApplyResources(this._tbDummyForScaleWithFixedSize100x20Under96dpi, "_tbDummyForScaleWithFixedSize100x20Under96dpi");
            this._tbDummyForScaleWithFixedSize100x20Under96dpi.Name = "_tbDummyForScaleWithFixedSize100x20Under96dpi";
            // 
            // ScalingMeasuringForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tbDummyForScaleWithFixedSize100x20Under96dpi);
            this.Name = "ScalingMeasuringForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
