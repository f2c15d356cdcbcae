// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class LibraryCategoryUtil
    {
        public static System.Array ParseLibraryCategoriesFile(string arg0, out System.Guid[] rgGuids)
        {
            throw new System.NotImplementedException();
        }
    }
}
