// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class SFCImplementationObject
    {
        public SFCImplementationObject()
        {
        }
        public PELTELOR.ElreVia.SFCObject.IRoot Root { get; set; }

        public void AddCategoriesAndAttributes()
        {
            throw new NotImplementedException();
        }
    }
}
