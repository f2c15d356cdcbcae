// Deletes a file; Undo brings it back.
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class DeleteFileAction : FileUndoAction
    {
        readonly string _stFile;

        public DeleteFileAction(string stFile)
        {
            _stFile = stFile;
        }

        public override object Redo()
        {
            // Redo does nothing itself beyond the inherited Backup of the path, and returns that
            // path.
            Backup(_stFile);
            return _stFile;
        }
    }
}
