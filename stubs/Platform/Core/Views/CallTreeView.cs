// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Views
{
    public class CallTreeView
    {
        public PELTELOR.ElreVia.IECTextEditor.IControl Control { get; set; }

        public void ShowCallTree(object variableString)
        {
            throw new NotImplementedException();
        }
    }
}
