using System.Windows.Controls;

namespace EvreZo.Common.Plugin.DriveCustomization.UserControls
{
    /// <summary>
    /// The drive customization editor's page: a WPF user control whose data context is the
    /// editor's MainVM (its layout, a XAML file, is not in the repository).
    /// </summary>
    public class MainUC : UserControl
    {
    }
}
