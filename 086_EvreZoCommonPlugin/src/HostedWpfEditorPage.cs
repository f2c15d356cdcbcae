/*
 * Wraps a WPF user control in a WinForms user control so it can act as an editor page, taking its
 * icon, name, identifier and online-mode flag from the wrapper passed to the constructor. The WPF
 * content goes into a docked ElementHost only when the page loads. Disposal takes apart the
 * control, then the wrapper, then the host.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;

namespace EvreZo.Common.Plugin
{
    public partial class HostedWpfEditorPage : UserControl, IEditorPage, IEditorPageAppearance, IEditorPageAppearance2
    {
        /// <summary>
        /// Refers to this page until disposal, then null, which is what the Control property
        /// returns.
        /// </summary>
        Control control;
        private IWpfUserControlWrapper wpfUserControlWrapper;
        /// <summary>
        /// Kept here so the getter answers without asking the wrapper; the setter writes both.
        /// </summary>
        private bool isHidden;
        private ElementHost host;

        #region IEditorPageAppearance Members
        public HostedWpfEditorPage(IWpfUserControlWrapper wpfUserControlWrapper)
        {
            this.wpfUserControlWrapper = wpfUserControlWrapper;
            this.control = this;
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The host is built here rather than in the constructor, so a page that never loads
            // has no host and Dispose skips that part.
            host = new ElementHost();
            host.Dock = DockStyle.Fill;
            host.Child = wpfUserControlWrapper.WpfUserControl;

            Controls.Add(host);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (control != null)
                {
                    control.Parent = null;
                    control = null;
                }
                // CurrentDispatcher is the disposing thread's dispatcher, and Invoke on it runs
                // the cleanup synchronously before base.Dispose. The wrapper is disposed before
                // the host drops its child, and a failure while clearing the child is swallowed so
                // the host is still detached and disposed.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() =>
                {
                    if (wpfUserControlWrapper != null)
                    {
                        wpfUserControlWrapper.Dispose();
                        wpfUserControlWrapper = null;
                    }
                    if (host != null)
                    {
                        try
                        {
                            host.Child = null;
                        } catch {
                            // do nothing
                        }
                        host.Parent = null;
                        host.Dispose();
                        host = null;
                    }
                });
            }
            base.Dispose(disposing);
        }

        public Control Control
        {
            get { return control; }
        }

        public Icon Icon
        {
            get { return wpfUserControlWrapper.Icon; }
        }

        public string PageName
        {
            get { return wpfUserControlWrapper.PageName; }
        }

        public string PageIdentifier
        {
            get { return wpfUserControlWrapper.PageIdentifier; }
        }

        public bool HasOnlineMode
        {
            get { return wpfUserControlWrapper.HasOnlineMode; }
        }
        public bool IsHidden
        {
            get
            {
                return isHidden;
            }
            set
            {
                isHidden = value;
                wpfUserControlWrapper.IsHidden = value;
            }
        }

        
        #endregion

        #region Windows Form Designer generated code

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
