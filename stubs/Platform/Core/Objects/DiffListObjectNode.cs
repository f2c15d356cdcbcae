// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class DiffListObjectNode
    {
        public DiffListObjectNode(object name, IParamInstance parameter)
        {
        }
        public void AddChild(IDiffGenericNode arg0)
        {
            throw new NotImplementedException();
        }
    }
}
