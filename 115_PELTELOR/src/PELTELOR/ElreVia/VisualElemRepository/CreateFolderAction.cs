// Creates a folder; Undo removes it again
// when this action created it.
using System.IO;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class CreateFolderAction : IUndoAction
    {
        readonly string _stFolder;
        bool _bCreated;

        public CreateFolderAction(string stFolder)
        {
            _stFolder = stFolder;
        }

        public object Redo()
        {
            // Checked before creating, since CreateDirectory does nothing for an existing folder;
            // only a folder that did not exist is later removed by Undo.
            _bCreated = !Directory.Exists(_stFolder);
            Directory.CreateDirectory(_stFolder);
            return _stFolder;
        }

        public object Undo()
        {
            if (_bCreated && Directory.Exists(_stFolder))
                Directory.Delete(_stFolder, true);
            _bCreated = false;
            return _stFolder;
        }

        public void Finish()
        {
        }
    }
}
