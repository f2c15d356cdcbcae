// Stand-in for the platform's plot library: how a pen is dashed (the parts name the kinds differently).
namespace PELTELOR.ElreVia.Utilities
{
    public enum EDashing
    {
        Solid,
        Dash,
        Dotted,
        SOLID = Solid,
        Plain = Solid,
        DOTTED = Dotted
    }
}
