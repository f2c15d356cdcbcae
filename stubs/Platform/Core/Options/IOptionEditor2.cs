// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Options
{
    public interface IOptionEditor2 : IOptionEditor
    {
    }
}
