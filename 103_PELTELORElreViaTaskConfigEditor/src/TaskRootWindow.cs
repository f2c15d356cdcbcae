/*
 * Shows a read-only text summary of the target task settings taken from the editor's task
 * configuration object, one collected string per line in a single label, and passes object access
 * on to the editor.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
    public class TaskRootWindow : UserControl
    {
        private IEditor _editor;

        public TaskRootWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Requires SetEditor to have run first, because _editor is only assigned there.
        /// </summary>
        public IMetaObject GetObjectToRead() { return this._editor.GetObjectToRead(); }
        public IMetaObject GetObjectToModify() { return this._editor.GetObjectToModify(); }

        public void Save(bool bCommit)
        {
        }

        public bool Select(long lPosition)
        {
            return false;
        }

        public bool GetSelection(out long lPosition)
        {
            lPosition = TaskConfigEditor.ID_INVALID;
            return false;
        }

        private Label _labelSettings;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskRootWindow));
            this._labelSettings = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _labelSettings
            // 
            resources.ApplyResources(this._labelSettings, "_labelSettings");
            this._labelSettings.Name = "_labelSettings";
            // 
            // TaskRootWindow
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._labelSettings);
            this.Name = "TaskRootWindow";
            this.ResumeLayout(false);
        }

        public void SetEditor(TaskConfigEditor editor)
        {
            this._editor = editor;
            // The casts assume the config object implements ITaskConfigObject2 and that its target
            // task info implements ITargetTaskInfo4.
            ITargetTaskInfo4 tti = (editor.GetTaskConfigObject(false) as ITaskConfigObject2).GetITargetTaskInfo() as ITargetTaskInfo4;
            Show(tti);
        }


        public void Show(ITargetTaskInfo4 tti)
        {
            LList<string> strings = TaskConfigEditor.CollectTargetTaskInfoStrings(tti);
            // Joining with CRLF puts each collected string on its own line in the label.
            string st = string.Join("\r\n", strings.ToArray());
            _labelSettings.Text = st;
        }
    }
}
