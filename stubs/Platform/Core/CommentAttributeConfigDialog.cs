// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class CommentAttributeConfigDialog
    {
        public CommentAttributeConfigDialog(UserControl arg0)
        {
        }
        public DialogResult ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
