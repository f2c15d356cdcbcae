// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class DefaultUniqueIdGenerator
    {
        public long GetNext(bool bMarkAsUsed)
        {
            throw new System.NotImplementedException();
        }

        public void Use(long nId)
        {
            throw new System.NotImplementedException();
        }

        public string StoreToString()
        {
            throw new System.NotImplementedException();
        }

        public void RestoreFromString(string st)
        {
            throw new System.NotImplementedException();
        }

        public bool IsUsed(long nId)
        {
            throw new System.NotImplementedException();
        }

        public void Reset()
        {
            throw new System.NotImplementedException();
        }
    }
}
