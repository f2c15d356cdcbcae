// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class TraceDiagramCollection
    {
        public TraceDiagramCollection()
        {
        }
        public object this[int arg0]
        {
            get { throw new System.NotImplementedException(); }
            set { throw new System.NotImplementedException(); }
        }

        public void Add(object arg0)
        {
            throw new System.NotImplementedException();
        }

        public object CreateDiagram()
        {
            throw new System.NotImplementedException();
        }
    }
}
