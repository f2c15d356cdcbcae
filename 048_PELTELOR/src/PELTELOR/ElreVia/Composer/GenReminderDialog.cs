using System.Windows.Forms;
using System.ComponentModel;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Klasse, welche einen Dialog zum Bestätigen von Reminders enthält.
    /// </summary>
    public class GenReminderDialog : Form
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
        /// Costum Konstruktor des Dialogs.
        /// </summary>
        /// <param name="text">Text, welcher im Dialog zu leßen sein soll.</param>
        /// <param name="cancBut">Text im Abbrechen Button für diese Reminder.</param>
        /// <param name="okBut">Text im OK Button für diese Reminder.</param>
        /// <param name="title">Titel des Dialogs</param>
        public GenReminderDialog(string text, string cancBut, string okBut, string title)
        {
            // This sets the texts after InitializeComponent so they override the values applied
            // from resources.
            InitializeComponent();
            this.Text = title;
            m_OK.Text = okBut;
            m_Canc.Text = cancBut;
            m_text.Text = text;
            this.Refresh();
        }

        /// <summary>
        /// Default Konstruktor des Dialogs.
        /// </summary>
        public GenReminderDialog()
        {
            InitializeComponent();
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
        /// Results: m_OK gives Ignore and m_Canc gives No. Enter acts as m_OK and Escape as m_Canc.
        /// Closing from the title bar leaves Cancel, which callers should treat separately.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenReminderDialog));
            this.m_Canc = new System.Windows.Forms.Button();
            this.m_OK = new System.Windows.Forms.Button();
            this.m_text = new System.Windows.Forms.TextBox();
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
            resources.ApplyResources(this.m_text, "m_text");
            this.m_text.Name = "m_text";
            this.m_text.ReadOnly = true;
            // 
            // GenReminderDialog
            // 
            this.AcceptButton = this.m_OK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_Canc;
            this.Controls.Add(this.m_text);
            this.Controls.Add(this.m_OK);
            this.Controls.Add(this.m_Canc);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GenReminderDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
