// Deletes a folder with its contents; Undo brings it back.
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class DeleteFolderAction : FileUndoAction
    {
        readonly string _stFolder;

        public DeleteFolderAction(string stFolder)
        {
            _stFolder = stFolder;
        }

        public override object Redo()
        {
            Backup(_stFolder);
            return _stFolder;
        }
    }
}
