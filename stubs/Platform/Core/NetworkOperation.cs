// Stand-in for the platform: what a change of a network list did to a network.
namespace PELTELOR.ElreVia.Core
{
    public enum NetworkOperation
    {
        Insert,
        Modify,
        Remove
    }
}
