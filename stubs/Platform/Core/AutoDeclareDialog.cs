// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AutoDeclareDialog
    {
        public AutoDeclareDialog()
        {
        }
        public bool ApplyOnOkButton { get; set; }

        public string Text { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(object frameForm)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(object autoDeclare)
        {
            throw new System.NotImplementedException();
        }
    }
}
