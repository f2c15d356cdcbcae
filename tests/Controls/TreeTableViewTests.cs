/*
 * Checks a tree-table view against an in-memory tree model. The test builds two roots, one of them
 * with two children, and hosts the view in a shown form. It then walks one ordered scenario:
 * expansion and row counts, selection and focus, collapse, root add and remove events from the
 * model, and text-box editing. Each step depends on the view state left by the step before, so
 * reordering the steps changes what the later assertions see.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using Xunit;

namespace Tests.Controls
{
    public class TreeTableViewTests
    {
        /// <summary>
        /// Every column returns the same Text, and every cell reports itself editable.
        /// </summary>
        private class Node : ITreeTableNode
        {
            public readonly List<Node> Children = new List<Node>();
            public string Text;
            public Node ParentNode;

            /// <summary>
            /// Sets each child's ParentNode so that Parent can walk upward from any node.
            /// </summary>
            public Node(string text, params Node[] children)
            {
                Text = text;
                foreach (Node child in children)
                {
                    child.ParentNode = this;
                    Children.Add(child);
                }
            }

            public int ChildCount { get { return Children.Count; } }
            public bool HasChildren { get { return Children.Count > 0; } }
            public ITreeTableNode Parent { get { return ParentNode; } }
            public ITreeTableNode GetChild(int nIndex) { return Children[nIndex]; }
            /// <summary>
            /// The argument is cast to Node, so any other ITreeTableNode implementation throws
            /// InvalidCastException.
            /// </summary>
            public int GetIndex(ITreeTableNode node) { return Children.IndexOf((Node)node); }
            public object GetValue(int nColumnIndex) { return Text; }
            public void SetValue(int nColumnIndex, object value) { Text = (string)value; }
            public bool IsEditable(int nColumnIndex) { return true; }
            public void SwapChildren(int nIndex1, int nIndex2) { }
        }

        /// <summary>
        /// Has a single editable "Name" column drawn as a plain string and edited through a text
        /// box. Add and Remove change the underlying model's roots, and the test relies on the view
        /// following those changes.
        /// </summary>
        private class Model : AbstractTreeTableModel
        {
            public Model()
            {
                UnderlyingModel.AddColumn("Name", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            }

            public void Add(Node node) { UnderlyingModel.AddRootNode(node); }
            public void Remove(Node node) { UnderlyingModel.RemoveRootNode(node); }
        }

        [Fact]
        public void ViewShowsExpandsSelectsAndEditsTheModelNodes()
        {
            Node child1 = new Node("a1"), child2 = new Node("a2");
            Node a = new Node("a", child1, child2), b = new Node("b");
            Model model = new Model();
            model.Add(a);
            model.Add(b);
            using (Form form = new Form { ClientSize = new Size(300, 200) })
            {
                TreeTableView view = new TreeTableView { Dock = DockStyle.Fill, Model = model };
                form.Controls.Add(view);
                form.Show();
                int selectionChanges = 0;
                view.SelectionChanged += (s, e) => selectionChanges++;

                // At first only the roots a and b are rows, because a is collapsed.
                Assert.Equal(2, view.Nodes.Count);
                Assert.Equal(2, view.VisibleRowCount);
                Assert.Equal("a", view.Nodes[0].CellValues[0]);
                TreeTableViewNode viewChild = view.GetViewNode(child2);
                Assert.False(viewChild.Visible);

                // Making a2 visible expands a, so the rows become a, a1, a2, b: four rows, with a2
                // at row 2.
                viewChild.EnsureVisible(0);
                Assert.True(view.Nodes[0].Expanded);
                Assert.Equal(4, view.VisibleRowCount);
                Assert.Same(child2, view.GetModelNode(view.GetNodeAtRow(2)));
                view.Refresh();

                // Selecting b replaces a2 in the selection instead of adding to it, and focus
                // stays on a2. Each selection assignment counts once, which gives 2.
                viewChild.Selected = true;
                viewChild.Focus(0);
                view.GetViewNode(b).Selected = true;
                Assert.Equal(new[] { view.GetViewNode(b) }, view.SelectedNodes);
                Assert.Same(viewChild, view.FocusedNode);
                Assert.Equal(2, selectionChanges);

                // Collapsing hides the child; the model event for a new root adds a row.
                viewChild.Selected = true;
                // When a collapses while its child is selected and focused, both the focus and the
                // selection move to a.
                view.Nodes[0].Collapse();
                Assert.Same(view.Nodes[0], view.FocusedNode);
                Assert.True(view.Nodes[0].Selected);
                model.Add(new Node("c"));
                Assert.Equal(3, view.VisibleRowCount);
                // a held the selection, so removing it leaves SelectedNodes empty and drops a's
                // view node.
                model.Remove(a);
                Assert.Equal(0, view.SelectedNodes.Count);
                Assert.Null(view.GetViewNode(a));

                // The text box editor writes the edited text to the model node.
                TreeTableViewNode viewB = view.GetViewNode(b);
                // Editing places exactly one TextBox among the view's controls. Ending the edit
                // with false still writes the typed text into the model node and into the cell
                // value.
                viewB.BeginEdit(0);
                Assert.True(viewB.IsEditing(0));
                view.Controls.OfType<TextBox>().Single().Text = "renamed";
                viewB.EndEdit(0, false);
                Assert.Equal("renamed", b.Text);
                Assert.Equal("renamed", viewB.CellValues[0]);
            }
        }
    }
}
