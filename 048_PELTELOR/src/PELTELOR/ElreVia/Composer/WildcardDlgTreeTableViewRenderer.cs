/*
 * Paints the wildcard dialog's tree table: background colour by assignment state, font style by
 * wildtype, and in column 2 arrows from device rows to their parent-device rows. The arrows come
 * from the DeviceParentNode and PossibleDeviceParentNode maps that the type nodes fill. One shared
 * instance is exposed through WildcardDlg.
 */
namespace PELTELOR.ElreVia.Composer
{
  using System.Collections.Generic;
  using System.Drawing;

  using PELTELOR.ElreVia.Utilities;
  using PELTELOR.ElreVia.Controls.Controls;

  public class WildcardDlgTreeTableViewRenderer : LabelTreeTableViewRenderer
  {
    public WildcardDlgTreeTableViewRenderer() : base(false)
    {
    }

    public static WildcardDlgTreeTableViewRenderer WildcardDlg
    {
      get
      {
        return(WildcardDlgTreeTableViewRenderer.s_WildcardRenderer);
      }
    }

    /// <summary>
    /// A type row draws one arrow per child and a device row draws one. A resolved parent gets a
    /// solid 3-point line and a possible parent a dotted 2-point line. If the target's type row is
    /// collapsed, the arrow points at that type row instead of the device row.
    /// </summary>
    public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      if (nColumnIndex != 2)
      {
        base.DrawCell(node, nColumnIndex, g);
        return;
      }
      ITreeTableNode ttn = node.View.GetModelNode(node);
      IList<WildcardDeviceNode> wdnl = new List<WildcardDeviceNode>();
      if (ttn is WildcardDeviceTypeNode)
      {
        foreach(WildcardDeviceNode wdn in (ttn as WildcardDeviceTypeNode).Children)
        {
          wdnl.Add(wdn);
        }
      }
      else
      {
        wdnl.Add(ttn as WildcardDeviceNode);
      }
      foreach(WildcardDeviceNode wdn in wdnl)
      {
        bool b_possible = false;
        TreeTableViewNode parent_node = null;
        if (wdn.DeviceParentNode != null)
        {
          parent_node = node.View.GetViewNode(wdn.DeviceParentNode.Parent);
          if (parent_node.Expanded)
            parent_node = node.View.GetViewNode(wdn.DeviceParentNode);
        }
        else
        {
          if (wdn.PossibleDeviceParentNode != null)
          {
            b_possible = true;
            parent_node = node.View.GetViewNode(wdn.PossibleDeviceParentNode.Parent);
            if (parent_node.Expanded)
              parent_node = node.View.GetViewNode(wdn.PossibleDeviceParentNode);
          }
        }
        if (parent_node == null)
          continue;
        // An expanded source row draws nothing, because its child rows draw their own arrows.
        if (node.Expanded)
          return;
        Rectangle rect0 = node.GetBounds(2, CellBoundsPortion.Name);
        Rectangle rect1 = parent_node.GetBounds(2, CellBoundsPortion.Name);
        int r0_y = node.View.GetRowOfNode(parent_node);
        // Leaves 20 pixels of margin. A width of zero or less returns early, which also keeps the
        // modulo below from dividing by zero.
        int i_width = (node.View.Columns[nColumnIndex].Width - 20);
        if (i_width <= 0)
          return;
        // The offset and colour depend on the target's row number, so arrows to the same target
        // share both. With row 3 and a column width of 120, i_width is 100 and the offset is 7 +
        // 21 % 100 = 28. The colour is (50+123, 50+51, 50+111) = (173,101,161).
        int[] i_xpos = new int[] { 7 - 0 + ((r0_y * 7) % i_width) };

        int i_y = 7;

        using (SolidBrush sb_color = new SolidBrush(Color.FromArgb(50 + ((r0_y * 41) % 200), 50 + ((r0_y * 17) % 200), 50 + ((r0_y * 37) % 200))))
        using (Pen p_pen = new Pen(sb_color, 3F))
        {
          p_pen.StartCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
          p_pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
          if (b_possible)
          {
            p_pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            p_pen.Width = 2.0F;
          }
          // The line leaves the source cell's left edge 7 pixels below its top, runs out to the
          // offset, runs vertically to 7 pixels above the target's bottom, and ends with an
          // arrowhead at the target's left edge.
          g.DrawLines(p_pen, new Point[]{
                new Point(rect0.Left,rect0.Top + i_y),
                new Point(rect0.Left + i_xpos[0],rect0.Top + i_y),
                new Point(rect1.Left + i_xpos[0],rect1.Bottom - i_y),
                new Point(rect1.Left,rect1.Bottom - i_y),});
        }
      }
    }

    /// <summary>
    /// A wildtype device row is red when it has no realized device and is not marked empty. A type
    /// row is red when any child wildcard object is in that state. Every other type or device row
    /// is green. Selected rows use the darker shade.
    /// </summary>
    protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
    {
      ITreeTableNode ttn = node.View.GetModelNode(node);
      if (ttn is WildcardDeviceTypeNode)
      {
        WildcardDeviceTypeNode wdtyn = ttn as WildcardDeviceTypeNode;
        if (wdtyn.IsWildtype)
        {
          if (Fun.Exists<WildcardDeviceNode>(wdtyn.Children, (Fun1<WildcardDeviceNode, bool>) delegate(WildcardDeviceNode wdn) { return (wdn.DeviceObj as IGenDevWildcardObj) != null && (wdn.DeviceObj as IGenDevWildcardObj).GetDevice(true) == null && !wdn.IsEmpty; }))
          {
            if (node.Selected)
              return new SolidBrush(Color.Red);
            else
              return new SolidBrush(Color.IndianRed);
          }
        }
        if (node.Selected)
          return new SolidBrush(Color.Green);
        else
          return new SolidBrush(Color.LightGreen);
      }
      if (ttn is WildcardDeviceNode)
      {
        WildcardDeviceNode wdn = ttn as WildcardDeviceNode;
        if (wdn.IsWildtype && wdn.DeviceObj.GetDevice(true) == null && !wdn.IsEmpty)
        {
          if (node.Selected)
            return new SolidBrush(Color.Red);
          else
            return new SolidBrush(Color.IndianRed);
        }
        else
        {
          if (node.Selected)
            return new SolidBrush(Color.Green);
          else
            return new SolidBrush(Color.LightGreen);
        }
      }
      return base.GetBackColorBrush(node, nColumnIndex);
    }

    /// <summary>
    /// Type rows are bold, and also italic when not wildtype. Device rows are italic only when not
    /// wildtype.
    /// </summary>
    protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
    {
      ITreeTableNode ttn = node.View.GetModelNode(node);
      if (ttn is WildcardDeviceTypeNode)
      {
        if(!(ttn as WildcardDeviceTypeNode).IsWildtype)
          return FontStyle.Bold|FontStyle.Italic;
        return(FontStyle.Bold);
      }
      if (ttn is WildcardDeviceNode)
      {
        if (!(ttn as WildcardDeviceNode).IsWildtype)
          return FontStyle.Italic;
        else
          return base.GetFontStyle(node, nColumnIndex);
      }
      return(base.GetFontStyle(node, nColumnIndex));
    }

    private static WildcardDlgTreeTableViewRenderer s_WildcardRenderer = new WildcardDlgTreeTableViewRenderer();
  }
}
