// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    public interface IInput
    {
        object Flags { get; }

        void Visit(object arg0);
    }
}
