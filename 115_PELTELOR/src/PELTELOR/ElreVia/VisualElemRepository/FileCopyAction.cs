// Copies a file over the target; Undo
// brings back the target as it was.
using System.IO;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class FileCopyAction : FileUndoAction
    {
        readonly string _stSource;
        readonly string _stTarget;

        public FileCopyAction(string stSource, string stTarget)
        {
            _stSource = stSource;
            _stTarget = stTarget;
        }

        public override object Redo()
        {
            Backup(_stTarget);
            File.Copy(_stSource, _stTarget);
            return _stTarget;
        }
    }
}
