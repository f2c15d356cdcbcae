// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualStyles
{
    public interface IVisualizationStyleEntry
    {
        object Value { get; }

        VisualizationStyleEntryType Type { get; }

        string LocalizedKey { get; }

        string Key { get; }

        bool HasAttribute(string arg0);
    }
}
