// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RelocationList
    {
        public RelocationList()
        {
        }
        public void AddRelocation(int iArea, int nOffset)
        {
            throw new System.NotImplementedException();
        }

        public void AddCallRelocation(int iArea, int nOffset, int nSignatureId)
        {
            throw new System.NotImplementedException();
        }

        public void Merge(PELTELOR.ElreVia.Core.IRelocationList irl)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.IRelocationList Duplicate()
        {
            throw new System.NotImplementedException();
        }
    }
}
