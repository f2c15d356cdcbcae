// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>An element of a network list; its id is unique in the object that holds it.</summary>
    public interface INWLItem
    {
        long Id { get; set; }
    }
}
