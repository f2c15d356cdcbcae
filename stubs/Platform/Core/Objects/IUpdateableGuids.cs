// Stand-in for the platform (declared from what its callers use): an object that gives its generated
// code new identifiers, e.g. when it was pasted.
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IUpdateableGuids
    {
        void UpdateGuids();
    }
}
