// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualData
{
    public class AlignmentType
    {
        public static int VerticalCenter { get; set; }

        public static int Left { get; set; }

        public static int Right { get; set; }

        public static int HorizontalCenter { get; set; }

        public static int Bottom { get; set; }

        public static int Top { get; set; }
    }
}
