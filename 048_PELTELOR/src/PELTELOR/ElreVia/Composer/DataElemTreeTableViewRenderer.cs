/*
 * Supplies cell colors and font styles for a tree table of diff nodes. Each override looks up the
 * model node behind the view node. When that node is an IDataElemNode, the style is picked from
 * its AcceptChange flag and DiffToCounter value. Any other node gets the label renderer's default
 * styling.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Renderer-Class
    /// </summary>
    public class DataElemTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public DataElemTreeTableViewRenderer()
            : base(false) // not underline
        {
        }

        /// <summary>
        /// colorizes back color (flush-rendering)
        /// </summary>
        /// <param name="node">TreeTableViewNode to be rendered</param>
        /// <param name="nColumnIndex">column index</param>
        /// <returns>background color brush</returns>
        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
			// The view node is mapped back to its model node; nodes of any other type fall through
			// to the base styling.
			IDataElemNode tableNode = node.View.GetModelNode(node) as IDataElemNode;
			if (tableNode != null)
			{
                // An accepted change wins over the diff kind, so an accepted node is gold even
                // when it also has a diff.
                if (tableNode.AcceptChange)
                {
                    if (node.Selected)
                        return new SolidBrush(Color.Goldenrod);
                    else
                        return new SolidBrush(Color.Gold);
                }
                else  if(tableNode.DiffToCounter != DiffType.None)
                {
                    // Any DiffToCounter other than None that is not yet accepted gets a grey
                    // background, darker when selected.
                    if (node.Selected)
                        return new SolidBrush(Color.DarkGray);
                    else
                        return new SolidBrush(Color.LightGray);
                }
			}
            return base.GetBackColorBrush(node, nColumnIndex);
        }

        /// <summary>
        /// changes the font style
        /// </summary>
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
			IDataElemNode tableNode = node.View.GetModelNode(node) as IDataElemNode;
			if (tableNode != null)
			{
				// An accepted addition is struck out to show it will be taken away; every other
				// diffed node is only bold.
				if (tableNode.DiffToCounter == DiffType.Addition && tableNode.AcceptChange)
					return FontStyle.Bold | FontStyle.Strikeout;
				else if (tableNode.DiffToCounter != DiffType.None)
					return FontStyle.Bold;
			}
            return base.GetFontStyle(node, nColumnIndex);
        }

        /// <summary>
        /// the color of the text only
        /// </summary>
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
			IDataElemNode tableNode = node.View.GetModelNode(node) as IDataElemNode;
			if (tableNode != null)
			{
				// Text color shows the diff kind alone and ignores AcceptChange: green for
				// Addition, blue for Deletion, red for Change.
				if (tableNode.DiffToCounter == DiffType.Addition)
					return new SolidBrush(Color.Green);
				else if (tableNode.DiffToCounter == DiffType.Deletion)
					return new SolidBrush(Color.Blue);
				else if (tableNode.DiffToCounter == DiffType.Change)
					return new SolidBrush(Color.Red);
			}
            return base.GetForeColorBrush(node, nColumnIndex);
        }

    }
}
