
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class Sercos3MessageCategory
    {
        public static IMessageCategory Instance { get; set; }
    }
}
