// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public class SaveOfReadOnlyFileDialog
    {
        public SaveOfReadOnlyFileDialog()
        {
        }
        public bool Overwrite { get; set; }

        /// <summary>
        /// This stub throws NotImplementedException instead of showing the dialog and returning its
        /// result.
        /// </summary>
        public DialogResult ShowDialog(IWinFormWrapper frameForm)
        {
            throw new NotImplementedException();
        }

        public void Initialize(object path)
        {
            throw new NotImplementedException();
        }
    }
}
