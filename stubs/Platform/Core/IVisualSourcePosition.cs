// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualSourcePosition
    {
        bool VisuInputdefinition { get; }

        long Position { get; set; }

        bool ElementName { get; }

        bool ConfiguredInput { get; }

        short TypeNodeId { get; }

        bool IsTypeNodePosition { get; }

        short ElementNumber { get; }
    }
}
