// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DUTObject
{
    public interface IDUTObject2 : IDUTObject
    {
        void SetInterface(object interfaceObject);
    }
}
