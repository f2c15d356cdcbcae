// Stand-in for the platform (declared from what its callers use): the direction of a neighbour
// cell that the CFC cell interfaces take, in the order of the control library's GfxDirection.
namespace PELTELOR.ElreVia.Utilities
{
    public enum NeighborDirection
    {
        Left,
        Right,
        Up,
        Down
    }
}
