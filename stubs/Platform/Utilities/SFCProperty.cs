// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class SFCProperty
    {
        public static object Guid { get; set; }
        public bool CalcActiveTransOnly { get; set; }

        public string LibNamespace { get; set; }

        public PELTELOR.ElreVia.Core.ISFCPropertyFlagData GetFlagData(PELTELOR.ElreVia.Core.Flags flag)
        {
            throw new System.NotImplementedException();
        }
    }
}
