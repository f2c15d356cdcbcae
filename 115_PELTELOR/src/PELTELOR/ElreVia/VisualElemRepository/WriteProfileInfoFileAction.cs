// Writes the profile information into the
// profile's "profileinfo" file (a binary archive, as ReadProfileInformation reads it).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class WriteProfileInfoFileAction : FileUndoAction
    {
        private readonly string _stFile;
        private readonly ProfileInformation _profileInfo;

        public WriteProfileInfoFileAction(string stFile, ProfileInformation profileInfo)
        {
            _stFile = stFile;
            _profileInfo = profileInfo;
        }

        public override object Redo()
        {
            // Backup runs before the writer opens the file, so it sees the file's content from
            // before this write.
            Backup(_stFile);
            IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
            // The writer gets its target file and the repository's text encoding before Save is
            // called.
            writer.Initialize(_stFile, FileSystemRepositorySourceWrapper.ENCODING);
            writer.Save(_profileInfo);
            // Redo's result is the path of the file it wrote.
            return _stFile;
        }
    }
}
