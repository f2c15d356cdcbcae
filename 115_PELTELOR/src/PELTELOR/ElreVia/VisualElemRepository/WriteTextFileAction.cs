// Writes a small text file of the
// repository (UTF-8, as FileSystemRepositorySourceWrapper.ENCODING reads it); Undo brings back
// the file as it was.
using System.IO;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public abstract class WriteTextFileAction : FileUndoAction
    {
        readonly string _stFile;

        protected WriteTextFileAction(string stFile)
        {
            _stFile = stFile;
        }

        protected abstract string Text { get; }

        public override object Redo()
        {
            Backup(_stFile);
            File.WriteAllText(_stFile, Text, FileSystemRepositorySourceWrapper.ENCODING);
            return _stFile;
        }
    }
}
