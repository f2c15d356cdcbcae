// The partial that XAML compilation would generate for SymbolsCW.xaml (Windows-only): its named
// element and InitializeComponent, building what the markup declares.
using System.Windows.Controls;
using System.Windows.Data;

namespace EvreZo.Common.Plugin.DriveCustomization.ChildWindows
{
    public partial class SymbolsCW
    {
        internal ListView cmbSymbols;

        public void InitializeComponent()
        {
            cmbSymbols = new ListView { Name = "cmbSymbols" };
            cmbSymbols.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("SymbolList"));
            cmbSymbols.SelectionChanged += cmbSymbols_SelectionChanged;
            var grid = new Grid();
            grid.Children.Add(cmbSymbols);
            Content = grid;
        }
    }
}
