/*
 * WinForms editor page that hosts a WPF user control supplied through a wrapper, so WPF content
 * can appear as a regular editor page. The constructor stores the wrapper and subscribes to its
 * refresh request. OnLoad builds an ElementHost that fills the page, with the wrapper's WPF
 * control as its child, and Dispose undoes both before it releases the base control. The page
 * name, identifier, icon and online mode are read from the wrapper, and the hidden state is passed
 * on to it.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Commands;
using System.ComponentModel;
using System.Windows.Forms.Integration;
using PELTELOR.ElreVia.DeviceEditor;

namespace  EvreZo.Inverter.BrilaVia
{
    public class HostedWpfEditorPage : UserControl, IEditorPage, IEditorPageAppearance2
    {
        private Control control;
        private IWpfUserControlWrapper wpfUserControlWrapper;
        private bool isHidden;
        
        #region Disposals
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            //create wpf system.widnows.control and host it in a System.Windows.Forms.Integration.ElementHost
            host = new System.Windows.Forms.Integration.ElementHost();
            host.Dock = System.Windows.Forms.DockStyle.Fill;
            // The host is created here rather than in the constructor, so it exists only once the
            // page loads; the wrapper's control must be a UIElement for this cast to succeed.
            host.Child = (System.Windows.UIElement)this.wpfUserControlWrapper.WpfUserControl;
            this.Controls.Add((System.Windows.Forms.Control)host);
        }
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
        }
        protected override void Dispose(bool disposing)
        {
            
            // The IsDisposed check keeps a repeated Dispose call from running the clean-up and the
            // forced collections again.
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    if (this.control != null)
                    {
                        // The control field points at this page, so clearing Parent detaches the
                        // page from its container before it is torn down.
                        this.control.Parent = null;
                    }
                    if (this.wpfUserControlWrapper != null)
                    {
                        wpfUserControlWrapper.OnRequestRefresh -= WpfUserControlWrapper_OnRequestRefresh;
                        this.wpfUserControlWrapper.Dispose();
                        this.wpfUserControlWrapper = null;
                    }
                    if (this.host != null)
                    {
                        try
                        {
                            // Errors while detaching the WPF child are ignored, so the host is
                            // still disposed and released.
                            this.host.Child = null;
                        }
                        catch { }
                        this.host.Dispose();
                        this.host.Parent = null;
                        this.host = null;
                    }
                }
                base.Dispose(disposing);
                if (disposing && this.Events != null)
                {
                    this.Events.Dispose();
                }
                // A full collection, then a wait for pending finalizers, then a second full
                // collection also reclaims the objects that those finalizers released.
                GC.Collect(2);
                GC.WaitForPendingFinalizers();
                GC.Collect(2);
            }
        }
        #endregion
        public HostedWpfEditorPage(IWpfUserControlWrapper wpfUserControlWrapper)
        {   this.wpfUserControlWrapper = wpfUserControlWrapper;            
            this.control = this;

            wpfUserControlWrapper.OnRequestRefresh += WpfUserControlWrapper_OnRequestRefresh;
        }

        private void WpfUserControlWrapper_OnRequestRefresh(object sender, EventArgs e)
        {
            this.Refresh();
        }

        #region IEditorPage
        public Control Control
        {
            get { return this.control; }
            set
            {
                // Only null has an effect: it disposes the page itself and clears the field, and
                // any other value is ignored.
                if (value == null)
                {
                    if (this.control != null)
                    {
                        this.control.Dispose();
                        this.control = null;
                    }
                }
            }
        }

        /// <summary>
        /// These three read the wrapper directly, so they need it to be present, which means the
        /// page has not yet been disposed.
        /// </summary>
        public System.Drawing.Icon Icon { get { return this.wpfUserControlWrapper.Icon; } }
        public string PageName { get { return this.wpfUserControlWrapper.PageName; } }
        public string PageIdentifier { get { return this.wpfUserControlWrapper.PageIdentifier; } }

        public bool HasOnlineMode
        {
            // Returns false once the wrapper has been released by Dispose.
            get { return this.wpfUserControlWrapper != null ? this.wpfUserControlWrapper.HasOnlineMode : false; }
        }

        public bool IsHidden
        {
            get { return this.isHidden; }
            set
            {
                this.isHidden = value;
                if (this.wpfUserControlWrapper != null)
                {
                    this.wpfUserControlWrapper.IsHidden = value;
                }
            }
        }
        #endregion

        #region _ForDesignerSurface_
        private System.Windows.Forms.Integration.ElementHost host;
        #endregion

        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // HostedWpfEditorPage
            // 
            this.Name = "HostedWpfEditorPage";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
