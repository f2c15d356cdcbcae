using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// A confirmation dialog that answers once or for all. Callers tell the four buttons apart by
    /// DialogResult.
    /// </summary>
    public class YesNoYesToAllDialog : Form
    {

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Der Abbrechen-Button dieses Dialogs.
        /// </summary>
        private System.Windows.Forms.Button m_Canc;
        /// <summary>
        /// Der OK-Button dieses Dialogs.
        /// </summary>
        private System.Windows.Forms.Button m_OK;
        /// <summary>
        /// Das Textfeld dieses Dialogs.
        /// </summary>
        private System.Windows.Forms.TextBox m_text;
        /// <summary>
        /// Button, welche für Alle OK-Demos gilt.
        /// </summary>
        private System.Windows.Forms.Button m_OKAll;
        /// <summary>
        /// Button, welche für Alle Abbrechen-Demos gilt.
        /// </summary>
        private System.Windows.Forms.Button m_CancAll;

        /// <summary>
        /// Costum Konstruktor des Dialogs.
        /// </summary>
        /// <param name="text">Text, welcher im Dialog zu leßen sein soll.</param>
        /// <param name="cancBut">Text im Abbrechen Button für diese Reminder.</param>
        /// <param name="okBut">Text im OK Button für diese Reminder.</param>
        /// <param name="allokBut">Text im OK Button für Alle Reminder.</param>
        /// <param name="allcancBut">Text im Abbrechen Button für Alle Reminder.</param>
        /// <param name="title">Titel des Dialogs</param>
        public YesNoYesToAllDialog(string text, string cancBut, string okBut, string allokBut, string allcancBut, string title)
        {
            InitializeComponent();
            this.Text = title;
            m_OK.Text = okBut;
            m_Canc.Text = cancBut;
            m_text.Text = text;
            m_OKAll.Text = allokBut;
            m_CancAll.Text = allcancBut;
            this.Refresh();
        }

        /// <summary>
        /// Default Konstruktor des Dialogs.
        /// </summary>
        public YesNoYesToAllDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Triggert, wenn Knopf 'm_OKAll' gedrückt wird
        /// </summary>
        /// <param name="sender">Ereigniss-Auslöser</param>
        /// <param name="e">Ereigniss-Argumente</param>
        private void m_All_Click(object sender, System.EventArgs e)
        {
            // A button applies its own DialogResult (Ignore) before Click handlers run, so this
            // Retry replaces it.
            DialogResult = System.Windows.Forms.DialogResult.Retry;
            Close();
        }

        /// <summary>
        /// Triggert, wenn Knopf 'm_CancAll' gedrückt wird.
        /// </summary>
        /// <param name="sender">Ereigniss-Auslöser.</param>
        /// <param name="e">Ereigniss-Argumente.</param>
        private void m_CancAll_Click(object sender, System.EventArgs e)
        {
            // This Abort replaces the No the button set before the handler ran.
            DialogResult = System.Windows.Forms.DialogResult.Abort;
            Close();
        }

        /// <summary>
        /// Entfernt unbenutzte Ressourcen.
        /// </summary>
        /// <param name="disposing">true, wenn verwaltete Ressourcen gelöscht werden sollen, ansonsten false.</param>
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

        /// <summary>
        /// Results: m_OK gives Ignore, m_Canc gives No, m_OKAll gives Retry and m_CancAll gives
        /// Abort. Enter acts as m_OK and Escape as m_Canc. Closing from the title bar leaves
        /// Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(YesNoYesToAllDialog));
            this.m_Canc = new System.Windows.Forms.Button();
            this.m_OK = new System.Windows.Forms.Button();
            this.m_text = new System.Windows.Forms.TextBox();
            this.m_OKAll = new System.Windows.Forms.Button();
            this.m_CancAll = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_Canc
            // 
            this.m_Canc.DialogResult = System.Windows.Forms.DialogResult.No;
            resources.ApplyResources(this.m_Canc, "m_Canc");
            this.m_Canc.Name = "m_Canc";
            this.m_Canc.UseVisualStyleBackColor = true;
            // 
            // m_OK
            // 
            this.m_OK.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            resources.ApplyResources(this.m_OK, "m_OK");
            this.m_OK.Name = "m_OK";
            this.m_OK.UseVisualStyleBackColor = true;
            // 
            // m_text
            // 
            this.m_text.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.m_text, "m_text");
            this.m_text.Name = "m_text";
            this.m_text.ReadOnly = true;
            // 
            // m_OKAll
            // 
            this.m_OKAll.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            resources.ApplyResources(this.m_OKAll, "m_OKAll");
            this.m_OKAll.Name = "m_OKAll";
            this.m_OKAll.UseVisualStyleBackColor = true;
            this.m_OKAll.Click += new System.EventHandler(this.m_All_Click);
            // 
            // m_CancAll
            // 
            this.m_CancAll.DialogResult = System.Windows.Forms.DialogResult.No;
            resources.ApplyResources(this.m_CancAll, "m_CancAll");
            this.m_CancAll.Name = "m_CancAll";
            this.m_CancAll.UseVisualStyleBackColor = true;
            this.m_CancAll.Click += new System.EventHandler(this.m_CancAll_Click);
            // 
            // YesNoYesToAllDialog
            // 
            this.AcceptButton = this.m_OK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_Canc;
            this.Controls.Add(this.m_CancAll);
            this.Controls.Add(this.m_OKAll);
            this.Controls.Add(this.m_text);
            this.Controls.Add(this.m_OK);
            this.Controls.Add(this.m_Canc);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "YesNoYesToAllDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
