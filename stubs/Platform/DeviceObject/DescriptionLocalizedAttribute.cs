// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class DescriptionLocalizedAttribute : System.Attribute
    {
        public DescriptionLocalizedAttribute(System.Type arg0, string arg1)
        {
        }
    }
}
