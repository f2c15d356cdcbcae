// Copies a folder with all its files and
// subfolders over the target folder; Undo brings back the target as it was.
using System.IO;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class CopyDirectoryRecursivelyAction : FileUndoAction
    {
        readonly string _stSource;
        readonly string _stTarget;

        public CopyDirectoryRecursivelyAction(string stSource, string stTarget)
            : this(stSource, stTarget, false)
        {
        }

        public CopyDirectoryRecursivelyAction(string stSource, string stTarget, bool bUnused)
        {
            _stSource = stSource;
            _stTarget = stTarget;
        }

        public override object Redo()
        {
            // The target is handed to Backup before any file is copied into it, so what is saved
            // is its state before this action.
            Backup(_stTarget);
            Copy(_stSource, _stTarget);
            return _stTarget;
        }

        /// <summary>
        /// Depth first: the files of a folder are copied with overwrite, then each subfolder is
        /// copied the same way under the same name, so source/sub/b.txt lands at target/sub/b.txt.
        /// Files only in the target are left in place.
        /// </summary>
        static void Copy(string stSource, string stTarget)
        {
            Directory.CreateDirectory(stTarget);
            foreach (string stFile in Directory.GetFiles(stSource))
                File.Copy(stFile, Path.Combine(stTarget, Path.GetFileName(stFile)), true);
            foreach (string stDir in Directory.GetDirectories(stSource))
                Copy(stDir, Path.Combine(stTarget, Path.GetFileName(stDir)));
        }
    }
}
