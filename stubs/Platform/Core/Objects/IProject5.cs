// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IProject5 : IProject4
    {
        bool ExplicitlySaved { get; set; }
    }
}
