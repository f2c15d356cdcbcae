// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CommentAttributeConfigDialog
    {
        public CommentAttributeConfigDialog(System.Windows.Forms.UserControl arg0)
        {
        }
        public System.Windows.Forms.DialogResult ShowDialog()
        {
            throw new System.NotImplementedException();
        }
    }
}
