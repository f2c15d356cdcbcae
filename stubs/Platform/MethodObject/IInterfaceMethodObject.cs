// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.MethodObject
{
    public interface IInterfaceMethodObject : IPOUMethodObject
    {
    }
}
