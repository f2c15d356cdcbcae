// Stand-in for the platform's graphical editor control library: the text of a cell changed by an
// edit.
using System;

namespace PELTELOR.ElreVia.Core
{
    public class GfxCellTextChangedEventArgs : EventArgs
    {
        public GfxCellTextChangedEventArgs(string stOldText, string stNewText)
        {
            OldText = stOldText;
            NewText = stNewText;
        }

        public string OldText { get; private set; }

        public string NewText { get; private set; }
    }
}
