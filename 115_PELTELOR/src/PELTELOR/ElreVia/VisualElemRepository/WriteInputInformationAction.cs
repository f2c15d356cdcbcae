// Writes the inputs of the profile's
// elements into its "inputs" file; Undo brings back the file as it was.

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class WriteInputInformationAction : FileUndoAction
    {
        private readonly string _stFile;
        private readonly IRepositoryContent2 _content;

        public WriteInputInformationAction(string stFile, IRepositoryContent2 content)
        {
            _stFile = stFile;
            _content = content;
        }

        public override object Redo()
        {
            Backup(_stFile);
            LoadSaveHelper.SaveObject(new AllInputsPersistentInfo(_content.Inputs), _stFile);
            return _stFile;
        }
    }
}
