// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>Pasted objects whose names are taken; the handler flags those to overwrite, or cancels.</summary>
    public class PSPasteConflictEventArgs : EventArgs
    {
        readonly bool[] _overwrite;

        public PSPasteConflictEventArgs(PSPasteConflict[] conflicts)
        {
            Conflicts = conflicts;
            _overwrite = new bool[conflicts.Length];
        }

        public PSPasteConflict[] Conflicts { get; private set; }

        public bool Cancel { get; set; }

        public bool GetOverwriteFlag(int i)
        {
            return _overwrite[i];
        }

        public void SetOverwriteFlag(int i, bool bOverwrite)
        {
            _overwrite[i] = bOverwrite;
        }
    }
}
