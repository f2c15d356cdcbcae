// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AllRepositorySource
    {
        public AllRepositorySource()
        {
        }
        public object RepositoryName { get; set; }
    }
}
