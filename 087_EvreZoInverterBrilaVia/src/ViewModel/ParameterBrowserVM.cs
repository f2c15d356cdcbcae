// The application page's parameter browser: the parameters of the project's parameter set.
using System.Collections.ObjectModel;
using EvreZo.Common;
using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public class ParameterBrowserVM : CommandMenuVM
    {
        /// <summary>
        /// This is null until Initialise runs, and again after Dispose.
        /// </summary>
        private ObservableCollection<IDataElementNode> parameters;

        public ParameterBrowserVM(IWizardManager wizardManager) : base(wizardManager)
        {
        }

        public ObservableCollection<IDataElementNode> Parameters => parameters;

        public void Initialise()
        {
            // Without a parameter set provider the browser gets an empty list, so after Initialise
            // the view never binds to null.
            parameters = wizardManager.ParameterSetProvider?.GetDataElements() ?? new ObservableCollection<IDataElementNode>();
            OnPropertyChanged("Parameters");
        }

        public override void Dispose()
        {
            // Drops this page's reference to the provider's collection.
            parameters = null;
            base.Dispose();
        }
    }
}
