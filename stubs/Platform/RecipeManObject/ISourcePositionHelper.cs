// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface ISourcePositionHelper
    {
        PELTELOR.ElreVia.RecipeManObject.ISourcePositionInfo GetPositionInfo(long nObjectPosition);
        long GetSourcePosition(PELTELOR.ElreVia.RecipeManObject.ISourcePositionInfo info);

        PELTELOR.ElreVia.RecipeManObject.ISourcePositionInfo CreateNewPositionInfo();
    }
}
