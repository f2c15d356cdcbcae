// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class ApplicationProcessTExternalTextList
    {
        public IEnumerable<LanguageT> Language { get; set; }

        public IEnumerable<ExternalTextT> PrimaryLanguage { get; set; }
    }
}
