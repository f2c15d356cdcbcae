// Stand-in for the platform's ST language: the factory of ST implementation objects.
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.STObject
{
    [TypeGuid("{cc393387-a21c-4f68-a3e3-84c36951965d}")]
    public class STImplementationObjectFactory : IImplementationObjectFactory
    {
        public string Name
        {
            get { return "Structured Text (ST)"; }
        }

        public string Description
        {
            get { return Name; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public IImplementationObject Create()
        {
            return new STImplementationObject();
        }
    }
}
