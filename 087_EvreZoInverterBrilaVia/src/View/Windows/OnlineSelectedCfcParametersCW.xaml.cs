/*
 * Closes the window when its view model raises a request-close event, and disposes that view model
 * while the window closes. The subscription is made once the window has loaded and removed before
 * Close runs, which then triggers the Closing handler.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace EvreZo.Inverter.BrilaVia.View.Windows
{
    public partial class OnlineSelectedCfcParametersCW : Window
    {
        #region constructor
        public OnlineSelectedCfcParametersCW()
        {
            InitializeComponent();
            Closing += new CancelEventHandler(OnlineSelectedCfcParametersCW_Closing);
            // Hooking up waits for Loaded so that a DataContext set after construction is already
            // in place.
            Loaded += new RoutedEventHandler(LoginManagerDialog_Loaded);
        }

        #endregion

        #region methods
        private void LoginManagerDialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is Seldelio.Common.Interfaces.IRequestCloseViewModel)
            {
                ((Seldelio.Common.Interfaces.IRequestCloseViewModel)DataContext).RequestClose += LoginManagerDialog_RequestClose;
            }
        }

        private void LoginManagerDialog_RequestClose(object sender, RoutedEventArgs e)
        {
            ((Seldelio.Common.Interfaces.IRequestCloseViewModel)DataContext).RequestClose -= LoginManagerDialog_RequestClose;
            Close();
        }

        private void OnlineSelectedCfcParametersCW_Closing(object sender, CancelEventArgs e)
        {
            if (DataContext is IDisposable)
            {
                ((IDisposable)DataContext).Dispose();
                // Clearing DataContext stops bindings from reading the disposed view model.
                DataContext = null;
            }
        }

        #endregion
    }
}
