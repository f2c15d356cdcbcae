// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class LanguageT
    {
        public IEnumerable<ExternalTextT> Text { get; set; }

        public object lang { get; set; }
    }
}
