namespace _3S.ElreVia.VisualEditor.Frameselection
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
