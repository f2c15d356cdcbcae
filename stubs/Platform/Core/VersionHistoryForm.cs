// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public class VersionHistoryForm
    {
        public VersionHistoryForm(SortedList<byte, object> list)
        {
        }
        public void ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
