// The view model of the scope's dialog of saved channel setups: the scope's manager of saved data.
using EvreZo.Common.Scope;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public class SavedChannelSetupVM : ViewModelBaseNoEvents
    {
        public SavedChannelSetupVM(ISaveScopeDataManager saveScopeDataManager)
        {
            SaveScopeDataManager = saveScopeDataManager;
        }

        public ISaveScopeDataManager SaveScopeDataManager { get; }
    }
}
