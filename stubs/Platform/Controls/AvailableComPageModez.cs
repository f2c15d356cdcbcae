// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls
{
    public enum AvailableComPageModez
    {
        ClassicComPage,
        SimpleComPage,
        COM2,
        COM2_WithClassicComPage,
        Classic
    }
}
