// Stand-in for the platform's import dialog, shown modeless: the objects read from the export files
// as a tree, all checked (checking or unchecking an object does the same to those below it), and
// the objects of the primary project, of which the selected one is where the checked objects go
// (the project row: at the top). OK or Cancel sets the dialog's result; closing it cancels.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class ImportDialog : Form
    {
        readonly TreeView _entries = new TreeView { Name = "_entries", CheckBoxes = true, Dock = DockStyle.Fill };
        readonly TreeView _target = new TreeView { Name = "_target", Dock = DockStyle.Fill, HideSelection = false };

        public ImportDialog()
        {
            Text = "Import";
            Size = new Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;
            var split = new SplitContainer { Dock = DockStyle.Fill };
            Load += delegate { split.SplitterDistance = split.Width / 2; };
            split.Panel1.Controls.AddRange(new Control[] { _entries, new Label { Text = "Objects to import:", Dock = DockStyle.Top } });
            split.Panel2.Controls.AddRange(new Control[] { _target, new Label { Text = "Import below:", Dock = DockStyle.Top } });
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.AddRange(new Control[] { split, buttons });
            _entries.AfterCheck += (sender, e) => CheckBelow(e.Node);
            FormClosing += delegate
            {
                if (DialogResult == DialogResult.None)
                    DialogResult = DialogResult.Cancel;
            };

            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            TreeNode top = _target.Nodes.Add(project == null ? string.Empty : project.Path);
            _target.SelectedNode = top;
            if (project == null)
                return;
            AddTargets(top.Nodes, SystemInstances.ObjectMgr.GetProjectStructure(project.Handle).GetNodes());
            top.ExpandAll();
            ISVNode selected = project.SelectedSVNodes == null ? null : project.SelectedSVNodes.FirstOrDefault();
            if (selected != null)
                _target.SelectedNode = AllNodes(top.Nodes).FirstOrDefault(n => ((IPSNode)n.Tag).ObjectGuid == selected.ObjectGuid) ?? top;
        }

        static void AddTargets(TreeNodeCollection treeNodes, IPSNode[] nodes)
        {
            foreach (IPSNode node in nodes)
                AddTargets(treeNodes.Add(node.GetName(false)).Nodes, node.GetNodes());
            for (int i = 0; i < nodes.Length; i++)
                treeNodes[i].Tag = nodes[i];
        }

        static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(AllNodes(n.Nodes)));
        }

        /// <summary>Checks or unchecks the nodes below as the node (each raises the tree's AfterCheck in turn).</summary>
        internal static void CheckBelow(TreeNode node)
        {
            foreach (TreeNode child in node.Nodes)
                child.Checked = node.Checked;
        }

        /// <summary>The object below which the checked objects go; null: at the top of the project.</summary>
        public IPSNode SelectedTargetNode
        {
            get { return _target.SelectedNode == null ? null : _target.SelectedNode.Tag as IPSNode; }
        }

        /// <summary>The checked entries, in the order of the tree.</summary>
        public IEnumerable<IPSObjectStreamEntry> GetSelectedEntries()
        {
            return AllNodes(_entries.Nodes).Where(n => n.Checked).Select(n => (IPSObjectStreamEntry)n.Tag).ToList();
        }

        public void Initialize(IPSObjectStreamEntry[] entries)
        {
            var nodes = new Dictionary<Guid, TreeNode>();
            foreach (IPSObjectStreamEntry entry in entries)
            {
                TreeNode parent;
                var node = new TreeNode(entry.Name) { Tag = entry, Checked = true };
                (nodes.TryGetValue(entry.ParentSVNodeGuid, out parent) ? parent.Nodes : _entries.Nodes).Add(node);
                nodes[entry.ObjectGuid] = node;
            }
            _entries.ExpandAll();
        }
    }
}
