// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class IPAddressVerifierAttribute : System.Attribute
    {
        public IPAddressVerifierAttribute(int arg0)
        {
        }
    }
}
