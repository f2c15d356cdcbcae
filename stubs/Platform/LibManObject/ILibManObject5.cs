// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibManObject5 : ILibManObject4
    {
        IPlaceholderRedirection PlaceholderRedirection { get; }
    }
}
