// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ControlsContrib.Forms
{
    public class WizardDialog
    {
        public static PELTELOR.ElreVia.ControlsContrib.Forms.ITitleModes TitleModes { get; set; }
        protected virtual void OnCancelClick(object sender, System.EventArgs e) { }

        protected virtual void OnBackClick(object sender, System.ComponentModel.CancelEventArgs e) { }

        protected virtual void OnNextClick(object sender, System.ComponentModel.CancelEventArgs e) { }

        protected virtual void OnFinishClick(object sender, System.EventArgs e) { }

        protected virtual void OnWizardPageEnter(PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage wp, PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl wc) { }

        protected virtual void OnLoad(System.EventArgs e) { }

        protected virtual void Dispose(bool disposing) { }

        public PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl wizardControl { get; set; }

        public object TitleMode { get; set; }

        public bool ShowInTaskbar { get; set; }

        public string Name { get; set; }

        public bool MinimizeBox { get; set; }

        public bool MaximizeBox { get; set; }

        public System.Windows.Forms.FormBorderStyle FormBorderStyle { get; set; }

        public System.Windows.Forms.AutoScaleMode AutoScaleMode { get; set; }

        public PELTELOR.ElreVia.ControlsContrib.Forms.IDisplayMessage DisplayMessage { get; set; }

        public void Activate()
        {
            throw new System.NotImplementedException();
        }

        public void ResumeLayout(bool arg0)
        {
            throw new System.NotImplementedException();
        }

        public void SuspendLayout()
        {
            throw new System.NotImplementedException();
        }
        public bool ShowIcon { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.IWin32Window owner)
        {
            throw new System.NotImplementedException();
        }
    }
}
