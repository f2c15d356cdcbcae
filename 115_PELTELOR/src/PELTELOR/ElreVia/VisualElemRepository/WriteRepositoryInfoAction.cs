// Writes the profile's "repositoryinfo" file
// (its element type names, types and categories maps, drawing mode); Undo brings back the file as
// it was.

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class WriteRepositoryInfoAction : FileUndoAction
    {
        private readonly string _stFile;
        private readonly IRepositoryContent2 _content;
        private readonly bool _bConvertedCodeDrawingMode;

        public WriteRepositoryInfoAction(string stFile, IRepositoryContent2 content, bool bConvertedCodeDrawingMode)
        {
            _stFile = stFile;
            _content = content;
            _bConvertedCodeDrawingMode = bConvertedCodeDrawingMode;
        }

        public override object Redo()
        {
            Backup(_stFile);
            LoadSaveHelper.SaveObject(new RepositoryPersistentInfo(_content, _bConvertedCodeDrawingMode), _stFile);
            return _stFile;
        }
    }
}
