// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SelectPrototypeDialog
    {
        public SelectPrototypeDialog()
        {
        }
        public PELTELOR.ElreVia.Core.LanguageModel.ISignature SelectedSignature { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.Form arg0)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext pcc, PELTELOR.ElreVia.Core.LanguageModel.ISignature[] signatures, object assistantScope)
        {
            throw new System.NotImplementedException();
        }
    }
}
