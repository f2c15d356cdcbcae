// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITaskObject4 : ITaskObject3
    {
        string ParentSynchronTask { get; set; }
    }
}
