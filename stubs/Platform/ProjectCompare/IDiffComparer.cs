// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Compares the items of the lists a diff engine compares.</summary>
    public interface IDiffComparer
    {
        bool Equals(object leftItem, object rightItem, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);

        int GetHashCode(object item, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);
    }
}
