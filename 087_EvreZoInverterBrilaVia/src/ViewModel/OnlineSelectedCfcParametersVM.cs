// The parameters of the CFC toolbox item selected online, for the window that shows them.
using System.ComponentModel;
using System.Windows.Data;
using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public class OnlineSelectedCfcParametersVM : CommandMenuVM
    {
        public OnlineSelectedCfcParametersVM(IWizardManager wizardManager) : base(wizardManager)
        {
            SelectedToolBoxItemParameters = CollectionViewSource.GetDefaultView(
                (System.Collections.IEnumerable)wizardManager.SelectedToolBoxItemParameters ?? new object[0]);
        }

        public ICollectionView SelectedToolBoxItemParameters { get; private set; }

        public string SelectedToolBoxName => wizardManager.SelectedToolBoxName;
    }
}
