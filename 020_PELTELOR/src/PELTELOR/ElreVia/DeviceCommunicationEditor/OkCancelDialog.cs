using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>The layout the page's small dialogs share: fixed border, the fields docked at the top, OK and Cancel at the bottom.</summary>
    internal static class OkCancelDialog
    {
        /// <summary>Lays the form out; the fields are added in the order given.</summary>
        internal static void Layout(Form form, string text, int height, params Control[] fields)
        {
            form.Text = text;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            form.ShowInTaskbar = false;
            form.MinimizeBox = form.MaximizeBox = false;
            form.ClientSize = new System.Drawing.Size(320, height);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            form.Controls.AddRange(fields);
            form.Controls.Add(ok);
            form.Controls.Add(cancel);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
        }
    }
}
