// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class LanguageT
    {
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.ProfinetIO.GSDML.ExternalTextT> Text { get; set; }

        public object lang { get; set; }
    }
}
