// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class SetCommentAttributeConfigUndoOperation
    {
        public SetCommentAttributeConfigUndoOperation(UserControl arg0, CommentAttributeConfigDialog dialog)
        {
        }
        public void Redo()
        {
            throw new NotImplementedException();
        }
    }
}
