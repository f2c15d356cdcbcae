// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualSourcePosition3 : IVisualSourcePosition2
    {
        bool HotkeyPosition { get; }

        bool IsHotkeyActionPosition { get; set; }

        bool IsHotkeyKeyPosition { get; set; }
    }
}
