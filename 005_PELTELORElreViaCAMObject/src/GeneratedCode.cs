/*
 * Shows a cam's generated code in a dialog. The code sits in a read-only, unwrapped monospace text
 * box that fills the form, and a Close button at the bottom also responds to Escape.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CAMObject
{
    /// <summary>
    /// Shows the code generated for a cam, read-only.
    /// </summary>
    internal class GeneratedCode : Form
    {
        readonly TextBox _textBox = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9) };

        public GeneratedCode(string stCode)
        {
            Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DisplayGeneratedCode");
            ClientSize = new Size(640, 480);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            // Null shows as empty. All line ends become CRLF, which a multiline TextBox needs to
            // break lines: CRLF is first reduced to LF, then every LF is expanded, e.g.
            // "a\nb\r\nc" becomes "a\r\nb\r\nc" without doubling the existing CR.
            _textBox.Text = (stCode ?? string.Empty).Replace("\r\n", "\n").Replace("\n", "\r\n");
            Controls.Add(_textBox);
            var close = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(close);
            // As CancelButton, Escape closes the form with DialogResult.Cancel.
            CancelButton = close;
        }

        internal string Code
        {
            get { return _textBox.Text; }
        }
    }
}
