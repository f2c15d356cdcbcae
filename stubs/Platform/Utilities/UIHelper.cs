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
    }
}
