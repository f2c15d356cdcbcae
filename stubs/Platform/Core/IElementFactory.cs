// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IElementFactory
    {
        string Name { get; }

        string Description { get; }

        System.Drawing.Icon Icon { get; }

        object Create(object tag);
    }
}
