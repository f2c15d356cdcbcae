// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IModul
    {
        string Icon { get; }

        string Graphic { get; }
    }
}
