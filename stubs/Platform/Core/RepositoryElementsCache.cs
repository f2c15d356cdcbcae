// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RepositoryElementsCache
    {
        public RepositoryElementsCache(PELTELOR.ElreVia.Core.IVisualElementRepository6 arg0)
        {
        }
        public void Invalidate()
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification this[string stTypeName]
        {
            get { throw new System.NotImplementedException(); }
            set { throw new System.NotImplementedException(); }
        }
    }
}
