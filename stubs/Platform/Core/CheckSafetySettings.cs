// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.Core
{
    public class CheckSafetySettings
    {
        public CheckSafetySettings()
        {
        }
        public IEnumerable CRCErrors { get; set; }
    }
}
