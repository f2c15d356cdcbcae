using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvreZo.Inverter.BrilaVia
{
    /// <summary>
    /// The window shown while the component manager and the system instances start: the product
    /// title (its Text) and a line that tells what is being done (ShowProgress).
    /// </summary>
    internal class SplashScreen : Form
    {
        private readonly Label labelTitle;
        private readonly Label labelProgress;

        public SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Size = new Size(420, 120);
            labelTitle = new Label { Dock = DockStyle.Top, Height = 60, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(Font, FontStyle.Bold) };
            labelProgress = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            Controls.Add(labelProgress);
            Controls.Add(labelTitle);
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                if (labelTitle != null)
                    labelTitle.Text = value;
            }
        }

        /// <summary>The progress text shown below the title.</summary>
        public string Progress
        {
            get { return labelProgress.Text; }
        }

        /// <summary>Shows what is being started and lets the window repaint.</summary>
        public void ShowProgress(string stText)
        {
            labelProgress.Text = stText;
            labelProgress.Refresh();
        }
    }
}
