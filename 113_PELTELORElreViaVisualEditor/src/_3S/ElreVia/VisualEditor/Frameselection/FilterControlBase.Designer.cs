namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	partial class FilterControlBase
	{
		private void InitializeComponent ()
		{
			this.SuspendLayout ();
			this.Name = "FilterControlBase";
			this.ResumeLayout (false);
		}
	}
}
