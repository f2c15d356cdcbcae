// Writes the profile's table of translated
// texts into its "translatedtexts" file; Undo brings back the file as it was.

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class WritePersistantTextsAction : FileUndoAction
    {
        private readonly string _stFile;
        private readonly RepositoryContent _content;

        public WritePersistantTextsAction(string stFile, RepositoryContent content)
        {
            _stFile = stFile;
            _content = content;
        }

        public override object Redo()
        {
            Backup(_stFile);
            LoadSaveHelper.SaveObject(_content.PersistantTexts ?? new PersistantTextsTable(), _stFile);
            return _stFile;
        }
    }
}
