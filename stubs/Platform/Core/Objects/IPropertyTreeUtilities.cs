// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPropertyTreeUtilities
    {
        string GetCategoryCombinationOfAllChildren(PELTELOR.ElreVia.PropertyView.IPropertyViewNode2 parentNode2);

        void AssignCategoryRecursively(PELTELOR.ElreVia.PropertyView.IPropertyViewNode2 pnRoot2, string arg1);
    }
}
