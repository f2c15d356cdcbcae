// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IUniqueIdGenerator
    {
        string StoreToString();

        void RestoreFromString(string st);

        bool IsUsed(long nId);

        void Use(long nId);

        long GetNext(bool bMarkAsUsed);

        void Reset();
    }
}
