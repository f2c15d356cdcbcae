// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IEventTag
    {
        object VISU_MOUSEMOVE { get; }

        object VISU_MOUSEUP { get; }

        object VISU_MOUSEDOWN { get; }

        object VISU_KEYUP { get; }

        object VISU_KEYDOWN { get; }

        object VISU_KEYCHAR { get; }
    }
}
