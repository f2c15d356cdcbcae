/*
 * Paints a box diagram of a POU signature on a double-buffered user control. The name appears as a
 * centred bold title, input and in-out variables are listed on the left with stub lines, outputs
 * on the right, and the POU's rendered image sits in the middle. Initialize only stores the
 * signature, project handle and object GUID. All measuring and drawing happens in OnPaint, which
 * reads the variable lists afresh on each paint and runs again whenever the size changes. Shared
 * StringFormat instances built once in the static constructor fix the text alignment.
 */
namespace EvreZo.Inverter.BrilaVia.Model.DocumentationView
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Drawing.Imaging;
  using System.Windows.Forms;

  using PELTELOR.ElreVia;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.POUImage;

  public class GraphicalView : UserControl
  {
    #region Static Fields
    /// <summary>
    /// Fill colour of the box; its darker shade from ControlPaint.Dark draws both the border and
    /// the fading shadow.
    /// </summary>
    private static readonly Color COOL_COLOR = Color.FromArgb(226, 234, 247);

    /// <summary>
    /// Looked up on the POU object and cast to IPOUImageProperty to fetch the rendered image.
    /// </summary>
    private static readonly Guid GUID_POUIMAGEPROPERTY = new Guid("{BB741845-1EC5-4be9-BB0D-2CF7058AF574}");

    /// <summary>
    /// Single-line formats that differ only in horizontal alignment; NoWrap and NoClip let text run
    /// past its anchor point without being cut.
    /// </summary>
    private static readonly StringFormat SF_LEFT;

    private static readonly StringFormat SF_CENTER;

    private static readonly StringFormat SF_RIGHT;
    #endregion

    #region Private Fields
    private int _nProjectHandle;

    private Guid _objectGuid;

    private ISignature _signature;

    private System.ComponentModel.Container components;
    #endregion

    #region Static Constructor
    static GraphicalView()
    {
      GraphicalView.SF_LEFT = new StringFormat(StringFormat.GenericDefault);
      GraphicalView.SF_LEFT.Alignment = StringAlignment.Near;
      GraphicalView.SF_LEFT.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
      GraphicalView.SF_LEFT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
      GraphicalView.SF_LEFT.LineAlignment = StringAlignment.Near;
      GraphicalView.SF_LEFT.Trimming = StringTrimming.None;
      GraphicalView.SF_CENTER = new StringFormat(StringFormat.GenericDefault);
      GraphicalView.SF_CENTER.Alignment = StringAlignment.Center;
      GraphicalView.SF_CENTER.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
      GraphicalView.SF_CENTER.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
      GraphicalView.SF_CENTER.LineAlignment = StringAlignment.Near;
      GraphicalView.SF_CENTER.Trimming = StringTrimming.None;
      GraphicalView.SF_RIGHT = new StringFormat(StringFormat.GenericDefault);
      GraphicalView.SF_RIGHT.Alignment = StringAlignment.Far;
      GraphicalView.SF_RIGHT.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
      GraphicalView.SF_RIGHT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
      GraphicalView.SF_RIGHT.LineAlignment = StringAlignment.Near;
      GraphicalView.SF_RIGHT.Trimming = StringTrimming.None;
    }
    #endregion

    #region Constructors
    public GraphicalView()
    {
      this.InitializeComponent();
      // Double buffering, combined with all painting in WM_PAINT and user painting, keeps the full
      // white clear in OnPaint from flickering.
      this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      this.SetStyle(ControlStyles.DoubleBuffer, true);
      this.SetStyle(ControlStyles.UserPaint, true);
    }
    #endregion

    #region Public Methods
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null)) {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Treats the colour of the top-left pixel as background and remaps it to fully transparent
    /// while scaling the bitmap into the destination rectangle.
    /// </summary>
    private static void DrawTransparentBitmap(Graphics g, Bitmap bitmap, int nDestX, int nDestY, int nDestWidth, int nDestHeight)
    {
      ColorMap[] colorMaps = new ColorMap[] { new ColorMap() };
      colorMaps[0].OldColor = bitmap.GetPixel(0, 0);
      colorMaps[0].NewColor = Color.FromArgb(0, 0, 0, 0);

      ImageAttributes imageAttributes = new ImageAttributes();
      imageAttributes.SetRemapTable(colorMaps);

      g.DrawImage(bitmap, new Rectangle(nDestX, nDestY, nDestWidth, nDestHeight), 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, imageAttributes);
    }

    /// <summary>
    /// Only stores the values; nothing is drawn until the next paint.
    /// </summary>
    public void Initialize(ISignature signature, int nProjectHandle, Guid objectGuid)
    {
      this._signature = signature;
      this._nProjectHandle = nProjectHandle;
      this._objectGuid = objectGuid;
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphicalView));
      this.SuspendLayout();
      this.BackColor = System.Drawing.Color.White;
      this.Name = "GraphicalView";
      this.ResumeLayout(false);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // Clears the invalidated region first, so the control stays blank when there is no signature
      // or it is hidden.
      e.Graphics.FillRectangle(Brushes.White, e.ClipRectangle);

      if (this._signature == null) {
        return;
      }

      if (VisibilityUtil.IsHiddenSignature(this._signature)) {
        return;
      }

      int nMaxLeftWidth = 0;
      int nMaxRightWidth = 0;
      int nHeaderWidth = 0;
      // nMinTextWidth serves as the minimum body height, and nMinArrowWidth as the gap added
      // between the two columns.
      int nMinTextWidth = 36;
      int nMinArrowWidth = 36;
      int nTextHeight = 0;
      int nPOUWidth = 0;
      int nPOUHeight = 0;
      IList<VariableInfo> inputs, outputs, inOuts, externalVariables;
      Common.GetAllVariables(this._signature, out inputs, out outputs, out inOuts, out externalVariables);
      // Hidden variables are removed from the returned lists in place, so they count in neither
      // sizes nor row counts.
      this.RemoveHiddenVariables(inputs);
      this.RemoveHiddenVariables(outputs);
      this.RemoveHiddenVariables(inOuts);
      this.RemoveHiddenVariables(externalVariables);

      Font fontTitle = new Font(this.Font, FontStyle.Bold);
      Font fontType = new Font(this.Font, FontStyle.Italic);

      foreach (VariableInfo varInfo in inputs) {
        string stText = string.Format("{0}: {1}", varInfo.Variable.OrgName, varInfo.Variable.Type);
        SizeF size = e.Graphics.MeasureString(stText, this.Font);
        // Widths and heights are MeasureString results truncated to int, and nTextHeight ends as
        // the tallest line measured, including the title.
        nMaxLeftWidth = Math.Max(nMaxLeftWidth, (int)size.Width);
        nTextHeight = Math.Max(nTextHeight, (int)size.Height);
      }

      foreach (VariableInfo varInfo in outputs) {
        string stText = string.Format("{0}: {1}", varInfo.Variable.OrgName, varInfo.Variable.Type);
        SizeF size = e.Graphics.MeasureString(stText, this.Font);
        // Output widths also feed nMaxLeftWidth, padded by 16 pixels.
        nMaxLeftWidth = Math.Max(nMaxLeftWidth, (int)size.Width + 16);
        nTextHeight = Math.Max(nTextHeight, (int)size.Height);
      }

      foreach (VariableInfo varInfo in inOuts) {
        string stText = string.Format("{0}: {1}", varInfo.Variable.OrgName, varInfo.Variable.Type);
        SizeF size = e.Graphics.MeasureString(stText, this.Font);
        nMaxRightWidth = Math.Max(nMaxRightWidth, (int)size.Width);
        nTextHeight = Math.Max(nTextHeight, (int)size.Height);
      }

      SizeF sizeHeader = e.Graphics.MeasureString(this._signature.OrgName, fontTitle);
      nHeaderWidth = (int)sizeHeader.Width;
      nTextHeight = Math.Max(nTextHeight, (int)sizeHeader.Height);

      // Width is the larger of the title and twice the wider column plus the gap; for a title of
      // 80 and columns of 60 and 50, that is max(80, 2*60+36) = 156.
      nPOUWidth = Math.Max(nHeaderWidth, 2 * Math.Max(nMaxLeftWidth, nMaxRightWidth) + nMinArrowWidth);
      // Body height is at least 36, or the longer of inputs plus inOuts and outputs times line
      // height, plus one header line. With 3 inputs, 2 inOuts and 14-pixel lines: max(36, 70) +
      // 14 = 84.
      nPOUHeight = Math.Max(nMinTextWidth, Math.Max(inputs.Count + inOuts.Count, outputs.Count) * nTextHeight) + nTextHeight;
      // Centres the box in the control; a box larger than the control gets negative offsets.
      Rectangle rectPOU = new Rectangle((this.Size.Width - nPOUWidth) / 2, (this.Size.Height - nPOUHeight) / 2, nPOUWidth, nPOUHeight);

      Color clrDark = ControlPaint.Dark(GraphicalView.COOL_COLOR);
      // Four one-pixel lines along the bottom and right edges form a shadow whose alpha fades
      // through 255, 192, 128 and 64.
      for (int i = 0; i < 4; i++) {
        using (Pen pen = new Pen(Color.FromArgb(255 - ((255 * i) / 4), clrDark))) {
          e.Graphics.DrawLine(pen, rectPOU.Left + i, rectPOU.Bottom + i, rectPOU.Right + i, rectPOU.Bottom + i);
          e.Graphics.DrawLine(pen, rectPOU.Right + i, rectPOU.Top + i, rectPOU.Right + i, rectPOU.Bottom + i);
        }
      }
      using (Brush brushPOU = new SolidBrush(GraphicalView.COOL_COLOR)) {
        using (Pen penPOU = new Pen(clrDark)) {
          e.Graphics.FillRectangle(brushPOU, rectPOU);
          e.Graphics.DrawRectangle(penPOU, rectPOU);
        }
      }

      e.Graphics.DrawString(this._signature.OrgName, fontTitle, Brushes.Black, rectPOU.X + rectPOU.Width / 2, rectPOU.Y, GraphicalView.SF_CENTER);

      // Rows start one line below the title.
      int nYPos = rectPOU.Y + nTextHeight;

      foreach (VariableInfo varInfo in externalVariables)
      {
          // Inputs and in-outs taken from externalVariables go in the left column, each with its
          // type in grey italics after the name and a stub line nTextHeight pixels long to the
          // left of the box.
          if ((varInfo.Variable.GetFlag(VarFlag.Input) || varInfo.Variable.GetFlag(VarFlag.InOut)))
          {
              // Places the type 4 pixels after the measured name.
              int nTypeOffset = (int)e.Graphics.MeasureString(varInfo.Variable.OrgName, this.Font).Width + 4;
              e.Graphics.DrawString(varInfo.Variable.OrgName, this.Font, Brushes.Black, rectPOU.X, nYPos, GraphicalView.SF_LEFT);
              e.Graphics.DrawString(varInfo.Variable.Type.ToString(), fontType, Brushes.DarkGray, rectPOU.X + nTypeOffset, nYPos, GraphicalView.SF_LEFT);
              e.Graphics.DrawLine(Pens.Black, rectPOU.X - nTextHeight, nYPos + (nTextHeight / 2), rectPOU.X, nYPos + (nTextHeight / 2));

              nYPos += nTextHeight;
          }
      }
      // The output column restarts at the first row, so left and right entries share rows.
      nYPos = rectPOU.Y + nTextHeight;
      foreach (VariableInfo varInfo in externalVariables)
      {
          if (varInfo.Variable.GetFlag(VarFlag.Output))
          {
              int nTypeOffset = (int)e.Graphics.MeasureString(varInfo.Variable.OrgName, this.Font).Width + 4;
              // Right-aligned at the box edge, so the name ends on the border and the type ends
              // nTypeOffset pixels further left.
              e.Graphics.DrawString(varInfo.Variable.OrgName, this.Font, Brushes.Black, rectPOU.Right, nYPos, GraphicalView.SF_RIGHT);
              e.Graphics.DrawString(varInfo.Variable.Type.ToString(), fontType, Brushes.DarkGray, rectPOU.Right - nTypeOffset, nYPos, GraphicalView.SF_RIGHT);
              e.Graphics.DrawLine(Pens.Black, rectPOU.Right, nYPos + (nTextHeight / 2), rectPOU.Right + nTextHeight, nYPos + (nTextHeight / 2));

              nYPos += nTextHeight;
          }
      }

      try
      {
        // Any exception while fetching or drawing the image is swallowed, leaving the diagram
        // without it.
        IMetaObject pou = SystemInstances.ObjectMgr.GetObjectToRead(this._nProjectHandle, this._objectGuid);
        IPOUImageProperty imgProp = pou.GetProperty(GraphicalView.GUID_POUIMAGEPROPERTY) as IPOUImageProperty;
        if (imgProp != null && imgProp.RenderedImage != null)
        {
            // The 32x32 image is centred in the body below the title, with 16 being half its size.
            e.Graphics.DrawImage(
                imgProp.RenderedImage,
                rectPOU.X + (rectPOU.Width / 2) - 16,
                rectPOU.Y + nTextHeight + (rectPOU.Height - nTextHeight) / 2 - 16,
                32,
                32);
        }
      }
      catch
      {
      }

      fontTitle.Dispose();
      fontType.Dispose();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      // Layout depends on the control size, so every resize forces a full repaint.
      this.Invalidate();
    }

    private void RemoveHiddenVariables(IList<VariableInfo> list)
    {
      // Walking backwards keeps RemoveAt from shifting entries that have not been visited yet.
      for (int i = list.Count - 1; i >= 0; i--) {
        if (VisibilityUtil.IsHiddenVariable(list[i].Variable)) {
          list.RemoveAt(i);
        }
      }
    }
    #endregion
  }
}
