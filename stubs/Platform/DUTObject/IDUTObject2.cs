// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DUTObject
{
    public interface IDUTObject2 : PELTELOR.ElreVia.DUTObject.IDUTObject
    {
        void SetInterface(object arg0);
    }
}
