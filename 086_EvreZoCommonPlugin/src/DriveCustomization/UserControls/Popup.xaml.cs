#region Using

using System;
using System.Windows;
using System.Windows.Input;
using Seldelio.Common.Interfaces;


#endregion

namespace EvreZo.Common.Plugin.DriveCustomization.UserControls
{
    #region Class

    /// <summary>
    /// Popup window with OK and Cancel buttons
    /// </summary>
    public partial class PopupCW : Window
    {
        #region Constructor/Destructors

        /// <summary>
        /// Initializes a new instance of the Popup Control Window Class
        /// </summary>
        public PopupCW(string message, bool hideOkButton = false)
        {
            InitializeComponent();
            // The message is shown as the window title.
            Title = message;
            Loaded += PopupCW_Loaded;
            KeyDown += this.NewEditNeedCW_KeyDown;

            // With the OK button hidden, the dialog offers only Close.
            if (hideOkButton)
            {
                OKButton.Visibility = Visibility.Collapsed;
                CancelButton.Content = Seldelio.Common.Localisation.Strings.Close;
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Call when the window is loaded
        /// </summary>
        /// <param name="sender">The object that fired the event</param>
        /// <param name="e">The event arguments</param>
        private void PopupCW_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribed on Loaded rather than in the constructor, because the DataContext is
            // usually set after construction.
            if (DataContext is IRequestCloseViewModel)
            {
                ((IRequestCloseViewModel)DataContext).RequestClose += PopupCW_CloseWindow;
            }
        }
        private void PopupCW_CloseWindow(object sender, EventArgs e)
        {
            ((IRequestCloseViewModel)DataContext).RequestClose -= PopupCW_CloseWindow;
            CloseWindow();
        }
        /// <summary>
        /// Call this when a key is pushed on the keyboard
        /// </summary>
        /// <param name="sender">The object that fired the event</param>
        /// <param name="e">The event arguments</param>
        private void NewEditNeedCW_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.CloseWindow();
                e.Handled = true;
            }
            // Enter confirms the dialog in the same way as OK.
            if (e.Key == Key.Return)
            {
                try
                {
                    // Setting DialogResult closes a window opened with ShowDialog. If the window
                    // was opened with Show, this throws, the exception is ignored, and the window
                    // stays open.
                    this.DialogResult = true;
                }
                catch
                {
                    // do nothing
                }
                e.Handled = true;
            }
        }
 
        /// <summary>
        /// Call when the OK button is clicked
        /// </summary>
        /// <param name="sender">The object that fired the event</param>
        /// <param name="e">The event arguments</param>
        private void OKButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                this.DialogResult = true;
            }
            catch
            {
                // do nothing
            } 
            e.Handled = true;
        }
 
        /// <summary>
        /// Call when the Cancel button is clicked
        /// </summary>
        /// <param name="sender">The object that fired the event</param>
        /// <param name="e">The event arguments</param>
        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.CloseWindow();
            e.Handled = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Call to Close this Window
        /// </summary>
        private void CloseWindow()
        {
            try
            {
                // False means cancelled. As with OK, this only closes a window opened with
                // ShowDialog.
                this.DialogResult = false;
            }
            catch
            {
                // do nothing
            } 
        }

        #endregion
    }

    #endregion 
}
