// The store page: the macros of the store and the one chosen.
using System.Collections.ObjectModel;
using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public class StoreViewModel : ViewModelBaseWizardManagerEvents, IViewModel, ILocalizable
    {
        public StoreViewModel(IWizardManager wizardManager, ITask parent, int id) : base(wizardManager, parent, id)
        {
        }

        /// <summary>
        /// The list belongs to the store manager; this page only exposes it.
        /// </summary>
        public ObservableCollection<IStoreMacro> StoreMacros => wizardManager.StoreManager.StoreMacros;

        public IStoreMacro SelectedMacro
        {
            get { return wizardManager.StoreManager.SelectedMacro; }
            set
            {
                wizardManager.StoreManager.SelectedMacro = value;
                // Choosing a macro makes the page valid, and clearing the choice (null) makes it
                // invalid.
                SetPageValidityState(value != null);
                OnPropertyChanged("SelectedMacro");
            }
        }

        public override void EnteringPage()
        {
            // The store is refreshed before the list is announced, so the view binds to the
            // refreshed macros.
            wizardManager.RefreshStore();
            OnPropertyChanged("StoreMacros");
            // A macro chosen on an earlier visit keeps the page valid.
            SetPageValidityState(SelectedMacro != null);
            base.EnteringPage();
        }
    }
}
