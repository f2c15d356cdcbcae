// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface IRoot
    {
        void Accept(object namesCollector);

        void AppendElement(object jump);
    }
}
