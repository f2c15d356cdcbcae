// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IVisualSourcePosition6 : PELTELOR.ElreVia.Core.IVisualSourcePosition5
    {
        bool IsSubValueConversion { get; set; }

        long Position { get; }

        void SetTypeNodeId(object idNumber);
    }
}
