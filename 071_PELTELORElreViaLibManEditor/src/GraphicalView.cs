/*
 * Draws a block-diagram preview of a signature: a filled box titled with the signature name, input
 * and in-out names on the left, outputs on the right, and short pin lines outside the box.
 * Initialize stores the signature, project handle and object id, and reads the object to see
 * whether it supplies its own preview. If it does, the inner panel follows the control's size and
 * all painting is handed to that provider. Otherwise OnHandleCreated measures the variable texts
 * to size the panel once, and OnPanelPaint measures again to lay out and draw the box, a fading
 * shadow, the pins and an optional 32x32 image. Initialize must run before the handle is created,
 * because the sizing there reads the stored signature and provider.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.POUImage;

namespace PELTELOR.ElreVia.LibManEditor
{
	public class GraphicalView : UserControl
	{
		/// <summary>
		/// Set by Initialize; the signature whose variables are measured and drawn when no provider
		/// was found.
		/// </summary>
		private ISignature _signature;
		private int _nProjectHandle;
		private Guid _objectGuid;
		/// <summary>
		/// Non-null only when the object read in Initialize implements IGraphicalPreviewProvider;
		/// it then owns all painting, and the panel tracks the control's size.
		/// </summary>
		private IGraphicalPreviewProvider _provider;

		/// <summary>
		/// Text layouts with no wrap, no clip, no hotkey underline and top alignment, differing
		/// only in horizontal anchor, so a DrawString x is the left edge, centre or right edge of
		/// the text.
		/// </summary>
		static readonly StringFormat SF_LEFT;
		static readonly StringFormat SF_CENTER;
		static readonly StringFormat SF_RIGHT;
		/// <summary>
		/// The box uses the safety fill when any input, in-out or output variable has a safety
		/// type, and the standard fill otherwise; COLOR_SAFETYLINE is the centre line of safety
		/// pins.
		/// </summary>
		static readonly Color COLOR_STANDARDFILL;
		static readonly Color COLOR_SAFETYFILL;
		static readonly Color COLOR_SAFETYLINE;
		/// <summary>
		/// Property id looked up on the project object to find a rendered image for the centre of
		/// the box.
		/// </summary>
		static readonly Guid GUID_POUIMAGEPROPERTY;

		private System.Windows.Forms.Panel _panel;
		private System.ComponentModel.Container components = null;

		public GraphicalView()
		{
			InitializeComponent();
		}

		static GraphicalView()
		{
			COLOR_STANDARDFILL = Color.FromArgb(226, 234, 247);
			COLOR_SAFETYFILL = Color.FromArgb(255, 255, 185);
			COLOR_SAFETYLINE = Color.FromArgb(250, 250, 5);
			GUID_POUIMAGEPROPERTY = new Guid("{BB741845-1EC5-4be9-BB0D-2CF7058AF574}");

			SF_LEFT = new StringFormat(StringFormat.GenericDefault);
			SF_LEFT.Alignment = System.Drawing.StringAlignment.Near;
			SF_LEFT.FormatFlags =
			  System.Drawing.StringFormatFlags.NoWrap | System.Drawing.StringFormatFlags.NoClip;
			SF_LEFT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			SF_LEFT.LineAlignment = System.Drawing.StringAlignment.Near;
			SF_LEFT.Trimming = System.Drawing.StringTrimming.None;

			SF_CENTER = new StringFormat(StringFormat.GenericDefault);
			SF_CENTER.Alignment = System.Drawing.StringAlignment.Center;
			SF_CENTER.FormatFlags =
			  System.Drawing.StringFormatFlags.NoWrap | System.Drawing.StringFormatFlags.NoClip;
			SF_CENTER.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			SF_CENTER.LineAlignment = System.Drawing.StringAlignment.Near;
			SF_CENTER.Trimming = System.Drawing.StringTrimming.None;

			SF_RIGHT = new StringFormat(StringFormat.GenericDefault);
			SF_RIGHT.Alignment = System.Drawing.StringAlignment.Far;
			SF_RIGHT.FormatFlags =
			  System.Drawing.StringFormatFlags.NoWrap | System.Drawing.StringFormatFlags.NoClip;
			SF_RIGHT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			SF_RIGHT.LineAlignment = System.Drawing.StringAlignment.Near;
			SF_RIGHT.Trimming = System.Drawing.StringTrimming.None;
		}

		/// <summary>
		/// Reads the object from the project; if it is not found, _provider keeps its current value
		/// (null on a new control) and the built-in drawing is used.
		/// </summary>
		public void Initialize(ISignature signature, int nProjectHandle, Guid objectGuid)
		{
			_signature = signature;
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;

			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
			if (metaObject != null)
				_provider = metaObject.Object as IGraphicalPreviewProvider;
		}

		/// <summary>
		/// Sizes the inner panel once when the handle appears: to the control's size when a
		/// provider draws, else to the measured box plus a 16-pixel margin on each side.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			if (_provider != null)
			{
				_panel.Size = this.Size;
				return;
			}

			// A Graphics from CreateGraphics is needed because measuring happens here, outside any
			// paint event.
			using (Graphics g = this.CreateGraphics())
			using (Font boldFont = new Font(this.Font, FontStyle.Bold))
			{
				int nMaxInputsOutputsWidth = 0;
				int nMaxReturnsWidth = 0;
				int nMaxLineHeight = 0;

				IList<VariableInfo> ioVariables;
				IList<VariableInfo> outputVariables;
				IList<VariableInfo> returnVariables;
				IList<VariableInfo> otherVariables;

				Common.GetAllVariables(_signature,
									   out ioVariables,
									   out outputVariables,
									   out returnVariables,
									   out otherVariables);

				// Hidden variables are dropped before measuring so they add neither width nor
				// rows.
				RemoveHiddenVariables(ioVariables);
				RemoveHiddenVariables(outputVariables);
				RemoveHiddenVariables(returnVariables);
				RemoveHiddenVariables(otherVariables);

				foreach (VariableInfo variableInfo in ioVariables)
				{
					string variableDeclaration = string.Format("{0}: {1}", variableInfo.Variable.OrgName, variableInfo.Variable.Type);

					SizeF size = g.MeasureString(variableDeclaration, this.Font);
					nMaxInputsOutputsWidth = Math.Max(nMaxInputsOutputsWidth, (int)size.Width);
					nMaxLineHeight = Math.Max(nMaxLineHeight, (int)size.Height);
				}

				foreach (VariableInfo variableInfo in outputVariables)
				{
					string variableDeclaration = string.Format("{0}: {1}", variableInfo.Variable.OrgName, variableInfo.Variable.Type);

					SizeF size = g.MeasureString(variableDeclaration, this.Font);
					// Output texts are measured 16 pixels wider but share one maximum with the
					// inputs, so both columns get the same width.
					nMaxInputsOutputsWidth = Math.Max(nMaxInputsOutputsWidth, (int)size.Width + 16);
					nMaxLineHeight = Math.Max(nMaxLineHeight, (int)size.Height);
				}

				foreach (VariableInfo variableInfo in returnVariables)
				{
					string variableDeclaration = string.Format("{0}: {1}", variableInfo.Variable.OrgName, variableInfo.Variable.Type);

					SizeF size = g.MeasureString(variableDeclaration, this.Font);
					nMaxReturnsWidth = Math.Max(nMaxReturnsWidth, (int)size.Width);
					nMaxLineHeight = Math.Max(nMaxLineHeight, (int)size.Height);
				}

				// Measured in bold because the title is drawn in bold.
				int nSignatureNameWidth = (int)g.MeasureString(_signature.OrgName, boldFont).Width;

				int nMinColumnsToLine = 36;
				int nMinRowsToLine = 36;

				// Twice the widest column text plus a 36-pixel gap, or the title width if that is
				// larger; e.g. widest input 80, widest output 70 (+16 = 86), widest return 50
				// gives 2*86+36 = 208.
				int nFinalWidth = Math.Max(nSignatureNameWidth, 2 * Math.Max(nMaxInputsOutputsWidth, nMaxReturnsWidth) + nMinColumnsToLine);
				// Rows are inputs plus outputs, or returns if more, at least 36 pixels in all,
				// plus one row for the title; e.g. 3 inputs, 2 outputs, 1 return, line height 13:
				// max(36, 5*13) + 13 = 78.
				int nFinalHeight = Math.Max(nMinRowsToLine, Math.Max(ioVariables.Count + outputVariables.Count, returnVariables.Count) * nMaxLineHeight) + nMaxLineHeight;

				// The 2*16 margins match the box drawn at (16, 16) in OnPanelPaint.
				_panel.Size = new Size(nFinalWidth + 2 * 16, nFinalHeight + 2 * 16);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Scans the type's text and, when the scanner reports a positive distance for an
		/// identifier token, checks whether it maps to one of the SAFE operators; any other type,
		/// or text not matching an identifier, counts as standard.
		/// </summary>
		static bool IsSafetyVariable(VariableInfo variableInfo)
		{
			string typeString = variableInfo.Variable.Type.ToString();
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(typeString, false, false, false, false);
			IToken token;
			int distance = scanner.Match(TokenType.Identifier, false, out token);
			if (distance > 0)
			{
				Operator symbol = scanner.GetOperator(token);
				switch (symbol)
				{
				case Operator.SAFEBOOL:
				case Operator.SAFEBYTE:
				case Operator.SAFEWORD:
				case Operator.SAFEDWORD:
				case Operator.SAFELWORD:
				case Operator.SAFESINT:
				case Operator.SAFEINT:
				case Operator.SAFEDINT:
				case Operator.SAFELINT:
				case Operator.SAFEUSINT:
				case Operator.SAFEUINT:
				case Operator.SAFEUDINT:
				case Operator.SAFEULINT:
				case Operator.SAFETIME:
					return true;
				default:
					return false;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the safety fill as soon as one input, in-out or output variable has a safety
		/// type; other variables are ignored, and an empty list gives the standard fill.
		/// </summary>
		static Color GetFillColor(IEnumerable<VariableInfo> variableInfos)
		{
			foreach (VariableInfo variableInfo in variableInfos)
			{
				if (variableInfo.Variable.GetFlag(VarFlag.Input) || variableInfo.Variable.GetFlag(VarFlag.InOut) || variableInfo.Variable.GetFlag(VarFlag.Output))
				{
					// is safety
					if (IsSafetyVariable(variableInfo))
						return COLOR_SAFETYFILL;
				}
			}

			// is standard
			return COLOR_STANDARDFILL;
		}

		/// <summary>
		/// Safety pins are three pixels thick, a light yellow centre line between gold lines one
		/// pixel above and below; other pins are one black line from x1 to x2 at y.
		/// </summary>
		static void DrawPin(Graphics g, int x1, int x2, int y, VariableInfo variableInfo)
		{
			if (IsSafetyVariable(variableInfo))
			{
				using (Pen p = new Pen(COLOR_SAFETYLINE))
					g.DrawLine(p, x1, y, x2, y);
				g.DrawLine(Pens.Gold, x1, y - 1, x2, y - 1);
				g.DrawLine(Pens.Gold, x1, y + 1, x2, y + 1);
			}
			else
				g.DrawLine(Pens.Black, x1, y, x2, y);
		}

		static Color GetPinColor(VariableInfo variableInfo)
		{
			return Color.Empty;
		}

		/// <summary>
		/// Walks backwards so RemoveAt does not shift indexes still to be visited; the caller's
		/// list is changed in place.
		/// </summary>
		void RemoveHiddenVariables(IList<VariableInfo> list)
		{
			for (int i = list.Count - 1; i >= 0; --i)
			{
				if (VisibilityUtil.IsHiddenVariable(_signature, list[i].Variable, GUIHidingFlags.HiddenFlags))
					list.RemoveAt(i);
			}
		}

		/// <summary>
		/// Only with a provider does the panel follow the control; Invalidate makes the provider
		/// redraw at the new size, while without one the panel keeps the size from OnHandleCreated.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			if (_provider != null)
			{
				_panel.Size = this.Size;
				_panel.Invalidate();
			}
		}

		private static void DrawTransparentBitmap(Graphics g, Bitmap bitmap, int nDestX, int nDestY, int nDestWidth, int nDestHeight)
		{
			Debug.Assert(g != null);
			Debug.Assert(bitmap != null);

			System.Drawing.Imaging.ColorMap[] colorMap = new System.Drawing.Imaging.ColorMap[1];
			colorMap[0] = new System.Drawing.Imaging.ColorMap();
			colorMap[0].OldColor = bitmap.GetPixel(0, 0);
			colorMap[0].NewColor = Color.FromArgb(0, 0, 0, 0);

			// use the predefined ColorMap array to create an ImageAttributes object 
			System.Drawing.Imaging.ImageAttributes attr = new System.Drawing.Imaging.ImageAttributes();
			attr.SetRemapTable(colorMap);

			g.DrawImage(bitmap, new Rectangle(nDestX, nDestY, nDestWidth, nDestHeight), 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, attr);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphicalView));
			this._panel = new System.Windows.Forms.Panel();
			this.SuspendLayout();

			resources.ApplyResources(this._panel, "_panel");
			this._panel.Name = "_panel";
			this._panel.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPanelPaint);

            resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this._panel);
			this.Name = "GraphicalView";
			this.ResumeLayout(false);
		}
		#endregion

		private void OnPanelPaint(object sender, PaintEventArgs e)
		{
			// Clears the clip area to white first, so both the provider and the built-in drawing
			// start from a blank background.
			e.Graphics.FillRectangle(Brushes.White, e.ClipRectangle);

			if (_provider != null)
			{
				_provider.Paint(e.Graphics, e.ClipRectangle);
				return;
			}

			// Nothing beyond the white background is drawn without a signature or for a hidden
			// one.
			if (_signature == null)
				return;

			if (VisibilityUtil.IsHiddenSignature(_signature, GUIHidingFlags.HiddenFlags))
				return;

			// Layout is measured again on e.Graphics with the formulas of OnHandleCreated, except
			// that the bold title's height also counts toward the row height here.
			int nMaxInputsOutputsWidth = 0;
			int nMaxReturnsWidth = 0;
			int nMinColumnsToLine = 36;
			int nMinRowsToLine = 36;
			int nMaxLineHeight = 0;
			int nFinalWidth = 0;
			int nFinalHeight = 0;

			IList<VariableInfo> inputVariables;
			IList<VariableInfo> outputVariables;
			IList<VariableInfo> returnVariables;
			IList<VariableInfo> otherVariables;

			Common.GetAllVariables(_signature, out inputVariables, out outputVariables, out returnVariables, out otherVariables);

			RemoveHiddenVariables(inputVariables);
			RemoveHiddenVariables(outputVariables);
			RemoveHiddenVariables(returnVariables);
			RemoveHiddenVariables(otherVariables);

			SizeF textSize;

			using (Font boldFont = new Font(this.Font, FontStyle.Bold))
			using (Font italicFont = new Font(this.Font, FontStyle.Italic))
			{
				foreach (VariableInfo variableInfo in inputVariables)
				{
					string variableDeclaration = string.Format("{0}: {1}", variableInfo.Variable.OrgName, variableInfo.Variable.Type);

					textSize = e.Graphics.MeasureString(variableDeclaration, this.Font);
					nMaxInputsOutputsWidth = Math.Max(nMaxInputsOutputsWidth, (int)textSize.Width);
					nMaxLineHeight = Math.Max(nMaxLineHeight, (int)textSize.Height);
				}

				foreach (VariableInfo variableInfo in outputVariables)
				{
					string variableDeclaration = string.Format("{0}: {1}", variableInfo.Variable.OrgName, variableInfo.Variable.Type);

					textSize = e.Graphics.MeasureString(variableDeclaration, this.Font);
					nMaxInputsOutputsWidth = Math.Max(nMaxInputsOutputsWidth, (int)textSize.Width + 16);
					nMaxLineHeight = Math.Max(nMaxLineHeight, (int)textSize.Height);
				}

				foreach (VariableInfo variableInfo in returnVariables)
				{
					string variableDeclaration = string.Format("{0}: {1}", variableInfo.Variable.OrgName, variableInfo.Variable.Type);

					textSize = e.Graphics.MeasureString(variableDeclaration, this.Font);
					nMaxReturnsWidth = Math.Max(nMaxReturnsWidth, (int)textSize.Width);
					nMaxLineHeight = Math.Max(nMaxLineHeight, (int)textSize.Height);
				}

				textSize = e.Graphics.MeasureString(_signature.OrgName, boldFont);
				int nSignatureNameWidth = (int)textSize.Width;
				nMaxLineHeight = Math.Max(nMaxLineHeight, (int)textSize.Height);

				nFinalWidth = Math.Max(nSignatureNameWidth, 2 * Math.Max(nMaxInputsOutputsWidth, nMaxReturnsWidth) + nMinColumnsToLine);
				nFinalHeight = Math.Max(nMinRowsToLine, Math.Max(inputVariables.Count + outputVariables.Count, returnVariables.Count) * nMaxLineHeight) + nMaxLineHeight;

				// The box sits at (16, 16), leaving the margin that OnHandleCreated added to the
				// panel size.
				Rectangle rect = new Rectangle(16, 16, nFinalWidth, nFinalHeight);

				Color fillColor = GetFillColor(otherVariables);

				// A darker shade of the fill serves as border colour and shadow colour.
				Color shadowColor = ControlPaint.Dark(fillColor);

				// Four lines along the bottom and right edges, each one pixel further out, with
				// alpha 255, 192, 128, 64 (255 - 255*i/4 in integer math) for a fading drop
				// shadow.
				for (int i = 0; i < 4; ++i)
				{
					using (Pen pen = new Pen(Color.FromArgb(255 - 255 * i / 4, shadowColor)))
					{
						e.Graphics.DrawLine(pen, rect.Left + i, rect.Bottom + i, rect.Right + i, rect.Bottom + i);
						e.Graphics.DrawLine(pen, rect.Right + i, rect.Top + i, rect.Right + i, rect.Bottom + i);
					}
				}

				// Filled after the shadow so the box covers the shadow's inner edge, with the
				// border drawn on top.
				using (Brush brush = new SolidBrush(fillColor))
				using (Pen pen = new Pen(shadowColor))
				{
					e.Graphics.FillRectangle(brush, rect);
					e.Graphics.DrawRectangle(pen, rect);
				}

				e.Graphics.DrawString(_signature.OrgName, boldFont, Brushes.Black, rect.X + rect.Width / 2, rect.Y, SF_CENTER);

				// Rows start one line height below the top, under the title.
				int yPos = rect.Y + nMaxLineHeight;

				// Inputs and in-outs on the left: name, then the type in dark grey italics offset
				// by the name width plus 4, and a pin nMaxLineHeight long ending one pixel before
				// the box edge at the row's vertical middle.
				foreach (VariableInfo variableInfo in otherVariables)
				{
					if (variableInfo.Variable.GetFlag(VarFlag.Input) || variableInfo.Variable.GetFlag(VarFlag.InOut))
					{
						int nNameWidth = (int)e.Graphics.MeasureString(variableInfo.Variable.OrgName, this.Font).Width + 4;
						e.Graphics.DrawString(variableInfo.Variable.OrgName, this.Font, Brushes.Black, rect.X, yPos, SF_LEFT);
						e.Graphics.DrawString(variableInfo.Variable.Type.ToString(), italicFont, Brushes.DarkGray, rect.X + nNameWidth, yPos, SF_LEFT);
						DrawPin(e.Graphics, rect.X - nMaxLineHeight, rect.X - 1, yPos + nMaxLineHeight / 2, variableInfo);
						yPos += nMaxLineHeight;
					}
				}

				// Reset so the output column starts on the same first row as the inputs.
				yPos = rect.Y + nMaxLineHeight;

				foreach (VariableInfo variableInfo in otherVariables)
				{
					if (variableInfo.Variable.GetFlag(VarFlag.Output))
					{
						// Outputs mirror the left side: the name ends at the right edge and the
						// type ends nNameWidth to its left, with the pin starting one pixel
						// outside the box.
						int nNameWidth = (int)e.Graphics.MeasureString(variableInfo.Variable.OrgName, this.Font).Width + 4;
						e.Graphics.DrawString(variableInfo.Variable.OrgName, this.Font, Brushes.Black, rect.Right, yPos, SF_RIGHT);
						e.Graphics.DrawString(variableInfo.Variable.Type.ToString(), italicFont, Brushes.DarkGray, rect.Right - nNameWidth, yPos, SF_RIGHT);
						DrawPin(e.Graphics, rect.Right + 1, rect.Right + nMaxLineHeight, yPos + nMaxLineHeight / 2, variableInfo);
						yPos += nMaxLineHeight;
					}
				}

				// When the object has a rendered image it is drawn 32x32, centred horizontally and
				// within the area below the title row; e.g. Y 16, line height 13, height 78 gives
				// y = 16+13+32-16 = 45. Any exception here leaves the box without the image.
				try
				{
					IMetaObject objectProject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
					Debug.Assert(objectProject != null);

					IPOUImageProperty pouImageProperty = objectProject.GetProperty(GUID_POUIMAGEPROPERTY) as IPOUImageProperty;
					if (pouImageProperty != null && pouImageProperty.RenderedImage != null)
						e.Graphics.DrawImage(pouImageProperty.RenderedImage, rect.X + rect.Width / 2 - 16, rect.Y + nMaxLineHeight + (rect.Height - nMaxLineHeight) / 2 - 16, 32, 32);
				}
				catch
				{
					// Don't do anything
				}
			}
		}
	}
}
