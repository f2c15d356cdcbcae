// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface ISourcePositionHelper
    {
        ISourcePositionInfo GetPositionInfo(long nObjectPosition);
        long GetSourcePosition(ISourcePositionInfo info);

        ISourcePositionInfo CreateNewPositionInfo();
    }
}
