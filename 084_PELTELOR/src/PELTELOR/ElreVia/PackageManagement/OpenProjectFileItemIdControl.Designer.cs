namespace PELTELOR.ElreVia.PackageManagement
{
	partial class OpenProjectFileItemIdControl
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenProjectFileItemIdControl));
			this._lbIds = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// _lbIds
			// 
			resources.ApplyResources(this._lbIds, "_lbIds");
			this._lbIds.FormattingEnabled = true;
			this._lbIds.Name = "_lbIds";
			// 
			// OpenProjectFileItemIdControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._lbIds);
			this.Name = "OpenProjectFileItemIdControl";
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ListBox _lbIds;
	}
}
