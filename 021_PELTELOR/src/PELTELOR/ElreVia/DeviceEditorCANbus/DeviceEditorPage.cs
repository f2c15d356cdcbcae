/*
 * A Windows Forms user control that acts as an editor page: it hands itself out as the page
 * control, supplies no icon, takes its caption from the localized strings and reports a fixed page
 * identifier.
 */
using PELTELOR.ElreVia.Core;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class DeviceEditorPage : System.Windows.Forms.UserControl, IEditorPage, IEditorPageAppearance
    {
        private System.ComponentModel.Container components;

        public DeviceEditorPage()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceEditorPage));
            this.SuspendLayout();
            //
            // DeviceEditorPage
            //
            resources.ApplyResources(this, "$this");
            this.Name = "DeviceEditorPage";
            this.ResumeLayout(false);

        }
        #endregion
        #region IEditorPage Members

        public Control Control
        {
            get
            {
                // The page is its own hosted control, so the host embeds this instance directly.
                return this;
            }
        }

        public Icon Icon
        {
            get
            {
                // No icon is supplied, so callers always get null.
                return null;
            }
        }

        public string PageName
        {
            get
            {
                return Strings.ModuleEditorPageName;
            }
        }

        public string PageIdentifier
        {
            get
            {
                // Fixed key for this page, a literal that does not change with the display
                // language.
                return "CANModulePage";
            }
        }

        #endregion
    }
}
