// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class AddOnNode
    {
        public Guid PackageGuid { get; set; }

        public object GetValue(int arg0)
        {
            throw new NotImplementedException();
        }
    }
}
