// Stand-in for the platform's text input dialog: a caption, a description and one line of text.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Utilities
{
    public class TextInputForm : Form
    {
        readonly TextBox _textBox = new TextBox { Dock = DockStyle.Top };

        public TextInputForm(string stCaption, string stDescription)
        {
            Text = stCaption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(320, 100);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(_textBox);
            Controls.Add(new Label { Text = stDescription, Dock = DockStyle.Top, Height = 36 });
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The text typed (trimmed).</summary>
        public string InfoText
        {
            get { return _textBox.Text.Trim(); }
            set { _textBox.Text = value; }
        }
    }
}
