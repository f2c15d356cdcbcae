// Stand-in for the platform (declared from what its callers use).
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.ControlsContrib.Controls;

namespace PELTELOR.ElreVia.ControlsContrib.Forms
{
    public class WizardDialog
    {
        public static ITitleModes TitleModes { get; set; }
        protected virtual void OnCancelClick(object sender, EventArgs e) { }

        protected virtual void OnBackClick(object sender, CancelEventArgs e) { }

        protected virtual void OnNextClick(object sender, CancelEventArgs e) { }

        protected virtual void OnFinishClick(object sender, EventArgs e) { }

        protected virtual void OnWizardPageEnter(WizardPage wp, WizardControl wc) { }

        protected virtual void OnLoad(EventArgs e) { }

        protected virtual void Dispose(bool disposing) { }

        public WizardControl wizardControl { get; set; }

        public object TitleMode { get; set; }

        public bool ShowInTaskbar { get; set; }

        public string Name { get; set; }

        public bool MinimizeBox { get; set; }

        public bool MaximizeBox { get; set; }

        public FormBorderStyle FormBorderStyle { get; set; }

        public AutoScaleMode AutoScaleMode { get; set; }

        public IDisplayMessage DisplayMessage { get; set; }

        public void Activate()
        {
            throw new NotImplementedException();
        }

        public void ResumeLayout(bool arg0)
        {
            throw new NotImplementedException();
        }

        public void SuspendLayout()
        {
            throw new NotImplementedException();
        }
        public bool ShowIcon { get; set; }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            throw new NotImplementedException();
        }
    }
}
