// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class NewEditSoftParameterCW
    {
        public NewEditSoftParameterCW()
        {
        }
        public PELTELOR.ElreVia.Core.LanguageModel.ViewModelBase DataContext { get; set; }

        public void ShowDialog()
        {
            throw new System.NotImplementedException();
        }
    }
}
