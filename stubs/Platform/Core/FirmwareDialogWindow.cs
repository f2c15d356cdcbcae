// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FirmwareDialogWindow
    {
        public static System.Windows.Window DataContext { get; set; }
    }
}
