// Stand-in for the platform's plot library: the font of an axis or label (name, size, style).
namespace PELTELOR.ElreVia.FPlot
{
    public class FontConfig
    {
        public FontConfig(string name, float size, FontStyleFlags fsFlags)
        {
            Name = name;
            Size = size;
            Flags = fsFlags;
        }

        public string Name { get; }

        public float Size { get; }

        public FontStyleFlags Flags { get; }
    }
}
