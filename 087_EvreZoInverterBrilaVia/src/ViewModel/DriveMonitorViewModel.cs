// The monitor page: the selected drive's diagnostic parameters and its trip history.
using System.Collections.ObjectModel;
using EvreZo.Common;
using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public class DriveMonitorViewModel : ViewModelBaseWizardManagerEvents, IViewModel, ILocalizable
    {
        public DriveMonitorViewModel(IWizardManager wizardManager, ITask parent, int id) : base(wizardManager, parent, id)
        {
            // The page has no input to check, so it is valid from construction on.
            SetPageValidityState(true);
        }

        /// <summary>
        /// Both properties are null while no drive is selected, through the null-conditional reads.
        /// </summary>
        public ObservableCollection<IDataElementNode> DiagnosticParameters => wizardManager.SelectedDrive?.DiagnosticParameters;

        public IDataElementNode TripHistory => wizardManager.SelectedDrive?.TripHistory;

        public override void EnteringPage()
        {
            // Nothing else announces these two properties, so the view picks up the drive chosen
            // since its last visit only here.
            OnPropertyChanged("DiagnosticParameters");
            OnPropertyChanged("TripHistory");
            base.EnteringPage();
        }
    }
}
