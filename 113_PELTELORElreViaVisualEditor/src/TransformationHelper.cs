using System;
using System.Diagnostics;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Helper Class for retrieving statical (=float) scale values for each dimension from the current size and position rectangles.
	/// Supports nesting transformations.
	/// </summary>
	internal class TransformationHelper
	{
		/// <summary>
		/// These are not independent bits: Scrollable (3) also matches the Fixed and Isotropic bit
		/// tests, so it is treated as Fixed.
		/// </summary>
		[Flags]
		public enum TransformationFlags
		{
			Anisotropic	= 0,
			Fixed		= 1,
			Isotropic	= 2,
			Scrollable	= 3,
		}
		private double		_dXOffset;
		private double		_dYOffset;
		private double		_dXMul;
		private double		_dYMul;
		private double		_dXDiv;
		private double		_dYDiv;
		private bool		_bTransformed;

		/// <summary>
		/// Creates a new instance with no transformation
		/// </summary>
		public TransformationHelper()
		{
			Reset();
		}

		/// <summary>
		/// Push a level of transformation (= scaling) to the current stack 
		/// </summary>
		/// <param name="ptMother">Width and Height of the final transformation rectangle</param>
		/// <param name="rPosition">Rectangle, no coordinate may use x,y == 0</param>
		/// <param name="flags">TransformationFlags combined</param>
		/// <param name="iFrameWidth"></param>
		public void Push(Point ptMother, Rectangle rPosition, TransformationFlags flags, int iFrameWidth)
		{
			// Marked transformed even when the content size is zero and nothing is changed; only
			// Reset clears the flag.
			_bTransformed = true;
			// A zero content dimension skips the level; Pop skips it the same way, so the two stay
			// balanced.
			if (ptMother.X != 0 && ptMother.Y != 0)
			{
				Child child = new Child(rPosition);

				int iFrameCorrectionOffset, iFrameCorrectionSize;
				GetFrameShiftCorrections(iFrameWidth, out  iFrameCorrectionOffset, out iFrameCorrectionSize);

				// for frame drawing, so that 1 pixel wide frames are drawn correctly.
				if ((child.mX - child.nX == iFrameCorrectionSize)
					|| (child.mY - child.nY == iFrameCorrectionSize))
				{
					child.mX += 1;
					child.mY += 1;
				}

				// The offset uses the scale from before this level, so it is added first; Pop
				// reverses this order and subtracts it last.
				_dXOffset += child.nX*_dXMul/_dXDiv + iFrameCorrectionOffset;
				_dYOffset += child.nY*_dYMul/_dYDiv + iFrameCorrectionOffset;

				if ((flags & TransformationFlags.Fixed) == 0)
				{
					if ((flags & TransformationFlags.Isotropic) != 0)
					{
						// Divides doubles, so ratios are exact; the smaller ratio is used for both
						// axes, keeping the aspect and fitting the content.
						if ((child.mX - child.nX)/ptMother.X <= (child.mY - child.nY)/ptMother.Y)
						{
							_dXMul *= (child.mX - child.nX - iFrameCorrectionSize);
							_dXDiv *= ptMother.X;
							_dYMul *= (child.mX - child.nX - iFrameCorrectionSize);
							_dYDiv *= ptMother.X;
						}
						else
						{
							_dXMul *= (child.mY - child.nY - iFrameCorrectionSize);
							_dXDiv *= ptMother.Y;
							_dYMul *= (child.mY - child.nY - iFrameCorrectionSize);
							_dYDiv *= ptMother.Y;
						}
					}
					else
					{
						// Example: span 201 with frame width 1 (correction 2) and content 100
						// gives 199/100 = 1.99 times.
						_dXMul *= (child.mX - child.nX - iFrameCorrectionSize);
						_dXDiv *= ptMother.X;
						_dYMul *= (child.mY - child.nY - iFrameCorrectionSize);
						_dYDiv *= ptMother.Y;
					}
				}
			}
		}

		/// <summary>
		/// Removes a level of transformation (=scaling) from the current stack
		/// </summary>
		/// <param name="ptMother">Width and Height of the final transformation rectangle</param>
		/// <param name="rPosition">Rectangle, no coordinate may use x,y == 0</param>
		/// <param name="flags">TransformationFlags combined</param>
		/// <param name="iFrameWidth"></param>
		public void Pop(Point ptMother, Rectangle rPosition, TransformationFlags flags, int iFrameWidth)
		{
			if (ptMother.X != 0 && ptMother.Y != 0)
			{
				Child child = new Child(rPosition);

				int iFrameCorrectionOffset, iFrameCorrectionSize;
				GetFrameShiftCorrections(iFrameWidth, out  iFrameCorrectionOffset, out iFrameCorrectionSize);

				// for frame drawing, so that 1 pixel wide frames are drawn correctly.
				if ((child.mX - child.nX == iFrameCorrectionSize)
					|| (child.mY - child.nY == iFrameCorrectionSize))
				{
					child.mX += 1;
					child.mY += 1;
				}

				// Must exactly mirror Push, using the same rectangle, flags and width, or the
				// multipliers and offsets drift.
				if ((flags & TransformationFlags.Fixed) == 0)
				{
					if ((flags & TransformationFlags.Isotropic) != 0)
					{
						if ((child.mX - child.nX)/ptMother.X <= (child.mY - child.nY)/ptMother.Y)
						{
							_dXMul /= (child.mX - child.nX - iFrameCorrectionSize);
							_dXDiv /= ptMother.X;
							_dYMul /= (child.mX - child.nX - iFrameCorrectionSize);
							_dYDiv /= ptMother.X;
						}
						else
						{
							_dXMul /= (child.mY - child.nY - iFrameCorrectionSize);
							_dXDiv /= ptMother.Y;
							_dYMul /= (child.mY - child.nY - iFrameCorrectionSize);
							_dYDiv /= ptMother.Y;
						}
					}
					else
					{
						_dXMul /= (child.mX - child.nX - iFrameCorrectionSize);
						_dXDiv /= ptMother.X;
						_dYMul /= (child.mY - child.nY - iFrameCorrectionSize);
						_dYDiv /= ptMother.Y;
					}
				}

				_dXOffset -= child.nX*_dXMul/_dXDiv + iFrameCorrectionOffset;
				_dYOffset -= child.nY*_dYMul/_dYDiv + iFrameCorrectionOffset;
			}
		}

		/// <summary>
		/// Resets the current transformation to no scaling and brings the stack back to initial state
		/// </summary>
		public void Reset()
		{
			_dXOffset = _dYOffset = 0;
			_dXMul = _dXDiv = _dYMul = _dYDiv = 1;
			_bTransformed = false;
		}
		/// <summary>
		/// Applies the current tansformation to a rectangle
		/// </summary>
		public Rectangle TransformRectangle(Rectangle rectOrg)
		{
			if (_bTransformed)
				return Rectangle.FromLTRB(
					TransformIntX(rectOrg.Left),
					TransformIntY(rectOrg.Top),
					TransformIntX(rectOrg.Right),
					TransformIntY(rectOrg.Bottom)
					);
			else
				return rectOrg;
		}


		/// <summary>
		/// Applies the current tansformation to an rectangle when used in calculation of the InvalidRect
		/// </summary>
		public Rectangle TransformRectangleExact(Rectangle rectOrg)
		{
			// Adds one pixel on the right and bottom so the invalid area includes the last row and
			// column.
			if (_bTransformed)
				return Rectangle.FromLTRB(
					TransformIntX(rectOrg.Left),
					TransformIntY(rectOrg.Top),
					TransformIntX(rectOrg.Right) + 1,
					TransformIntY(rectOrg.Bottom) + 1
					);
			else
				return rectOrg;
		}

		/// <summary>
		/// Applies the current tansformation to a point set
		/// </summary>
		public Point[] TransformPoints(Point[] pointsOrg)
		{
			if (pointsOrg == null)
				throw new ArgumentNullException("pointsOrg");

			if (_bTransformed)
			{
				Point[] points = new Point[pointsOrg.Length];
				for (int i = 0; i < points.Length; i++)
				{
					points[i].X = TransformIntX(pointsOrg[i].X);
					points[i].Y = TransformIntY(pointsOrg[i].Y);
				}
				return points;
			}
			else
				return pointsOrg;
		}

		/// <summary>
		/// Applies the current tansformation to a number
		/// </summary>
		public int TransformInt(int iOrg)
		{
			// Scales by the vertical factor only, without an offset; used for lengths such as font
			// heights.
			return (int) (TransformDoubleYWithoutOffset(iOrg) + 0.5);
		}
		/// <summary>
		/// Applies the current tansformation to a float value
		/// </summary>
		public double TransformDouble(double dOrg)
		{
			return TransformDoubleYWithoutOffset(dOrg);
		}

		/// <summary>
		/// the horizontal scaling factor 
		/// </summary>
		public float HorizontalScaleFactor
		{
			get
			{
				Debug.Assert(_dXDiv != 0);
				return (float) (_dXMul / _dXDiv);
			}
		}

		/// <summary>
		/// the vertical scaling factor 
		/// </summary>
		public float VerticalScaleFactor
		{
			get
			{
				Debug.Assert(_dYDiv != 0);
				return (float) (_dYMul / _dYDiv);
			}
		}

		private struct Child
		{
			public Child(Rectangle rPosition)
			{
				// Normalizes so n is the minimum and m the maximum even for negative width or
				// height.
				nX = Math.Min(rPosition.Left, rPosition.Right);
				mX = Math.Max(rPosition.Left, rPosition.Right);
				nY = Math.Min(rPosition.Top, rPosition.Bottom);
				mY = Math.Max(rPosition.Top, rPosition.Bottom);
			}
			public double nX;
			public double nY;
			public double mX;
			public double mY;
		}

		/// <summary>
		/// Width w gives an offset of (w+1)/2 and a size of w+1; for example, 1 gives 1 and 2, 3
		/// gives 2 and 4. Widths below 1 give no correction.
		/// </summary>
		private void GetFrameShiftCorrections(int iFrameWidth, out int iFrameCorrectionOffset, out int iFrameCorrectionSize)
		{
			if (iFrameWidth < 1)
			{
				iFrameCorrectionOffset = 0;
				iFrameCorrectionSize = 0;
			}
			else
			{
				iFrameCorrectionOffset = (int) ((iFrameWidth + 1)/2);
				iFrameCorrectionSize = iFrameWidth + 1;
			}
		}

		private int TransformIntX(int i)
		{
			// Adding 0.5 before truncating rounds non-negative values; negative ones round toward
			// zero.
			return (int) (TransformDoubleX(i) + 0.5);
		}
		private int TransformIntY(int i)
		{
			return (int) (TransformDoubleY(i) + 0.5);
		}

		private double TransformDoubleX(double d)
		{
			return d*_dXMul/_dXDiv + _dXOffset;
		}

		private double TransformDoubleY(double d)
		{
			return d*_dYMul/_dYDiv + _dYOffset;
		}

		private double TransformDoubleXWithoutOffset(double d)
		{
			return d*_dXMul/_dXDiv ;
		}

		private double TransformDoubleYWithoutOffset(double d)
		{
			return d*_dYMul/_dYDiv ;
		}
	}

}
