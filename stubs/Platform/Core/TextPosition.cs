// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class TextPosition
    {
        public TextPosition(long nIndex)
        {
        }

        public TextPosition()
        {
        }
        public long PositionId { get; set; }

        public string Text { get; set; }

        public int Column { get; set; }

        public int Row { get; set; }
    }
}
