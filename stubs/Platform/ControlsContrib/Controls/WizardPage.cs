// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ControlsContrib.Controls
{
    public class WizardPage
    {
        public WizardPage()
        {
        }
        public PELTELOR.ElreVia.Controls.Controls.IControls Controls { get; set; }

        public bool Selected { get; set; }

        public string Name { get; set; }

        public bool FullPage { get; set; }

        public void ResumeLayout(bool arg0)
        {
            throw new System.NotImplementedException();
        }

        public void SuspendLayout()
        {
            throw new System.NotImplementedException();
        }

        public void PerformLayout()
        {
            throw new System.NotImplementedException();
        }
    }
}
