namespace PELTELOR.ElreVia.Trace.Configuration.Common
{
	partial class ColorSelectionControl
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorSelectionControl));
			this._colorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this.SuspendLayout();
			// 
			// _colorPicker
			// 
			resources.ApplyResources(this._colorPicker, "_colorPicker");
			this._colorPicker.Color = System.Drawing.Color.Black;
			((System.Windows.Forms.Control)this._colorPicker).Name = "_colorPicker";
			this._colorPicker.SelectedNamedColor = null;
			this._colorPicker.SelectedColorChanged += new System.EventHandler(this._colorPickerSelectedColorChanged);
			// 
			// ColorSelectionControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._colorPicker);
			this.Name = "StyleColorSelectionControl";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
		}

		private PELTELOR.ElreVia.Controls.Controls.ColorPicker _colorPicker;
	}
}
