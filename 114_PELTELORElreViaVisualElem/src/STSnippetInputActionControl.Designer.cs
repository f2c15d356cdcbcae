namespace PELTELOR.ElreVia.VisualElem
{
    partial class STSnippetInputActionControl
    {
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(STSnippetInputActionControl));
            this.SuspendLayout();
            // 
            // editor control
            // 
            _iecEd.Control.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(_iecEd.Control);
            // 
            // STSnippetInputActionControl
            // 
            this.Name = "STSnippetInputActionControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }
    }
}
