// The backup of a file or folder that an
// undoable file system action replaces or removes, kept beside it until the action finishes.
using System;
using System.IO;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public abstract class FileUndoAction : IUndoAction
    {
        string _stPath;
        string _stBackup;

        /// <summary>Moves an existing file or folder at the path aside.</summary>
        protected void Backup(string stPath)
        {
            _stPath = stPath;
            _stBackup = null;
            string stBackup = stPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + ".~" + Guid.NewGuid().ToString("N");
            if (File.Exists(stPath))
            {
                File.Move(stPath, stBackup);
                _stBackup = stBackup;
            }
            else if (Directory.Exists(stPath))
            {
                Directory.Move(stPath, stBackup);
                _stBackup = stBackup;
            }
        }

        /// <summary>Removes what stands at the path now and moves the backup back.</summary>
        protected void Restore()
        {
            if (_stPath == null)
                return;
            Remove(_stPath);
            if (_stBackup != null)
            {
                if (File.Exists(_stBackup))
                    File.Move(_stBackup, _stPath);
                else if (Directory.Exists(_stBackup))
                    Directory.Move(_stBackup, _stPath);
            }
            _stBackup = null;
        }

        protected static void Remove(string stPath)
        {
            if (File.Exists(stPath))
                File.Delete(stPath);
            else if (Directory.Exists(stPath))
                Directory.Delete(stPath, true);
        }

        public abstract object Redo();

        public virtual object Undo()
        {
            Restore();
            return _stPath;
        }

        public virtual void Finish()
        {
            if (_stBackup != null)
                Remove(_stBackup);
            _stBackup = null;
        }
    }
}
