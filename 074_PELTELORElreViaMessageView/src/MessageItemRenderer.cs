/*
 * Supplies three cell renderers for the message tree table, each shared through a static Singleton
 * instance. The description renderer (with icon) and the plain label renderer take their text
 * colour from the message when it implements IMessage2 with a non-empty FontColor. Otherwise they
 * fall back to the base renderer's brush. The details renderer draws a small flat button labelled
 * "..." only for messages that implement IMessage3 with a DetailsHandler, and leaves every other
 * cell blank.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.MessageView
{
    internal class MessageItemRendererWithIcon : IconLabelTreeTableViewRenderer
    {
        internal static readonly MessageItemRendererWithIcon Singleton = new MessageItemRendererWithIcon();

        internal MessageItemRendererWithIcon() : base(false) { }

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // The null-conditional chain yields null for a missing node, a missing view or a model
            // node that is not a MessageItem, and all of these fall through to the base colour.
            var messageItem = node?.View?.GetModelNode(node) as MessageItem;
            if (messageItem?.Message is Core.Messages.IMessage2 message && message.FontColor != Color.Empty)
            {
                return new SolidBrush(message.FontColor);
            }
            return base.GetForeColorBrush(node, nColumnIndex);
        }
    }

    internal class MessageItemDetailsRenderer : LabelTreeTableViewRenderer
    {
        internal static readonly MessageItemDetailsRenderer Singleton = new MessageItemDetailsRenderer();

        internal MessageItemDetailsRenderer() : base(false) { }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // Any exception while drawing is swallowed, so a failing message leaves its cell empty
            // instead of ending the paint.
            try
            {
                var messageItem = node.View.GetModelNode(node) as MessageItem;
                if (messageItem == null)
                    return;

                // No button is drawn unless the message offers a details handler; the cell stays
                // blank.
                if (!(messageItem.Message is Core.Messages.IMessage3 message3) || message3.DetailsHandler == null)
                    return;

                // The value area is shrunk by one pixel on each side, so the button border stays
                // inside the cell: a 100x20 cell at (0,0) becomes 98x18 at (1,1).
                Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);
                rect.X++;
                rect.Y++;
                rect.Width -= 2;
                rect.Height -= 2;
                ControlPaint.DrawButton(g, rect, ButtonState.Flat);

                g.DrawString("...", node.View.Font, Brushes.Black, rect, _centerFormat);
            }
            catch
            {
            }
        }
    }

    internal class MessageItemRenderer : LabelTreeTableViewRenderer
    {
        internal static readonly MessageItemRenderer Singleton = new MessageItemRenderer();

        internal MessageItemRenderer() : base(false) { }

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // Same colour rule as the icon renderer: a missing node, view or MessageItem, or an
            // empty FontColor, falls back to the base brush.
            var messageItem = node?.View?.GetModelNode(node) as MessageItem;
            if (messageItem?.Message is Core.Messages.IMessage2 message && message.FontColor != Color.Empty)
            {
                return new SolidBrush(message.FontColor);
            }
            return base.GetForeColorBrush(node, nColumnIndex);
        }
    }

}
