/*
 * Dialog that offers a fixed list of accented letters and currency or typographic symbols and
 * closes as soon as one is picked, leaving the choice in SelectedSymbol for the caller.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using EvreZo.Common.Plugin.CustomControls;

namespace EvreZo.Common.Plugin.DriveCustomization.ChildWindows
{
    /// <summary>
    /// Interaction logic for SymbolsCW.xaml
    /// </summary>
    public partial class SymbolsCW : Window
    {
        public string SelectedSymbol { get; set; }
        /// <summary>
        /// Returns the backing list itself, so a caller that edits it changes what the window
        /// offers.
        /// </summary>
        public List<string> SymbolList { get { return symbolList; } }
        private List<string> symbolList = new List<string>()
        {
            "°", "±", "µ", "¿", "¡", "²", "³", "«", "»",
            "à", "è", "ì", "ò", "ù", "á", "é", "í", "ó", "ú", "ý", "â", "ê", "î", "ô", "û",
            "ã", "ñ", "õ", "ä", "ë", "ï", "ö", "ü", "ÿ", "ç", "ß", "å", "š", "ž",
            "À", "È", "Ì", "Ò", "Ù", "Á", "É", "Í", "Ó", "Ú", "Ý", "Â", "Ê", "Î", "Ô", "Û",
            "Ã", "Ñ", "Õ", "Ä", "Ë", "Ï", "Ö", "Ü", "Ÿ", "Ç", "Å", "Š", "Ž",
            "¢", "£", "¥"
        };

        public SymbolsCW()
        {
            this.InitializeComponent();
            this.Loaded += Symbols_Loaded;
        }

        void Symbols_Loaded(object sender, RoutedEventArgs e)
        {
            // The window binds to itself so the XAML can reach SymbolList; because this runs on
            // Loaded, the bindings resolve only once the window is shown.
            this.DataContext = this;
        }

        private void cmbSymbols_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedSymbol = cmbSymbols.SelectedValue.ToString();
            this.DialogResult = true;
        }
    }
}
