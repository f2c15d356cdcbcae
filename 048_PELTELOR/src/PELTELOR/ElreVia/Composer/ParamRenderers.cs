/*
 * ParamValueRenderer draws a parameter value as its plain string and shows it in bold when the
 * instance stores its own value. EditorSwitch forwards each editor call to an editor that it gets
 * from the selector for the row's ParamNode, so the editor can differ from row to row.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Composer
{
    class ParamValueRenderer : StringRenderer
    {
        private CompileInfo m_ci;

        public ParamValueRenderer(CompileInfo ci)
        {
            m_ci = ci;
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            // The view node is mapped back to its model node. This only works for ParamNode rows,
            // as in ParamEditor's model.
            ParamNode tvn = (node.View.GetModelNode(node) as ParamNode);
            if (tvn.DiffersFromDefaultValue())
            {
                return FontStyle.Bold;
            }
            else
                return base.GetFontStyle(node, nColumnIndex);
        }

        protected override string ConvertToString2(TreeTableViewNode node, object value)
        {
            // The value is already the string from ParamNode.GetValue, so no conversion is needed.
            return (string)value;
        }
    }

    class EditorSwitch : ITreeTableViewEditor
    {
        private Fun1<ParamNode, ITreeTableViewEditor> m_sel;

        public EditorSwitch (Fun1<ParamNode, ITreeTableViewEditor> selector)
        {
            m_sel = selector;
        }

        /// <summary>
        /// Every node of the view is cast to ParamNode, so only ParamNode rows can use this switch.
        /// </summary>
        private ParamNode PNode(TreeTableViewNode node)
        {
            return (ParamNode) node.View.GetModelNode(node);
        }
        #region ITreeTableViewEditor Members

        /// <summary>
        /// The selector is called again for each of the three calls, so AcceptEdit runs on an
        /// editor from a separate selector call than the one that began the edit, and it works from
        /// the passed control.
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            return m_sel (PNode (node)).AcceptEdit(node, control);
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            return m_sel (PNode (node)).BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return m_sel(PNode(node)).OneClickEdit(node, nColumnIndex);
        }

        #endregion
    }
}
