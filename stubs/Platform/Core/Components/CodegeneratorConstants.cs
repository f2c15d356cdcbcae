// Stand-in for the platform's code generator constants shared with the runtime system: the marker
// word that generated code pushes in front of a frame with exception information (this stand-in's value).
namespace PELTELOR.ElreVia.Core.Components
{
    public static class CodegeneratorConstants
    {
        public const uint STACKMARKER32 = 0x5354414D;
    }
}
