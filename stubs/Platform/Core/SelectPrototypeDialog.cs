// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class SelectPrototypeDialog
    {
        public SelectPrototypeDialog()
        {
        }
        public ISignature SelectedSignature { get; set; }

        /// <summary>
        /// In this stub, ShowDialog and Initialize both throw NotImplementedException, where the
        /// platform's dialog is shown and gives back the chosen signature.
        /// </summary>
        public DialogResult ShowDialog(Form arg0)
        {
            throw new NotImplementedException();
        }

        public void Initialize(IPreCompileContext pcc, ISignature[] signatures, object assistantScope)
        {
            throw new NotImplementedException();
        }
    }
}
