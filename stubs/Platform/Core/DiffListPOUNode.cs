// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.Core
{
    public class DiffListPOUNode
    {
        public DiffListPOUNode(object name, IPouObject pouObject)
        {
        }
        public object Object { get; set; }

        public void AddChild(IDiffGenericNode arg0)
        {
            throw new NotImplementedException();
        }
    }
}
