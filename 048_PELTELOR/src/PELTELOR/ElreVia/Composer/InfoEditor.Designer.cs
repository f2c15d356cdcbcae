using PELTELOR.ElreVia.Composer.Dialogs;
namespace PELTELOR.ElreVia.Composer
{
    partial class InfoEditor
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
               System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InfoEditor));
               this.m_mic = new PELTELOR.ElreVia.Composer.Dialogs.ModuleInfoCtrl();
               this.SuspendLayout();
               // 
               // m_mic
               // 
               resources.ApplyResources(this.m_mic, "m_mic");
               this.m_mic.Name = "m_mic";
               // 
               // InfoEditor
               // 
               resources.ApplyResources(this, "$this");
               this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
               this.Controls.Add(this.m_mic);
               this.Name = "InfoEditor";
               this.ResumeLayout(false);

        }

        #endregion
          private ModuleInfoCtrl m_mic;
    }
}
