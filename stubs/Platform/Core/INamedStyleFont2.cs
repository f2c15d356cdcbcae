// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface INamedStyleFont2 : INamedStyleFont
    {
        object FontColor { get; }

        void SetFontColor(object objColor);
    }
}
