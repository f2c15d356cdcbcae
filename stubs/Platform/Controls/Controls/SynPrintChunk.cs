// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class SynPrintChunk
    {
        public SynPrintChunk(string text, byte id, int line)
        {
        }
    }
}
