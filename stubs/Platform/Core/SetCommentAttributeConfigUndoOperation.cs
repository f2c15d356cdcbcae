// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SetCommentAttributeConfigUndoOperation
    {
        public SetCommentAttributeConfigUndoOperation(System.Windows.Forms.UserControl arg0, PELTELOR.ElreVia.Core.CommentAttributeConfigDialog dialog)
        {
        }
        public void Redo()
        {
            throw new System.NotImplementedException();
        }
    }
}
