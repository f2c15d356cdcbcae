// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ConfirmDialogCW
    {
        public ConfirmDialogCW(string name, string deleteAreYouSure)
        {
        }
        public PELTELOR.ElreVia.Core.IDialogResult DialogResult { get; set; }

        public void ShowDialog()
        {
            throw new System.NotImplementedException();
        }
    }
}
