// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class Tag
    {
        public static object PowerStack { get; set; }

        public static object CommsRequired { get; set; }

        public static object IOOptionRequired { get; set; }

        public static object SystemOptionRequired { get; set; }

        public static object DriveName { get; set; }
    }
}
