// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCElementFactory2 : ISFCElementFactory
    {
        ISFCActionAssociation CreateActionAssociation();
    }
}
