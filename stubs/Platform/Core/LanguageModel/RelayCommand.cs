// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class RelayCommand
    {
        public RelayCommand(System.Action saveToDrive, System.Action arg1)
        {
        }
    }
}
