// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DiffListPOUNode
    {
        public DiffListPOUNode(object name, PELTELOR.ElreVia.TaskConfig.IPouObject pouObject)
        {
        }
        public object Object { get; set; }

        public void AddChild(PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
