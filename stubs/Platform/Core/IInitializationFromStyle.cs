// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IInitializationFromStyle
    {
        object DefaultValue { get; }

        string MemberPath { get; }

        PELTELOR.ElreVia.VisualStyles.VisualizationStyleEntryType Type { get; }

        string StyleEntryName { get; }
    }
}
