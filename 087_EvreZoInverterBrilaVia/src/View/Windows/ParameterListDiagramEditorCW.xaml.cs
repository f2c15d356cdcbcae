/*
 * Edit window for a parameter-list diagram item that refuses to close while any parameter of the
 * selected item holds a value error. Every path reads SelectedDiagramItem from the
 * ApplicationIdeVM in DataContext: OK and Return accept, and Escape and Cancel reject. The Closing
 * handler checks the parameters again on any close, so an error keeps the window open however the
 * user tries to leave.
 */
using EvreZo.Common.Plugin.DriveCustomization.Models;
using EvreZo.Inverter.BrilaVia.ViewModel;


using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using EvreZo.Common;



namespace EvreZo.Inverter.BrilaVia.View.Windows
{
    /// <summary>
    /// Interaction logic for ParameterListDiagramEditorCW.xaml
    /// </summary>
    public partial class ParameterListDiagramItemEditorCW : Window
    {
        #region Contructors

        public ParameterListDiagramItemEditorCW(string message)
        {
            this.InitializeComponent();
            this.Title = message;

            this.KeyDown += new KeyEventHandler(NewEditNeedCW_KeyDown);
            this.Closing += ParameterListDiagramItemEditorCW_Closing;
        }

        private void ParameterListDiagramItemEditorCW_Closing(object sender, CancelEventArgs e)
        {
            ApplicationIdeVM appViewModel = this.DataContext as ApplicationIdeVM;
            // DataContext must be an ApplicationIdeVM whose SelectedDiagramItem is an
            // IParameterListDiagramItemProxy; otherwise the cast throws.
            foreach (IDataElementNode deNode in ((IParameterListDiagramItemProxy)appViewModel.SelectedDiagramItem).ParameterChildren)
            {
                if (deNode.HasError)
                {
                    // Cancelling here also blocks the close that assigning DialogResult starts, so
                    // Return cannot accept while errors remain, and the title-bar close is blocked
                    // as well.
                    e.Cancel = true;
                }
            }
        }
        #endregion

        #region private member methods

        private void NewEditNeedCW_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                CloseWindow();
                e.Handled = true;
            }
            if (e.Key == Key.Return)
            {
                // Unlike the OK button, no error text is shown here; only the Closing check stops
                // an accept while a value is wrong.
                this.DialogResult = true;
                e.Handled = true;
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            ApplicationIdeVM appViewModel = this.DataContext as ApplicationIdeVM;
            foreach (IDataElementNode deNode in ((IParameterListDiagramItemProxy)appViewModel.SelectedDiagramItem).ParameterChildren)
            {
                if (deNode.HasError)
                {
                    // Only the first parameter with an error is reported, with its tag and name
                    // and its error text.
                    errorMessage.Text = "Value error for Parameter " + deNode.TagAndName + ". " + deNode.Error;
                    return;
                }
            }
            this.DialogResult = true;
            e.Handled = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
            e.Handled = true;
        }

        private void CloseWindow()
        {
            ApplicationIdeVM appViewModel = this.DataContext as ApplicationIdeVM;
            foreach (IDataElementNode deNode in ((IParameterListDiagramItemProxy)appViewModel.SelectedDiagramItem).ParameterChildren)
            {
                if (deNode.HasError)
                {
                    // With an error, no result is set, so Escape and Cancel leave the window open
                    // instead of discarding the bad values.
                    return;
                }
            }
            this.DialogResult = false;
        }
        #endregion
    }
}
