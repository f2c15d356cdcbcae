// Stand-in for the platform (declared from what its callers use).
using System;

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
            throw new NotImplementedException();
        }

        public void SuspendLayout()
        {
            throw new NotImplementedException();
        }

        public void PerformLayout()
        {
            throw new NotImplementedException();
        }
    }
}
