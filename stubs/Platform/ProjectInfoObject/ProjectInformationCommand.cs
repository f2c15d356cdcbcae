// Stand-in for the platform's project information command: the title, version and company of the
// primary project and its further properties (such as a visual element library's VisuDoCodeConversion),
// kept in its project information object (added where the project has none; True and False as flags),
// which a library needs to be saved and installed. From the frame (no arguments) a dialog asks for them; in a batch:
// "project information TITLE VERSION COMPANY [KEY=VALUE ...]".
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
    [TypeGuid("{4581A3AE-8888-4afa-8C65-4DB81CB66597}")]
    public class ProjectInformationCommand : IStandardCommand
    {
        static readonly string[] BATCH_COMMAND = { "project", "information" };
        static readonly string[] KEYS = { "Title", "Version", "Company" };

        public Guid Category
        {
            get { return new Guid("{02ABB186-7154-49dd-9B61-6357AC0D60EE}"); }
        }

        public string Name
        {
            get { return "Project Information..."; }
        }

        public string Description
        {
            get { return "The title, version and company of the project"; }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        static IProject Project
        {
            get { return SystemInstances.Engine.Projects.PrimaryProject; }
        }

        public bool Enabled
        {
            get { return Project != null; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        /// <summary>The project's values (empty texts where it has none), then its other properties as KEY=VALUE.</summary>
        static string[] Values()
        {
            var values = new List<string> { string.Empty, string.Empty, string.Empty };
            if (SystemInstances.ObjectMgr.ExistsObject(Project.Handle, ProjectInfoObject.ObjectGuid))
            {
                var info = (IProjectInfoObject)SystemInstances.ObjectMgr.GetObjectToRead(Project.Handle, ProjectInfoObject.ObjectGuid).Object;
                for (int i = 0; i < KEYS.Length; i++)
                    values[i] = Convert.ToString(info.GetValue(KEYS[i]) is IVersion ? ((IVersion)info.GetValue(KEYS[i])).ToVersion() : info.GetValue(KEYS[i]));
                values.AddRange(info.Keys.Where(k => !KEYS.Contains(k) && (info.GetValue(k) is string || info.GetValue(k) is bool)).Select(k => k + "=" + info.GetValue(k)));
            }
            return values.ToArray();
        }

        /// <summary>The values as the dialog gives them; null when cancelled.</summary>
        public string[] CreateBatchArguments()
        {
            string[] values = Values();
            using (var dialog = new Form { Text = Name, Size = new Size(460, 280), StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false })
            {
                var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = KEYS.Length + 1, Padding = new Padding(8) };
                table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90));
                table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
                var boxes = new TextBox[KEYS.Length];
                for (int i = 0; i < KEYS.Length; i++)
                {
                    table.Controls.Add(new Label { Text = KEYS[i], AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                    boxes[i] = new TextBox { Name = "_" + KEYS[i].ToLowerInvariant(), Text = values[i], Dock = DockStyle.Fill };
                    table.Controls.Add(boxes[i], 1, i);
                    table.RowStyles.Add(new RowStyle(SizeType.Absolute, 26));
                }
                var properties = new TextBox { Name = "_properties", Multiline = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, Lines = values.Skip(KEYS.Length).ToArray() };
                table.Controls.Add(new Label { Text = "Properties\n(KEY=VALUE)", AutoSize = true }, 0, KEYS.Length);
                table.Controls.Add(properties, 1, KEYS.Length);
                table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                buttons.Controls.AddRange(new Control[] { cancel, ok });
                dialog.Controls.AddRange(new Control[] { table, buttons });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                if (dialog.ShowDialog(SystemInstances.Engine.Frame == null ? null : SystemInstances.Engine.Frame.Form) != DialogResult.OK)
                    return null;
                return boxes.Select(b => b.Text.Trim()).Concat(properties.Lines.Where(l => l.Contains("=")).Select(l => l.Trim())).ToArray();
            }
        }

        /// <summary>No arguments: asks for the values in the dialog (nothing changes when cancelled).</summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            if (Project == null)
                throw new BatchExecutionException(BATCH_COMMAND, "No project is open.");
            if (arguments.Length == 0)
            {
                if (SystemInstances.Engine.Frame == null)
                    throw new BatchInteractiveException(BATCH_COMMAND);
                arguments = CreateBatchArguments();
                if (arguments == null)
                    return;
            }
            if (arguments.Length < KEYS.Length)
                throw new BatchTooFewArgumentsException(BATCH_COMMAND, arguments.Length, KEYS.Length);
            Version version;
            if (!Version.TryParse(arguments[1], out version))
                throw new BatchWrongArgumentTypeException(BATCH_COMMAND, 1, "version");
            for (int i = KEYS.Length; i < arguments.Length; i++)
            {
                if (arguments[i].IndexOf('=') <= 0)
                    throw new BatchWrongArgumentTypeException(BATCH_COMMAND, i, "KEY=VALUE");
            }

            int nHandle = Project.Handle;
            if (!SystemInstances.ObjectMgr.ExistsObject(nHandle, ProjectInfoObject.ObjectGuid))
                SystemInstances.ObjectMgr.AddObject(nHandle, Guid.Empty, ProjectInfoObject.ObjectGuid, new ProjectInfoObject(), "Project Information", -1);
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(nHandle, ProjectInfoObject.ObjectGuid);
            var info = (IProjectInfoObject)mo.Object;
            info.PutValue(KEYS[0], arguments[0]);
            info.PutValue(KEYS[1], new VersionImpl(version));
            info.PutValue(KEYS[2], arguments[2]);
            foreach (string stProperty in arguments.Skip(KEYS.Length))
            {
                string stValue = stProperty.Substring(stProperty.IndexOf('=') + 1);
                bool bValue;
                info.PutValue(stProperty.Substring(0, stProperty.IndexOf('=')), bool.TryParse(stValue, out bValue) ? (object)bValue : stValue);
            }
            SystemInstances.ObjectMgr.SetObject(mo, true, null);
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }
}
