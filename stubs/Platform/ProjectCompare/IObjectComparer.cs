// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IObjectComparer
    {
        bool CheckEquality(PELTELOR.ElreVia.Core.Objects.IObject leftObject, PELTELOR.ElreVia.Core.Objects.IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);
    }
}
