// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPropertyTreeUtilities
    {
        string GetCategoryCombinationOfAllChildren(IPropertyViewNode2 parentNode2);

        void AssignCategoryRecursively(IPropertyViewNode2 pnRoot2, string arg1);
    }
}
