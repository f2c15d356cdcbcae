// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITaskObject3 : ITaskObject2
    {
        int Core { get; set; }
    }
}
