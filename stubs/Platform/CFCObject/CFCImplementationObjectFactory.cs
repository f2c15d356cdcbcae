// Stand-in for the platform's CFC language: the factory of CFC implementation objects (a POU's
// body as a chart).
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{4B9E2D17-6C3A-4F58-A1E0-7D2C9B5F8E63}")]
    public class CFCImplementationObjectFactory : IImplementationObjectFactory
    {
        public string Name
        {
            get { return "Continuous Function Chart (CFC)"; }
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
            return new CFCImplementationObject();
        }
    }
}
