// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Parameter
{
    public class VendorDescriptionFile
    {
        public static PELTELOR.ElreVia.Core.IVendorDescription LoadVendorDescription(System.IO.Stream stream)
        {
            throw new System.NotImplementedException();
        }
    }
}
