// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ImplicitVariablesList
    {
        public ImplicitVariablesList()
        {
        }
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.ImplicitVariable> List { get; set; }

        public void Add(string stActionName, object id, int iIndex)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveAll()
        {
            throw new System.NotImplementedException();
        }
    }
}
