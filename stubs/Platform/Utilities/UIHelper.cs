// Stand-in for the platform (declared from what its callers use).
using System;
using System.Linq;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.Utilities
{
    public class UIHelper
    {
        public static Image BITMAP_SECURITY_ADD { get; set; }

        public static Image BITMAP_GENERIC_DELETE { get; set; }

        public static Image BITMAP_CERT_STORE_OPEN { get; set; }

        public static object DoubleClickTreeView { get; set; }

        /// <summary>Moves the form into the working area of the screen nearest to it when it lies outside.</summary>
        public static void AssureFormIsVisibleOnScreen(Form form)
        {
            Rectangle area = Screen.FromRectangle(form.Bounds).WorkingArea;
            if (area.IntersectsWith(form.Bounds))
                return;
            form.Location = new Point(area.Left + Math.Max(0, (area.Width - form.Width) / 2), area.Top + Math.Max(0, (area.Height - form.Height) / 2));
        }

        /// <summary>
        /// The innermost focused control of the active window (or of the window that holds the
        /// focus), or the first of its parents, that is a T; null when there is none.
        /// </summary>
        public static T GetFirstFocusedUiElement<T>() where T : class
        {
            Control focused = Form.ActiveForm ?? Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.ContainsFocus);
            for (var container = focused as ContainerControl; container != null && container.ActiveControl != null; container = focused as ContainerControl)
                focused = container.ActiveControl;
            for (Control control = focused; control != null; control = control.Parent)
                if (control is T)
                    return control as T;
            return null;
        }

        public static void InitializeCertView(TreeTableView treeTableSignature)
        {
            throw new NotImplementedException();
        }

        public static void UpdateCertView(TreeTableView treeTableSignature, X509Certificate2Collection certsSignature, string signatureThumbprint, object signing)
        {
            throw new NotImplementedException();
        }
    }
}
