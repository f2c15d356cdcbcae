/*
 * Code-behind for a dialog that edits unit selectors through the view model in its DataContext; OK
 * saves and Cancel reverts, and each closes the dialog only after the view model call returns.
 */
using System.Windows;
using System.Windows.Controls;
using EvreZo.Common.Plugin.DriveCustomization.Managers;
using EvreZo.Common.Plugin.DriveCustomization.ViewModels;

namespace EvreZo.Common.Plugin.DriveCustomization.ChildWindows
{
    /// <summary>
    /// Interaction logic for SoftParameterUnitSelectorsCW.xaml
    /// </summary>
    public partial class SoftParameterUnitSelectorsCW : Window
    {
        SoftParameterUnitSelectorVM vm;

        public SoftParameterUnitSelectorsCW()
        {
            this.InitializeComponent();
            this.Loaded += SoftParameterUnitSelectorsCW_Loaded;
        }

        void SoftParameterUnitSelectorsCW_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model is cached once, so a DataContext replaced after the first load is not
            // picked up.
            if (vm == null)
            {
                vm = this.DataContext as SoftParameterUnitSelectorVM;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                vm.CancelUnitSelector();
                this.DialogResult = false;
            }
            catch
            {
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // An exception from the save or from setting DialogResult is swallowed, which leaves
            // the dialog open and shows no message.
            try
            {
                vm.SaveUnitSelector();
                this.DialogResult = true;
            }
            catch
            {
            }
        }
    }
}
