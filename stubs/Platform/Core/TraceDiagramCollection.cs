// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class TraceDiagramCollection
    {
        public TraceDiagramCollection()
        {
        }
        public object this[int arg0]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public void Add(object arg0)
        {
            throw new NotImplementedException();
        }

        public object CreateDiagram()
        {
            throw new NotImplementedException();
        }
    }
}
