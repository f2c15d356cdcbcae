// Stand-in for the platform (declared from what its callers use).
using System.Windows;

namespace PELTELOR.ElreVia.Core
{
    public class FirmwareDialogWindow
    {
        public static Window DataContext { get; set; }
    }
}
