// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class OnlineSelectedCfcParametersVM
    {
        public OnlineSelectedCfcParametersVM(object wizardManager)
        {
        }
        public PELTELOR.ElreVia.Core.ISelectedToolBoxItemParameters SelectedToolBoxItemParameters { get; set; }
    }
}
