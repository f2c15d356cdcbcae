// Stand-in for the platform (declared from what its callers and implementers use).
namespace PELTELOR.ElreVia.Core.Options
{
    public interface IOptionEditor2 : IOptionEditor
    {
        bool IsVisible();
    }
}
