// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualStyles
{
    public enum VisualizationStyleEntryType
    {
        Font,
        Color,
        FontDescription,
        Custom,
        Integer,
        Bool,
        Enum,
        FontColor,
        Reserved,
        Text,
        Int32,
        UInt32
    }
}
