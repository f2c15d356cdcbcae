// Stand-in for the platform's forms: a dialog around a wizard control that hands the wizard's
// buttons and page changes to its overridable handlers.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.ControlsContrib.Controls;

namespace PELTELOR.ElreVia.ControlsContrib.Forms
{
    public class WizardDialog : Form
    {
        public enum TitleModes
        {
            Form,
            WizardControl
        }

        protected WizardControl wizardControl;

        public WizardDialog()
        {
            wizardControl = new WizardControl { Dock = DockStyle.Fill };
            Controls.Add(wizardControl);
            wizardControl.CancelClick += (s, e) => OnCancelClick(s, e);
            wizardControl.CloseClick += (s, e) => OnCancelClick(s, e);
            wizardControl.BackClick += (s, e) => OnBackClick(s, e);
            wizardControl.NextClick += (s, e) => OnNextClick(s, e);
            wizardControl.FinishClick += (s, e) => OnFinishClick(s, e);
            wizardControl.SelectedIndexChanged += (s, e) =>
            {
                if (wizardControl.SelectedPage != null)
                    OnWizardPageEnter(wizardControl.SelectedPage, wizardControl);
            };
        }

        /// <summary>Whether the title shows in the wizard control or in the form's caption.</summary>
        public TitleModes TitleMode { get; set; }

        /// <summary>Shows messages to the user; null shows none.</summary>
        public IDisplayMessage DisplayMessage { get; set; }

        protected virtual void OnCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        protected virtual void OnBackClick(object sender, CancelEventArgs e)
        {
        }

        protected virtual void OnNextClick(object sender, CancelEventArgs e)
        {
        }

        protected virtual void OnFinishClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        protected virtual void OnWizardPageEnter(WizardPage wp, WizardControl wc)
        {
        }
    }
}
