// Stand-in for the platform (declared from what its callers use): the directions that
// VisualEditor.AlignSelection's switch reads.
namespace PELTELOR.ElreVia.VisualData
{
    public class AlignmentType
    {
        public const int Left = 0;

        public const int Right = 1;

        public const int Top = 2;

        public const int Bottom = 3;

        public const int VerticalCenter = 4;

        public const int HorizontalCenter = 5;
    }
}
