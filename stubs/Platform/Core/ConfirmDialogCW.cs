// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ConfirmDialogCW
    {
        public ConfirmDialogCW(string name, string deleteAreYouSure)
        {
        }
        public IDialogResult DialogResult { get; set; }

        public void ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
