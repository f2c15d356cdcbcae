// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditor
{
    public class SoftParameterEnumDelimiter
    {
        public static string ToString()
        {
            throw new System.NotImplementedException();
        }
    }
}
