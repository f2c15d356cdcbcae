// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class OnlineSelectedCfcParametersVM
    {
        public OnlineSelectedCfcParametersVM(object wizardManager)
        {
        }
        public ISelectedToolBoxItemParameters SelectedToolBoxItemParameters { get; set; }
    }
}
