// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core.Components
{
    public class PlugInNode
    {
        public PlugInNode(AbstractTreeTableModel arg0, Guid plugInGuid, IEnumerable<Version> versions)
        {
        }
        public int ChildCount { get; set; }

        public Guid PlugInGuid { get; set; }

        public void RemoveVersionNode(int nIndex2)
        {
            throw new NotImplementedException();
        }

        public object GetChild(int i)
        {
            throw new NotImplementedException();
        }

        public void AddVersionNode(object versionNode)
        {
            throw new NotImplementedException();
        }
    }
}
