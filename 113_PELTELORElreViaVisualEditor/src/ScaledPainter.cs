using System;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Base Class for Painters which can draw a given element. 
	/// An element is represented by a rectangle which is transformed (=scaled) to a target rectangle when painted. 
	/// The content to be painted within the target can differ.
	/// </summary>
	internal abstract class ScaledPainter
	{
		/// <summary>
		/// Element rectangle plus display settings for one scaled element; the rectangle is fixed
		/// at construction, the other values are read live from the properties object.
		/// </summary>
		protected class ScalingInfo
		{
			private Rectangle			_rElement;
			private ScaledElementProperties _prop;

			/// <summary>
			/// Creates a ScalingInfo object for a frame element
			/// </summary>
			/// <param name="element">the frame instance</param>
			/// <param name="prop"></param>
			public ScalingInfo(IVisualElem element, ScaledElementProperties prop)
			{
				if (element == null)
					throw new ArgumentNullException("frame");
				if (prop == null)
					throw new ArgumentNullException("prop");
				element.GetRect(ref _rElement, true, true);
				// For contained visualizations, the rectangle shrinks by the caption strip (font
				// size plus two text borders) at the top and by the frame border on every side, so
				// content is not drawn over the caption or frame.
				if (prop.PaintOffsetDirection == PaintOffsetDirection.ContainedVisu)
	            {
		            // Example: font size 12 and text border 2 move the top down by 16 pixels and
		            // reduce the height by 16.
		            _rElement.Y += (int) prop.Font.Size + prop.ControlTextFrameBorder*2;
		            _rElement.Height -= (int) prop.Font.Size + prop.ControlTextFrameBorder*2;
		            _rElement.X += prop.ControlFrameBorder;
		            _rElement.Y += prop.ControlFrameBorder;
		            _rElement.Width -= prop.ControlFrameBorder*2;
		            _rElement.Height -= prop.ControlFrameBorder*2;
	            }
				_prop = prop;
			}

			/// <summary>
			/// Rectangle element, is transformed (=scaled) to a target rectangle when painted.
			/// </summary>
			public Rectangle ElementRectangle
			{
				get {return _rElement;}
			}

			/// <summary>
			/// How to do the transformation?
			/// </summary>
			public ScaleType Type
			{
				get { return _prop.ScaleType; }
			}

			/// <summary>
			/// Should painting be clipped to the transformed rectangle?
			/// </summary>
			public bool Clipped
			{
				get { return _prop.Clipped; }
			}

			public bool DrawFrame
			{
				get { return _prop.DrawFrame; }
			}

			public bool DrawText
			{
				// An empty caption means no text is drawn; a null Text would throw here.
				get { return _prop.Text.Length > 0; }
			}

			public string Text
			{
				get { return _prop.Text; }
			}

			public System.Drawing.Font Font
			{
				get { return _prop.Font; }
			}

			public System.Drawing.Color FontColor
			{
				get { return _prop.FontColor; }
			}

			public StringFormat TextFormat
			{
				get { return _prop.TextFormat; }
			}

			public Color FrameColor
			{
				get { return _prop.FrameColor; }
			}

			public int FrameLineWidth
			{
				get { return _prop.FrameLineWidth; }
			}

			public System.Drawing.Drawing2D.DashStyle DashStyle
			{
				get { return _prop.DashStyle; }
			}

			/// <summary>
			/// Maps the scale type onto the helper's flags; unknown values fall back to anisotropic
			/// stretching.
			/// </summary>
			public TransformationHelper.TransformationFlags TransformationFlags
			{
				get
				{
					switch (Type)
					{
						case ScaleType.Anisotropic:
							return TransformationHelper.TransformationFlags.Anisotropic;
						case ScaleType.Fixed:
							return TransformationHelper.TransformationFlags.Fixed;
						case ScaleType.Isotropic:
							return TransformationHelper.TransformationFlags.Isotropic;
						case ScaleType.Scrollable:
							return TransformationHelper.TransformationFlags.Scrollable;
						default:
							return TransformationHelper.TransformationFlags.Anisotropic;
					}
				}
			}
		}

		private ScalingInfo			_scalingInfo;
		private OfflineRenderer		_renderer;
		private TransformationHelper	_transform;

		protected ScalingInfo MyScalingInfo
		{get{return _scalingInfo;}}

		public ScaledPainter(OfflineRenderer renderer, TransformationHelper transform, IVisualElem elem)
		{
			if (renderer == null)
				throw new ArgumentNullException("renderer");
			if (transform == null)
				throw new ArgumentNullException("transform");
			if (elem == null)
				throw new ArgumentNullException("elem");

			// create a ScalingInfo instance
			_renderer = renderer;
			_transform = transform;

			// A reference anchor has no cached properties, so _scalingInfo stays null and
			// DoDrawElement paints nothing.
			try
			{
				_scalingInfo = new ScalingInfo(elem, _renderer.ScaledElementPropertiesCache[elem]);
			}
			catch (ElementNotInstalledException)
			{
				// Reference anchor, do nothing
				return;
			}
		}

		/// <summary>
		/// Paints a frame element, the content is painted without using the internal cache.
		/// The transformation is cleaned after the painting even if an exception is thrown.
		/// after returning, no more painting is done to the graphics object.
		/// </summary>
		/// <param name="gfx"></param>
		/// <returns></returns>
		public virtual bool PaintElement(Graphics gfx)
		{
			return DoDrawElement(gfx, null);
		}

		/// <summary>
		/// Does all the core work to be done for painting an element.
		/// Calculate and set up the scaling for the element, do painting, and revert scaling,
		/// paint the content with PaintContent() references.
		/// </summary>
		/// <returns>false if nothing was painted, i.e. the element was actually a reference anchor</returns>
		protected bool DoDrawElement(Graphics gfx, object tag)
		{
			// Reference anchor: no scaling info, so nothing is painted.
			if (_scalingInfo == null)
				return false;

			// get the size of the content to draw
			Size szContent = GetContentSize(tag);
			// draw at this position
			Rectangle rElemTransformed = _transform.TransformRectangle(_scalingInfo.ElementRectangle);

			Region regionSave = null;

			try
			{
				// set the clipping, if neccessary
				if (_scalingInfo.Clipped || _scalingInfo.Type == ScaleType.Scrollable)
				{
					// switch clipping on
					regionSave = gfx.Clip.Clone();
					// Grown by one pixel because the frame's right and bottom lines sit on Right
					// and Bottom and would otherwise be clipped away.
					Rectangle rElemTransformedReg = rElemTransformed;
					rElemTransformedReg.Width += 1;
					rElemTransformedReg.Height += 1;
					gfx.IntersectClip(rElemTransformedReg);
				}

				// set up the transformation
				PushTransform(szContent);
				
				// and paint the content
				PaintContent(gfx, tag);
				// paint the scroll arrows
				if (_scalingInfo.Type == ScaleType.Scrollable)
				{
					// Arrows are drawn while the clip is still active, so they stay inside the
					// element.
					PaintArrows(gfx, szContent, rElemTransformed);
				}
			}
			finally
			{
				// clean up the transformation stuff
				PopTransform(szContent);

				// switch clipping off
				if (regionSave != null)
				{
					// The clip is restored before the frame and caption are drawn, so those are
					// not cut by the content clip.
					gfx.Clip = regionSave;
					regionSave.Dispose();
				}
			}
			
			// draw with frame
			if (_scalingInfo.DrawFrame)
			{
				// The frame is drawn after the content so the content cannot paint over it.
				Pen penFrame = new Pen(_scalingInfo.FrameColor, _scalingInfo.FrameLineWidth);
				penFrame.DashStyle = _scalingInfo.DashStyle;
				gfx.DrawRectangle(penFrame, rElemTransformed);
			}

			// and draw the text stuff
			if (_scalingInfo.DrawText)
			{
				Brush fontBrush = new SolidBrush(_scalingInfo.FontColor);
				Font fontOrg = _scalingInfo.Font;

				// Scales the caption font with the current transform and keeps at least 1, because
				// a font size of zero is invalid.
				int iFontHeight = Math.Max(_transform.TransformInt((int)(fontOrg.Size + 0.5)), 1);
				Font font = new Font(fontOrg.Name, iFontHeight, fontOrg.Style, fontOrg.Unit);
				gfx.DrawString(_scalingInfo.Text, font, fontBrush, rElemTransformed, _scalingInfo.TextFormat);
			}
			return true;
		}

		/// <summary>
		/// Shows an arrow on each axis where the content exceeds the visible rectangle; when both
		/// overflow, the two arrows are offset 20 pixels from the corner so they do not overlap.
		/// </summary>
		private void PaintArrows(Graphics gfx, Size szContent, Rectangle rElemTransformed)
		{
			bool bScrollRight = false;
			bool bScrollDown = false;
			if (rElemTransformed.Width < szContent.Width)
				bScrollRight = true;
			if (rElemTransformed.Height < szContent.Height)
				bScrollDown = true;
            
			Pen ScrollerPen = new Pen(Color.Gray, 2.0F);
			Point[] sPoints;

			if (bScrollDown)
				if (bScrollRight)
				{
					Point pRight = new Point(rElemTransformed.X + rElemTransformed.Width, rElemTransformed.Y + rElemTransformed.Height - 20);
					sPoints = CalculateArrowPoints(pRight, true);
					gfx.DrawLines(ScrollerPen, sPoints);

					Point pBottom = new Point(rElemTransformed.X + rElemTransformed.Width - 20, rElemTransformed.Y + rElemTransformed.Height);
					sPoints = CalculateArrowPoints(pBottom, false);
					gfx.DrawLines(ScrollerPen, sPoints);				
				}
			if (bScrollDown && !bScrollRight)
			{
				Point pBottom = new Point(rElemTransformed.X + rElemTransformed.Width, rElemTransformed.Y + rElemTransformed.Height);
				sPoints = CalculateArrowPoints(pBottom, true);
				gfx.DrawLines(ScrollerPen, sPoints);				
			}
			if (!bScrollDown)
				if (bScrollRight)
				{
					Point pRight = new Point(rElemTransformed.X + rElemTransformed.Width, rElemTransformed.Y + rElemTransformed.Height);
					sPoints = CalculateArrowPoints(pRight, false);
					gfx.DrawLines(ScrollerPen, sPoints);				
				}
		}

		/// <summary>
		/// Builds a 3-point chevron about 10 pixels wide, 5 to 15 pixels in from the given corner;
		/// vertical points down, otherwise right.
		/// </summary>
		private Point[] CalculateArrowPoints(Point Corner, bool bVertical)
		{
			Point[] sPoints = new Point[3];

			if (bVertical)
			{
				sPoints[0].X = Corner.X - 15;
				sPoints[0].Y = Corner.Y - 14;
				sPoints[1].X = Corner.X - 10;
				sPoints[1].Y = Corner.Y - 6;
				sPoints[2].X = Corner.X - 5;
				sPoints[2].Y = Corner.Y - 14;
			}
			else
			{
				sPoints[0].X = Corner.X - 14;
				sPoints[0].Y = Corner.Y - 15;
				sPoints[1].X = Corner.X - 6;
				sPoints[1].Y = Corner.Y - 10;
				sPoints[2].X = Corner.X - 14;
				sPoints[2].Y = Corner.Y - 5;
			}

			return sPoints;
		}

		protected OfflineRenderer Renderer
		{get {return _renderer;}}

		protected virtual int FrameWidth 
		{
			get { return _scalingInfo.FrameLineWidth; }
		}

		/// <summary>
		/// Paint the contents of ths elements here.
		/// Use the IVisualElems returned by GetContentElements(), or use tag.
		/// </summary>
		protected abstract void PaintContent(Graphics gfx, object tag);

		/// <summary>
		/// Returns the list of elements to be painted in content.
		/// May return null if not available, GetContentSize() will fail then.
		/// </summary>
		protected abstract System.Collections.IEnumerable GetContentElements(object tag);

		/// <summary>
		/// Returns the size of the union of all content rectangles. The union starts at the origin,
		/// so the size always measures from 0,0.
		/// </summary>
		private Size GetContentSize(object tag)
		{
			System.Collections.IEnumerable elements = GetContentElements(tag);
			Debug.Assert(elements != null);
			// get the overall size of the contained elements
			Rectangle rContentSize = new Rectangle();

			// A null enumeration throws here in release builds.
			foreach (IVisualElem elem in elements)
			{
				Rectangle rTemp = new Rectangle();
				elem.GetRect(ref rTemp, true, true);
				rContentSize = Rectangle.Union(rContentSize, rTemp);
			}

			// Only for the Frame paint with referenced VIS, the size of the 
			// VisualObject is used, to prevent Scrolling effects.
			if (tag is IVisualObject)
				rContentSize.Size = ((IVisualObject) tag).Size;

			return rContentSize.Size;
		}

		/// <summary>
		/// A frame width is applied only when a frame is drawn or the subclass forces the
		/// correction.
		/// </summary>
		private int FrameWidthToUse
		{get { return (_scalingInfo.DrawFrame || AlwaysUseFramecorrection) ? FrameWidth : 0;}}

		/// <summary>
		/// Is the frame width correction always to be used, even if a rectangle
		/// is not drawn?
		/// </summary>
		protected virtual bool AlwaysUseFramecorrection
		{get {return false;}}

		private void PopTransform(Size szContent)
		{
			_transform.Pop(new Point(szContent.Width, szContent.Height),
				_scalingInfo.ElementRectangle, _scalingInfo.TransformationFlags,
				FrameWidthToUse);
		}

		private void PushTransform(Size szContent)
		{
			_transform.Push(new Point(szContent.Width, szContent.Height),
				_scalingInfo.ElementRectangle, _scalingInfo.TransformationFlags,
				FrameWidthToUse);
		}
	}
}
