// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class AbstractImportObjectsModel : AbstractTreeTableModel
    {
        public static object Comparer { get; set; }
        public virtual IEnumerable<IPSObjectStreamEntry> GetChildEntries(ITreeTableNode node, IMetaObject selectedMetaObject) { throw new NotImplementedException(); }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }

        public int ProjectHandle { get; set; }

        public IEnumerable<IPSObjectStreamEntry> Entries { get; set; }

        public bool AcceptsParentObject(IPSObjectStreamEntry entry, IMetaObject selectedMetaObject, out string stMissingDeviceDesc)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<IPSObjectStreamEntry> GetAllChildEntries(IPSObjectStreamEntry entry)
        {
            throw new NotImplementedException();
        }

        public object GetIcon(IPSObjectStreamEntry entry)
        {
            throw new NotImplementedException();
        }

        protected AbstractImportObjectsModel(int projectHandle, IPSObjectStreamEntry[] entries, bool arg2)
        {
        }
    }
}
