// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibManEditor3 : ILibManEditor2
    {
    }
}
