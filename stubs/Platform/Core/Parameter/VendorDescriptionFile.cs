// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Parameter
{
    public class VendorDescriptionFile
    {
        public static IVendorDescription LoadVendorDescription(Stream stream)
        {
            throw new NotImplementedException();
        }
    }
}
