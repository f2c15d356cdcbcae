// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CheckSafetySettings
    {
        public CheckSafetySettings()
        {
        }
        public System.Collections.IEnumerable CRCErrors { get; set; }
    }
}
