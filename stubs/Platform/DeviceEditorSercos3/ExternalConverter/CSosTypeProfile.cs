// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorSercos3.ExternalConverter
{
    public class CSosTypeProfile
    {
        public string Name { get; set; }

        public string LIstOfCIPAssemblies { get; set; }
    }
}
