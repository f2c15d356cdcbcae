// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class ImportDialog
    {
        public ImportDialog()
        {
        }
        public IPSNode SelectedTargetNode { get; set; }

        public DialogResult DialogResult { get; set; }

        public IEnumerable<IPSObjectStreamEntry> GetSelectedEntries()
        {
            throw new NotImplementedException();
        }

        public void Close()
        {
            throw new NotImplementedException();
        }

        public void Show(object frameForm)
        {
            throw new NotImplementedException();
        }

        public void Initialize(IPSObjectStreamEntry[] entries)
        {
            throw new NotImplementedException();
        }
    }
}
