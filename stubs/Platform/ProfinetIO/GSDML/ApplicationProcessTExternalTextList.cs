// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class ApplicationProcessTExternalTextList
    {
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.ProfinetIO.GSDML.LanguageT> Language { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.ProfinetIO.GSDML.ExternalTextT> PrimaryLanguage { get; set; }
    }
}
