// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public class SourceRange
    {
        public SourceRange(long position, int selectionLength)
        {
        }
        public long Position { get; set; }

        public int Length { get; set; }
    }
}
