// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ProjectModelNodeEventArgs : EventArgs
    {
        public ProjectModelNodeEventArgs(IProjectModelNode node)
        {
            Node = node;
        }
        public IProjectModelNode Node { get; set; }
    }
}
