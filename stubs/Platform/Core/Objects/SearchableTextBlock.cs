// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class SearchableTextBlock
    {
        public SearchableTextBlock()
        {
        }
        public int[] PositionOffsets { get; set; }

        public long[] PositionIds { get; set; }

        public string Text { get; set; }
    }
}
