/*
 * Exposes the wizard manager's current page, state and whether a drive is chosen, and raises
 * property-change notifications when the manager reports a page change or a drive selection. The
 * constructor subscribes to both events, and CurrentPage reads and writes the manager directly,
 * with no local copy.
 */
using EvreZo.Inverter.BrilaVia.Interfaces;
using System;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public class ApplicationIdeTopVM : CommandMenuVM, Interfaces.IViewModel, Interfaces.ILocalizable
    {
        public IViewModel CurrentPage { get { return wizardManager.CurrentPage; } set { wizardManager.CurrentPage = value; } }
        public string CurrentState { get { return wizardManager.CurrentState; } }
        /// <summary>
        /// True once the manager holds any drive; bindings refresh it only when OnDriveSelected
        /// fires.
        /// </summary>
        public bool SelectedDriveIsValid { get { return wizardManager.SelectedDrive != null; } }

        public ApplicationIdeTopVM(IWizardManager wizardManager)
            : base(wizardManager)
        {
            wizardManager.OnCurrentPageChanged += wizardManager_OnCurrentPageChanged;
            wizardManager.OnDriveSelected += WizardManager_OnDriveSelected;
        }

        private void WizardManager_OnDriveSelected(object sender, EventArgs e)
        {
            OnPropertyChanged("SelectedDriveIsValid");
        }

        private void wizardManager_OnCurrentPageChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("CurrentPage");
        }
    }
}
