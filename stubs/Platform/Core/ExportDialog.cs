// Stand-in for the platform's export dialog: the objects of the primary project as a tree, the user
// checks those to export (checking an object checks those below it) and whether each checked
// subtree goes into a file of its own; the export is written for the project's own profile.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class ExportDialog : Form
    {
        readonly TreeView _tree = new TreeView { CheckBoxes = true, Dock = DockStyle.Fill };
        readonly CheckBox _oneFilePerSubtree = new CheckBox { Text = "One file per subtree", Dock = DockStyle.Bottom, Height = 28 };

        public ExportDialog()
        {
            Text = "Export";
            Size = new Size(420, 520);
            StartPosition = FormStartPosition.CenterParent;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.AddRange(new Control[] { _tree, _oneFilePerSubtree, buttons });
            AcceptButton = ok;
            CancelButton = cancel;
            _tree.AfterCheck += (sender, e) => ImportDialog.CheckBelow(e.Node);

            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null)
                return;
            Profile profile;
            string stProfileName;
            SystemInstances.ObjectMgr.GetProfile(project.Handle, out profile, out stProfileName);
            Profile = profile;
            ProfileName = stProfileName;
            AddNodes(_tree.Nodes, SystemInstances.ObjectMgr.GetProjectStructure(project.Handle).GetNodes());
            _tree.ExpandAll();
        }

        static void AddNodes(TreeNodeCollection treeNodes, IPSNode[] nodes)
        {
            foreach (IPSNode node in nodes)
                AddNodes(treeNodes.Add(node.GetName(false)).Nodes, node.GetNodes());
            for (int i = 0; i < nodes.Length; i++)
                treeNodes[i].Tag = nodes[i];
        }

        public string ProfileName { get; set; }

        public Profile Profile { get; set; }

        public bool OneFilePerSubtree
        {
            get { return _oneFilePerSubtree.Checked; }
            set { _oneFilePerSubtree.Checked = value; }
        }

        /// <summary>The checked objects, in the order of the tree.</summary>
        public ICollection<ISVNode> SelectedSVNodes
        {
            get { return Checked(_tree.Nodes).Select(n => (ISVNode)n.Tag).ToList(); }
        }

        static IEnumerable<TreeNode> Checked(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(n => (n.Checked ? new[] { n } : new TreeNode[0]).Concat(Checked(n.Nodes)));
        }
    }
}
