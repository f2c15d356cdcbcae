// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class DiffListObjectNode
    {
        public DiffListObjectNode(object name, PELTELOR.ElreVia.TaskConfig.IParamInstance parameter)
        {
        }
        public void AddChild(PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
