// Stand-in for the platform (declared from what its callers use): the modes of the device
// communication page. The options name the classic page Classic and, where no customizer adds a
// page of its own (COM2), COM2_WithClassicComPage; the editor shows it for ClassicComPage.
namespace PELTELOR.ElreVia.Controls
{
    public enum AvailableComPageModez
    {
        ClassicComPage,
        SimpleComPage,
        COM2,
        COM2_WithClassicComPage = ClassicComPage,
        Classic = ClassicComPage
    }
}
