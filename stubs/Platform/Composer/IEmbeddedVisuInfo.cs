// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IEmbeddedVisuInfo
    {
        string Target { get; }

        string VisuName { get; }

        uint LinkId { get; }
    }
}
