// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class ExternalTextT
    {
        public string Value { get; set; }

        public string TextId { get; set; }
    }
}
