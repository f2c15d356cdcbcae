// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CSosTypeSafetyApplication
    {
        public object[] ApplicationType { get; set; }

        public string CIPAssemblyInstanceNumber { get; set; }

        public string Name { get; set; }
    }
}
