/*
 * Toolbar panel for the scan dialog that forwards its seven action buttons and an unnamed-stations
 * filter checkbox to a MenuController, and shows text in a read-only info box. Controller must be
 * set before any click or UpdateButtons call, since every handler dereferences it. Exceptions from
 * the controller are caught in each handler and reported through MessageService instead of
 * propagating.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.ProfinetIO.Online;

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
    public class ScanToolBarControl : UserControl
    {
        MenuController controller;

        private IContainer components;
        private ToolStrip toolStrip;
        private ToolStripButton getIMButton;
        private ToolStripButton setIPButton;
        private ToolStripButton assignOnlineButton;
        private ToolStripButton assignConfiguredButton;
        private ToolStripButton resetButton;
        private ToolStripButton signalButton;
        private ToolStripButton nominateButton;
        private CheckBox UnnamedStationsCheckBox;
        private RichTextBox infoText;
        public ScanToolBarControl()
        {
            InitializeComponent();

            this.Text = "ScanToolBarControl";
            this.toolStrip.Renderer = new CustomToolStripRenderer();
        }

        /// <summary>
        /// Setting a controller whose services are disabled removes the I&amp;M and reset buttons
        /// from the strip for good. Clearing the controller or setting another one does not add
        /// them back.
        /// </summary>
        internal MenuController Controller
        {
            get
            {
                return controller;
            }
            set
            {
                controller = value;
                if (controller != null && !controller.IsServicesEnabled)
                {
                    this.toolStrip.Items.Remove(this.getIMButton);
                    this.toolStrip.Items.Remove(this.resetButton);
                    this.toolStrip.PerformLayout();
                }
            }
        }

        /// <summary>
        /// Each button handler calls a single controller action and turns any exception into an
        /// error message.
        /// </summary>
        private void getIMButton_Click(object sender, EventArgs e)
        {
            try
            {
                Controller.GetIMData();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        private void setIPButton_Click(object sender, EventArgs e)
        {
            try
            {
                Controller.SetIP();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        private void assignOnlineButton_Click(object sender, EventArgs e)
        {
            try
            {
                Controller.AssignOnline();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        private void assignConfiguredButton_Click(object sender, EventArgs e)
        {
            try
            {
                Controller.AssignConfigured();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        /// <summary>
        /// Raises this control's MouseClick event with a synthetic left click at (0,0), so whatever
        /// handles that event refreshes the displayed data.
        /// </summary>
        internal void RefreshDisplayedData() {
            base.OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        }

        private void resetButton_Click(object sender, EventArgs e)
        {
            try
            {
                Controller.ResetToFactoryDefaults();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        private void signalButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The button has CheckOnClick, so by the time Click runs its check state already
                // shows the new toggle. Checked starts signalling and unchecked stops it.
                Controller.Signal(signalButton.CheckState == CheckState.Checked);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        private void nominateButton_Click(object sender, EventArgs e)
        {
            try
            {
                Controller.Nominate();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        /// <summary>
        /// Copies the controller's enable flags onto the buttons. A button removed by the
        /// Controller setter still gets a value but stays hidden.
        /// </summary>
        internal void UpdateButtons()
        {
            getIMButton.Enabled = Controller.IsGetIMButtonEnabled;
            setIPButton.Enabled = Controller.IsSetIPEnabled;
            assignOnlineButton.Enabled = Controller.IsAssignOnlineEnabled;
            assignConfiguredButton.Enabled = Controller.IsAssignConfiguredEnabled;
            resetButton.Enabled = Controller.IsResetEnabled;
            signalButton.Enabled = Controller.IsSignalEnabled;
            nominateButton.Enabled = Controller.IsNominateEnabled;
        }

        /// <summary>
        /// Shows the full exception text, including the stack trace, in an error dialog.
        /// </summary>
        private void ShowError(Exception ex)
        {
            MessageService.Error("Unexpected Error: " + ex.ToString(), "ScanDialog.Exception");

        }

        /// <summary>
        /// Unchecking in code doesn't raise Click, so this resets the button without calling the
        /// controller again.
        /// </summary>
        internal void StopSignal() {
            signalButton.ToolTipText = Strings.ScanBlink;
            if (signalButton.CheckState == CheckState.Checked) {
                signalButton.Checked = false;
            }
        }

        /// <summary>
        /// Only the tooltip changes here. The check state is left as it is.
        /// </summary>
        internal void StartSignal(PNScanInfo scanInfo) {
            signalButton.ToolTipText = string.Format(Strings.ScanBlinkDevice, scanInfo.StationName);
        }

        private void UnnamedStationsCheckBox_CheckedChanged(object sender, EventArgs e) {
            // Reset the filter and the list of displayed modules
            Controller.ShowUnnnamedOnly = UnnamedStationsCheckBox.CheckState == CheckState.Checked;
            // Applies the new filter right away by triggering the same refresh path as
            // RefreshDisplayedData.
            RefreshDisplayedData();
        }

        internal void SetInfoText(string infoText) {
            this.infoText.Text = infoText;
        }

        /// <summary>
        /// Disposes the designer component container, if there is one, before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts, sizes and positions come from the control's resource file through ApplyResources.
        /// Layout is suspended while the buttons, checkbox and info box are configured, and resumed
        /// at the end.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ScanToolBarControl));
            this.toolStrip = new ToolStrip();
            this.getIMButton = new ToolStripButton();
            this.setIPButton = new ToolStripButton();
            this.assignOnlineButton = new ToolStripButton();
            this.assignConfiguredButton = new ToolStripButton();
            this.resetButton = new ToolStripButton();
            this.signalButton = new ToolStripButton();
            this.nominateButton = new ToolStripButton();
            this.UnnamedStationsCheckBox = new CheckBox();
            this.infoText = new RichTextBox();
            this.toolStrip.SuspendLayout();
            base.SuspendLayout();
            this.toolStrip.CanOverflow = false;
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[] { this.getIMButton, this.setIPButton, this.assignOnlineButton, this.assignConfiguredButton, this.resetButton, this.signalButton, this.nominateButton });
            this.toolStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip.Name = "toolStrip";
            this.getIMButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.getIMButton, "getIMButton");
            this.getIMButton.Name = "getIMButton";
            this.getIMButton.Overflow = ToolStripItemOverflow.Never;
            this.getIMButton.Click += new EventHandler(this.getIMButton_Click);
            this.setIPButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.setIPButton, "setIPButton");
            this.setIPButton.Name = "setIPButton";
            this.setIPButton.Overflow = ToolStripItemOverflow.Never;
            this.setIPButton.Click += new EventHandler(this.setIPButton_Click);
            this.assignOnlineButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.assignOnlineButton, "assignOnlineButton");
            this.assignOnlineButton.Name = "assignOnlineButton";
            this.assignOnlineButton.Overflow = ToolStripItemOverflow.Never;
            this.assignOnlineButton.Click += new EventHandler(this.assignOnlineButton_Click);
            this.assignConfiguredButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.assignConfiguredButton, "assignConfiguredButton");
            this.assignConfiguredButton.Name = "assignConfiguredButton";
            this.assignConfiguredButton.Overflow = ToolStripItemOverflow.Never;
            this.assignConfiguredButton.Click += new EventHandler(this.assignConfiguredButton_Click);
            this.resetButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.resetButton, "resetButton");
            this.resetButton.Name = "resetButton";
            this.resetButton.Overflow = ToolStripItemOverflow.Never;
            this.resetButton.Click += new EventHandler(this.resetButton_Click);
            this.signalButton.AutoToolTip = false;
            this.signalButton.CheckOnClick = true;
            this.signalButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.signalButton, "signalButton");
            this.signalButton.Name = "signalButton";
            this.signalButton.Overflow = ToolStripItemOverflow.Never;
            this.signalButton.Click += new EventHandler(this.signalButton_Click);
            this.nominateButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.nominateButton, "nominateButton");
            this.nominateButton.Name = "nominateButton";
            this.nominateButton.Overflow = ToolStripItemOverflow.Never;
            this.nominateButton.Click += new EventHandler(this.nominateButton_Click);
            resources.ApplyResources(this.UnnamedStationsCheckBox, "UnnamedStationsCheckBox");
            this.UnnamedStationsCheckBox.Name = "UnnamedStationsCheckBox";
            this.UnnamedStationsCheckBox.UseVisualStyleBackColor = true;
            this.UnnamedStationsCheckBox.CheckedChanged += new EventHandler(this.UnnamedStationsCheckBox_CheckedChanged);
            resources.ApplyResources(this.infoText, "infoText");
            this.infoText.BackColor = System.Drawing.SystemColors.Info;
            this.infoText.BorderStyle = BorderStyle.FixedSingle;
            this.infoText.Cursor = Cursors.Default;
            this.infoText.Name = "infoText";
            this.infoText.ReadOnly = true;
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.infoText);
            base.Controls.Add(this.UnnamedStationsCheckBox);
            base.Controls.Add(this.toolStrip);
            this.MinimumSize = new System.Drawing.Size(0, 71);
            base.Name = "ScanToolBarControl";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

    }
}
