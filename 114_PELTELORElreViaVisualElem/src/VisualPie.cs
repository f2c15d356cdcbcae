/*
 * Keeps a rotatable pie element's edit points in step with its stored members X, Y, Width, Height,
 * BeginAngle and EndAngle, and handles mouse-driven creation, editing, hit-testing and selection
 * painting. The members are the stored state. m_PointArray holds the derived Center, Resize and
 * two angle handles, and _pCenter holds the point the element rotates around. Invalidate and
 * SetRectAfterDuplication derive the points from the members. HandleMouse and HandleMouseOnCreate
 * go the other way: they move a point, rebuild the bounding rectangle with
 * CalculatePieSurroundRect, write it back to the members and push the values to the property view
 * items. Control coordinates are shifted by the gap between GetRect(true, true, true) and
 * GetRect(), then rotated back around _pCenter before use.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem
{
	public partial class GenericVisualElem : GenericObject2, IVisualElem20
	{
		internal partial class VisualPie : RotatableVisualElem
		{
			/// <summary>
			/// Update all data. Call uppon change of _vemX, _vemY etc.
			/// </summary>
			public override void Invalidate(InvalidationFlags ifFlags)
			{
                // Only a member change rebuilds the points; any other flag leaves m_PointArray and
                // _pCenter as they are.
                if (ifFlags == InvalidationFlags.IF_ELEMMEMBER)
                {
                    TypeSafeInteger tsiX = new TypeSafeInteger(_vemX);
                    TypeSafeInteger tsiY = new TypeSafeInteger(_vemY);
                    TypeSafeInteger tsiHeight = new TypeSafeInteger(_vemHeight);
                    TypeSafeInteger tsiWidth = new TypeSafeInteger(_vemWidth);
                    TypeSafeInteger tsiBeginAngle = new TypeSafeInteger(_vemBeginAngle);
                    TypeSafeInteger tsiEndAngle = new TypeSafeInteger(_vemEndAngle);

                    // Center is the middle of the member rectangle, using integer division: X=10
                    // and Width=51 give 10+25=35.
                    _pCenter.X = tsiX.AsInt + tsiWidth.AsInt / 2;
                    _pCenter.Y = tsiY.AsInt + tsiHeight.AsInt / 2;

                    // Resize is the bottom-right corner. CalculatePieSurroundRect mirrors it
                    // through Center, so these two points alone define the ellipse.
                    // GetPointOnCircle reads GetRect, so the members must already hold the new
                    // rectangle when the angle handles are placed.
                    m_PointArray[PieEditPoint.Center] = _pCenter;
                    m_PointArray[PieEditPoint.Resize].X = tsiX.AsInt + tsiWidth.AsInt;
                    m_PointArray[PieEditPoint.Resize].Y = tsiY.AsInt + tsiHeight.AsInt;
                    m_PointArray[PieEditPoint.BeginAngle] = GetPointOnCircle((short)tsiBeginAngle.AsInt, _pCenter);
                    m_PointArray[PieEditPoint.EndAngle] = GetPointOnCircle((short)tsiEndAngle.AsInt, _pCenter);
                    UpdateCenterNodes();
                }
			}    

            #region IVisualPosition implementation
            /// <summary>
			/// Gets called after a picture has been copied and pasted.
			/// </summary>
			public override void Offset( int xOffset, int yOffset )
			{
				// The stored X and Y shift, then every edit point and _pCenter move by the same
				// amount, so nothing has to be recomputed from the members.
				TypeSafeInteger elemX        = new TypeSafeInteger(_vemX);
				TypeSafeInteger elemY        = new TypeSafeInteger(_vemY);

				_vemX.Value = elemX + xOffset;
				_vemY.Value = elemY + yOffset;

				//
				// update cled tree items
				//
				if (PiX     != null)	PiX.DataObject     = _vemX.Value;
				if (PiY     != null)	PiY.DataObject     = _vemY.Value;
							
				// Covers every index below m_nPoints, which includes the Center slot, so Center
				// and _pCenter stay equal.
				for (int i=0; i<m_nPoints; i++)
				{
					m_PointArray[i].X += xOffset;
					m_PointArray[i].Y += yOffset;
				}
                _pCenter.X += xOffset;
                _pCenter.Y += yOffset;
                UpdateCenterNodes();
			}
			public override void GetModifyPoint( out int nModifyPoint, out System.Drawing.Point pElemPoint )
			{
                // A value equal to m_nPoints marks the center grab set by IsClickedToModify. It
                // has no slot in m_PointArray, so _pCenter is reported instead.
                nModifyPoint = _nModifyPoint;
                
                if (nModifyPoint == m_nPoints)
                    pElemPoint = _pCenter;
                else
                    pElemPoint = new System.Drawing.Point(m_PointArray[_nModifyPoint].X, m_PointArray[_nModifyPoint].Y);
            }
            #endregion 
			#region private class PositionInfoPieB
			/// <summary>
			/// Holds the rectangle and both angles, written by FillPositionInfo and read back by
			/// ApplyPositionInfoObject, on top of whatever the base class stores.
			/// </summary>
			private class PositionInfoPie : PositionInfoRotatable
			{
				internal System.Drawing.Rectangle Rectangle { get; set;}
				internal int BeginAngle { get; set;}
				internal int EndAngle { get; set;}
			};
			#endregion
			/// <summary>
			/// Rebuilds the bounding rectangle from Center and Resize only, reflecting Resize
			/// through Center so Center is always the middle. For example, Center (50,40) and
			/// Resize (80,60) give X=20, Y=20, Width=60, Height=40. Math.Abs gives the same result
			/// when Resize lies above or left of Center. A null array yields an empty rectangle.
			/// </summary>
			private System.Drawing.Rectangle CalculatePieSurroundRect()
			{
				System.Drawing.Rectangle drawrect = new System.Drawing.Rectangle();

				if(m_PointArray == null)
					return drawrect;

				drawrect.X = m_PointArray[PieEditPoint.Center].X - Math.Abs(m_PointArray[PieEditPoint.Center].X - m_PointArray[PieEditPoint.Resize].X);
			  	drawrect.Y = m_PointArray[PieEditPoint.Center].Y - Math.Abs(m_PointArray[PieEditPoint.Center].Y - m_PointArray[PieEditPoint.Resize].Y);
				drawrect.Height = 2 * Math.Abs(m_PointArray[PieEditPoint.Center].Y - m_PointArray[PieEditPoint.Resize].Y);
				drawrect.Width = 2 * Math.Abs(m_PointArray[PieEditPoint.Center].X - m_PointArray[PieEditPoint.Resize].X);
				return drawrect;
			}
			public override IVisualElemMember[] GetPositionMembers()
			{
				// Only the four rectangle members count as position; the angle members are left
				// out.
				IVisualElemMember[] rgPosMembers = new VisualElemMember[4];

				rgPosMembers[0] = _vemX;
				rgPosMembers[1] = _vemY;
				rgPosMembers[2] = _vemWidth;
				rgPosMembers[3] = _vemHeight;

				return rgPosMembers;
			}
			public override System.Drawing.Rectangle GetRect()
			{
				// Reads straight from the members, not from the edit points, so the result can
				// differ from m_PointArray until Invalidate runs.
				TypeSafeInteger tsiX			= new TypeSafeInteger(_vemX);
				TypeSafeInteger tsiY			= new TypeSafeInteger(_vemY);
				TypeSafeInteger tsiWidth		= new TypeSafeInteger(_vemWidth);
				TypeSafeInteger tsiHeight	= new TypeSafeInteger(_vemHeight);


				return new System.Drawing.Rectangle( tsiX.AsInt, tsiY.AsInt, tsiWidth.AsInt, tsiHeight.AsInt );
			}
            public override void SetRect(int x, int y, int width, int height)
			{
				// Writes the four members but moves neither the edit points nor _pCenter.
				// ApplyPositionInfoObject therefore follows it with Invalidate(IF_ELEMMEMBER).
				// Property items are updated only when all four exist.
				TypeSafeInteger tsiX			= new TypeSafeInteger(_vemX);
				TypeSafeInteger tsiY			= new TypeSafeInteger(_vemY);
				TypeSafeInteger tsiWidth		= new TypeSafeInteger(_vemWidth);
				TypeSafeInteger tsiHeight	= new TypeSafeInteger(_vemHeight);
				tsiX.Assign(x);
				tsiY.Assign(y);
				tsiWidth.Assign(width);
				tsiHeight.Assign(height);
				if( PiX != null && PiY != null && PiWidth != null && PiHeight != null )
				{
					PiX.DataObject			= _vemX.Value;
					PiY.DataObject			= _vemY.Value;
					PiWidth.DataObject		= _vemWidth.Value;
					PiHeight.DataObject		= _vemHeight.Value;
				}

				OnElementDescriptionChanged();
			}
			/// <summary>
			/// Call this when rect values have been changed after the element's been copied and pasted.
            /// This method enables WYSIWYG picture offset after copy and paste. 
            /// VisualPie is the only element type which uses _pCenter. See Bug 6467.
			/// </summary>
			public void SetRectAfterDuplication(int x, int y, int width, int height)
			{
                // Unlike SetRect, this also recomputes Center, Resize, both angle handles and
                // _pCenter, the same way Invalidate does. That way a duplicated pie is drawn at
                // its new rectangle.
                _vemX.Value = x;
                _vemY.Value = y;
                _vemWidth.Value = width;
                _vemHeight.Value = height;

                TypeSafeInteger tsiX = new TypeSafeInteger(_vemX);
                TypeSafeInteger tsiY = new TypeSafeInteger(_vemY);
                TypeSafeInteger tsiHeight = new TypeSafeInteger(_vemHeight);
                TypeSafeInteger tsiWidth = new TypeSafeInteger(_vemWidth);
                TypeSafeInteger tsiBeginAngle = new TypeSafeInteger(_vemBeginAngle);
                TypeSafeInteger tsiEndAngle = new TypeSafeInteger(_vemEndAngle);

                _pCenter.X = tsiX.AsInt + tsiWidth.AsInt / 2;
                _pCenter.Y = tsiY.AsInt + tsiHeight.AsInt / 2;

                m_PointArray[PieEditPoint.Center] = _pCenter;
                m_PointArray[PieEditPoint.Resize].X = tsiX.AsInt + tsiWidth.AsInt;
                m_PointArray[PieEditPoint.Resize].Y = tsiY.AsInt + tsiHeight.AsInt;
                m_PointArray[PieEditPoint.BeginAngle] = GetPointOnCircle((short)tsiBeginAngle.AsInt, _pCenter);
                m_PointArray[PieEditPoint.EndAngle] = GetPointOnCircle((short)tsiEndAngle.AsInt, _pCenter);
                UpdateCenterNodes();

                OnElementDescriptionChanged();
			}
			private void UpdateTreeValues()
			{
				// All six values reach the property view only when every item exists; the
				// description-changed notification fires either way.
				if(PiX!=null && PiY!=null && PiWidth!=null && PiHeight!=null && PiBegin!=null && PiEnd!=null)
				{
					
					PiX.DataObject			= _vemX.Value;
					PiY.DataObject			= _vemY.Value;
					PiWidth.DataObject		= _vemWidth.Value;
					PiHeight.DataObject		= _vemHeight.Value;
					PiBegin.DataObject		= _vemBeginAngle.Value;
					PiEnd.DataObject		= _vemEndAngle.Value;
				}	
				OnElementDescriptionChanged();
			}

			public override void StretchElem(double xFactor, double yFactor, bool bForceMirrorX, bool bForceMirrorY)
			{

				// Scales size and every edit point by the factors. A negative factor mirrors that
				// axis: the origin moves by size times factor, the size takes the absolute scaled
				// value, and mirroring is forced on. For example, X=100, Width=40 and xFactor=-0.5
				// give X=80, Width=20.
				TypeSafeInteger tsiWidth		= new TypeSafeInteger(_vemWidth);
				TypeSafeInteger tsiHeight	    = new TypeSafeInteger(_vemHeight);

				bool b_xMirroring = bForceMirrorX;
				bool b_yMirroring = bForceMirrorY;

                if (xFactor < 0.0)
                {
                    TypeSafeInteger tsiX = new TypeSafeInteger(_vemX);
                    double negateFactorX = -1.0 * xFactor;

                    tsiX.Assign(tsiX + tsiWidth * xFactor);
                    _vemWidth.Value = tsiWidth * negateFactorX;

                    b_xMirroring = true;
                }
                else
                {
                    _vemWidth.Value = tsiWidth * xFactor;
                }
                
                if (yFactor < 0.0)
                {
                    TypeSafeInteger tsiY = new TypeSafeInteger(_vemY);
                    double negateFactorY = -1.0 * yFactor;
                    
                    tsiY.Assign(tsiY + tsiHeight * yFactor);
                    _vemHeight.Value = tsiHeight * negateFactorY;

                    b_yMirroring = true;
                }
                else
                {
                    _vemHeight.Value = tsiHeight * yFactor;
                }


                // Forced mirroring and mirroring caused by a negative factor reach
                // MirrorModifyPoint as one combined flag per axis.
                MirrorModifyPoint(b_xMirroring, b_yMirroring);

                // A zero height or width read through the wrappers is raised to 1, so the ellipse
                // never has a zero extent.
                if (tsiHeight.AsInt == 0) _vemHeight.Value = 1;
				if (tsiWidth.AsInt == 0)  _vemWidth.Value  = 1;

				if( PiX != null && PiY != null && PiWidth != null && PiHeight != null )
				{
					PiX.DataObject		= _vemX.Value;
					PiY.DataObject		= _vemY.Value;
					PiWidth.DataObject	= _vemWidth.Value;
					PiHeight.DataObject	= _vemHeight.Value;
				}

				// Points are scaled about the origin and truncated to int. m_rRect is then rebuilt
				// from the scaled Center and Resize, and _pCenter takes the scaled Center.
				for (int i=0; i<m_nPoints; i++)
				{
					m_PointArray[i].X = (int)(m_PointArray[i].X * xFactor);
                    m_PointArray[i].Y = (int)(m_PointArray[i].Y * yFactor);//wegen Bug 53007
				}

				m_rRect = CalculatePieSurroundRect();

				_pCenter.X = m_PointArray[PieEditPoint.Center].X;
				_pCenter.Y = m_PointArray[PieEditPoint.Center].Y;

				OnElementDescriptionChanged();
			}
			/// <summary>
			/// Retrieves the cursor used when modifying this element type.
			/// </summary>
			public override Cursor GetModifyCursor()
			{
				// While the pie is rotated, the center (index Center or NumPointsInPie) cannot be
				// dragged, and HandleMouse returns early for it. The no-entry cursor reflects
				// that.
				if (IsRotationGrip(_nModifyPoint))
					return RotationCursor;
				else if (this.GetAngle() != 0 && (_nModifyPoint == PieEditPoint.Center || _nModifyPoint == PieEditPoint.NumPointsInPie))
					return Cursors.No;
				else 
					return VisualElem.RotatedCrossCursor;
			}
			internal Point GetPoint( int iPos )
			{
				// Any index at or beyond m_nPoints yields Point.Empty.
				if( m_nPoints > iPos )
					return new Point( m_PointArray[iPos].X, m_PointArray[iPos].Y );
				else
					return Point.Empty;
			}
			/// <summary>
			/// Gets a Point on the Circle with a give angle
			/// </summary>
			/// <param name="nAngle">Angle</param>
			/// <param name="pCenter">Center of the Circle</param>
			/// <returns>Coordinates of the Point</returns>
			internal Point GetPointOnCircle( short nAngle, Point pCenter )
			{
				// The radii are the integer halves of GetRect's width and height, so the point
				// lies on the ellipse inscribed in the member rectangle around pCenter. The angle
				// is in degrees, counter-clockwise from +X, and Y is subtracted because screen Y
				// grows downward. For example, Width=100, Height=60, angle 90 and center (50,30)
				// give (50,0). m_rRect is overwritten as a side effect.
				m_rRect = GetRect();
				double procW = m_rRect.Width / 2;
				double procH = m_rRect.Height / 2;
				double winkel = nAngle * System.Math.PI / 180;
				return new Point
				{
					X = Round(pCenter.X + procW * Math.Cos(winkel)),
					Y = Round(pCenter.Y - procH * Math.Sin(winkel))
				};
			}
			private bool DeletePoint( int nPoint )
			{
				return true;
			}
			internal int Round(double val)
			{
				// Rounds half away from zero: 2.5 gives 3 and -2.5 gives -3. Exactly 0.0 takes the
				// second branch, and (int)(-0.5) is 0.
				if (val > 0.0)
					return (int)(val + 0.5);
				else
					return (int)(val - 0.5);
			}
			public override bool HandleMouse( System.Windows.Forms.Control cControl, MessageType iMessage, int x, int y )
			{
				bool bResult = false;

				// The gap between the full rectangle and the plain member rectangle moves the
				// pointer into the frame GetRect and m_PointArray use.
				System.Drawing.Rectangle trueRect = GetRect(true, true, true);
				System.Drawing.Rectangle fastRect = GetRect();
				x -= trueRect.X - fastRect.X;
				y -= trueRect.Y - fastRect.Y;

				// With no points, no selected handle or no array, nothing is edited and true is
				// returned.
				if (m_nPoints == 0 || _nModifyPoint < 0 || m_PointArray == null )
					return true;

                // The center of a rotated pie is locked, matching the cursor chosen by
                // GetModifyCursor.
                if ((_nModifyPoint == PieEditPoint.Center || _nModifyPoint == PieEditPoint.NumPointsInPie) && this.GetAngle() != 0)
                    return true;

                // The offset stored by IsClickedToModify keeps the grabbed handle from jumping to
                // the pointer. Coordinates are clamped at 0, snapped to the grid, and rotated back
                // by the element angle, except for the rotation grip, so edits happen in the
                // unrotated frame.
                int xUnRotated = Math.Max(x + this._nXModify, 0);
                int yUnRotated = Math.Max(y + this._nYModify, 0);

                // Do not set x and y but get the next grid point to be initialised!
                GetNextGridPoint(ref xUnRotated, ref yUnRotated);

                Point pUnRotated = new Point(xUnRotated, yUnRotated);
                Point pRotated = IsRotationGrip(_nModifyPoint) ? pUnRotated : pUnRotated.RotatedAt(-this.GetAngle(), _pCenter);

                TypeSafeInteger beginAngle = new TypeSafeInteger(_vemBeginAngle);
                TypeSafeInteger endAngle   = new TypeSafeInteger(_vemEndAngle);

                switch (iMessage)
				{
					case MessageType.MT_DOWN:
					{
						// s_pLast lets MT_MOVE skip unchanged positions. A center grab moves
						// _pCenter itself, a rotation grip rotates the element around _pCenter,
						// and any other handle is placed at the pointer.
						VisualElem.s_pLast = pRotated;
						s_bDelete = false;
                        
						if (_nModifyPoint >= m_nPoints)
                        {
                            _pCenter = pRotated;
                            UpdateCenterNodes();
                        }
						else if (IsRotationGrip(_nModifyPoint)) 
						{
                            RotationGripPoints gripPoints = GetRotationGripPosition(CalculatePieSurroundRect(), _pCenter);
                            Rotate(_pCenter, gripPoints.Grip, pRotated);
						}
						else if( _nModifyPoint >= 0 )
						{
							m_PointArray[_nModifyPoint] = pRotated;
						}

                        cControl.Invalidate();
                        OnElementDescriptionChanged();

						// Resetting the state to NONE lets the MT_MOVE and MT_UP branches act.
						_dsDragState = DragState.NONE;
						bResult = false;
					}
					break;

					case MessageType.MT_MOVE:
					{
						// Prevent redraws if nothing has been moved
						bResult = false;
						if (VisualElem.s_pLast.X == pRotated.X && VisualElem.s_pLast.Y == pRotated.Y)
							break;

						if (_dsDragState == DragState.NONE || _dsDragState == DragState.DRAGGING)
						{
							VisualElem.s_pLast = pRotated;
                            
							// A center grab changes into an ordinary drag of the Center handle;
							// from the next move on, and in MT_UP, Center is moved like any other
							// point.
							if (_nModifyPoint >= m_nPoints)
                            {
								_nModifyPoint = PieEditPoint.Center;
                            }
							else if (_nModifyPoint >= 0 && !s_bDelete)
							{
								if (IsRotationGrip(_nModifyPoint))
								{
                                    RotationGripPoints gripPoints = GetRotationGripPosition(CalculatePieSurroundRect(), _pCenter);
                                    Rotate(_pCenter, gripPoints.Grip, pRotated);
								}

                                // Moving Center or Resize reshapes the pie. The box is rebuilt
                                // from the two points and written to X/Y/Width/Height, and both
                                // angle handles are re-placed using the unchanged angle members.
                                // Resize stays fixed while Center moves. For example, Center
                                // (50,40) and Resize (80,60), with Center dragged to (60,40), give
                                // X=40 and Width=40.
                                if (_nModifyPoint != PieEditPoint.BeginAngle && _nModifyPoint != PieEditPoint.EndAngle)
                                {
                                    //
                                    // Drag the rect around
                                    //
                                    m_PointArray[_nModifyPoint] = pRotated;

                                    Point tempZero = new Point();

                                    m_rRect = CalculatePieSurroundRect();
                                    _vemX.Value = m_rRect.X;
                                    _vemY.Value = m_rRect.Y;
                                    _vemWidth.Value = m_rRect.Width;
                                    _vemHeight.Value = m_rRect.Height;

                                    tempZero.X = m_PointArray[PieEditPoint.Center].X;
                                    tempZero.Y = m_PointArray[PieEditPoint.Center].Y;

                                    UpdateCenterNodes();

                                    // GetPointOnCircle reads the freshly written members, so they
                                    // must be assigned before this.
                                    m_PointArray[PieEditPoint.BeginAngle] = GetPointOnCircle((short)beginAngle.AsInt, tempZero);
                                    m_PointArray[PieEditPoint.EndAngle] = GetPointOnCircle((short)endAngle.AsInt, tempZero);
                                }
                                else
                                {
                                    //
                                    // Drag the EndCircle around
                                    //
                                    Point _tempZero = new Point();

                                    // Turns the pointer into an angle on the ellipse. The vertical
                                    // offset is scaled by width/height, atan of dx over the scaled
                                    // dy gives -90..90 degrees, and 270 is added below the center,
                                    // 90 above. For example, in a 100x100 box centred at (50,50),
                                    // pointer (100,0) gives cal=-1, atan -45, and 45 degrees after
                                    // adding 90. Zero divisors become tiny values so the division
                                    // never fails.
                                    m_rRect = CalculatePieSurroundRect();

                                    _tempZero.X = m_PointArray[PieEditPoint.Center].X;
                                    _tempZero.Y = m_PointArray[PieEditPoint.Center].Y;
                                    int iho = m_rRect.Bottom - m_rRect.Top;
                                    if (iho == 0) iho = 1;
                                    int frx = m_rRect.Right - m_rRect.Left;
                                    // enlargefaktor for ellipse
                                    double divisor = (_tempZero.Y - pRotated.Y) * frx / iho;
                                    if (divisor == 0.0) divisor = 0.00001;
                                    double cal = (double)((_tempZero.X - pRotated.X) / divisor);
                                    if (cal == 0.0) cal = 0.00001;
                                    // The cast truncates toward zero, so 89.99 becomes 89.
                                    short iWinkel = (short)(360.0 * Math.Atan(cal) / (2 * Math.PI));
                                    if (_tempZero.Y - pRotated.Y < 0)
                                        iWinkel += 270;
                                    else
                                        iWinkel += 90;

                                    if (_nModifyPoint == PieEditPoint.BeginAngle)
                                        _vemBeginAngle.Value = iWinkel;
                                    else
                                        _vemEndAngle.Value = iWinkel;

                                    m_PointArray[_nModifyPoint] = GetPointOnCircle(iWinkel, _tempZero);
 								}
                                
                                // _pCenter follows the Center handle after every edit, so rotation
                                // and hit tests use the new middle.
                                _pCenter.X = m_PointArray[PieEditPoint.Center].X;
                                _pCenter.Y = m_PointArray[PieEditPoint.Center].Y;

                                UpdateCenterNodes();

                                UpdateTreeValues();
                            }

							cControl.Invalidate();
                            OnElementDescriptionChanged();
						}

					}
					break;

					case MessageType.MT_UP:
					{
						// Commits the final pointer position the way MT_MOVE does; a center grab
						// that saw no move becomes a Center drag here.
						if (_dsDragState == DragState.NONE || _dsDragState == DragState.DRAGGING)
						{
                            if (_nModifyPoint != PieEditPoint.BeginAngle && _nModifyPoint != PieEditPoint.EndAngle)
                            {
                                if (_nModifyPoint >= m_nPoints)
                                    _nModifyPoint = PieEditPoint.Center;

                                //
                                // Drag the rect around
                                //
                                m_PointArray[_nModifyPoint] = pRotated;
                                Point zeroPoint = new Point();

                                m_rRect = CalculatePieSurroundRect();
                                _vemX.Value = m_rRect.X;
                                _vemY.Value = m_rRect.Y;
                                _vemWidth.Value = m_rRect.Width;
                                _vemHeight.Value = m_rRect.Height;

                                zeroPoint.X = m_PointArray[PieEditPoint.Center].X;
                                zeroPoint.Y = m_PointArray[PieEditPoint.Center].Y;

                                m_PointArray[PieEditPoint.BeginAngle] = GetPointOnCircle((short)beginAngle.AsInt, zeroPoint);
                                m_PointArray[PieEditPoint.EndAngle] = GetPointOnCircle((short)endAngle.AsInt, zeroPoint);
                            }
                            else
                            {
                                //
                                // Drag the EndCircle around
                                //
                                Point zeroPoint = new Point();

                                m_rRect = CalculatePieSurroundRect();

                                zeroPoint.X = m_PointArray[PieEditPoint.Center].X;
                                zeroPoint.Y = m_PointArray[PieEditPoint.Center].Y;
                                short iWinkel = (short)(360.0 * Math.Atan((zeroPoint.X - pRotated.X) /
                                    ((double)(zeroPoint.Y - pRotated.Y) * (double)(m_rRect.Right - m_rRect.Left) / (m_rRect.Bottom - m_rRect.Top))) / (2 * Math.PI));

                                if ((zeroPoint.Y - pRotated.Y) < 0)
                                    iWinkel += 270;
                                else
                                    iWinkel += 90;

                                if (_nModifyPoint == PieEditPoint.BeginAngle)
                                    _vemBeginAngle.Value = iWinkel;
                                else
                                    _vemEndAngle.Value = iWinkel;

                                m_PointArray[_nModifyPoint] = GetPointOnCircle(iWinkel, zeroPoint);
                            }
                            // Clearing the handle to -1 makes later HandleMouse calls return at
                            // once until IsClickedToModify picks a handle again.
                            _nModifyPoint = -1;
                            _pCenter.X = m_PointArray[PieEditPoint.Center].X;
                            _pCenter.Y = m_PointArray[PieEditPoint.Center].Y;

                            UpdateTreeValues();
                            UpdateCenterNodes();
                            
                            cControl.Invalidate();
                            OnElementDescriptionChanged();

							_dsDragState = DragState.DONE;
							bResult = true;
							s_bDelete = false;
						}

					}
					break;
				}

				// Control.Update repaints the invalidated area before returning, so the change
				// shows during the drag.
				cControl.Update();
				return bResult;
			}
			public override bool HandleMouseOnCreate( System.Windows.Forms.Control control, MessageType mtType, int x, int y )
			{
				bool bResult = false;
		
				// Creates a new pie by dragging. Snapping comes first, so every stored point lies
				// on the grid.
				GetNextGridPoint( ref x, ref y );
		
				switch( mtType )
				{
				case MessageType.MT_DOWN:
					// Initialize runs only while the element has no points; a further down on an
					// initialised pie is ignored.
					if( m_nPoints <= 0 )
					{
						VisualElem.s_pLast.X = x;
						VisualElem.s_pLast.Y = y;

						Initialize( new Point(x,y) );
						bResult = false;
					}
					break;
		
				case MessageType.MT_MOVE:
					bResult = false;
					if( VisualElem.s_pLast.X == x && VisualElem.s_pLast.Y == y )
						break;//nothing changed->no redraw
		
					VisualElem.s_pLast.X = x;
					VisualElem.s_pLast.Y = y;
			
					// Center stays at the first down point, so the rectangle grows symmetrically
					// around it. For example, down at (100,100) and pointer at (130,120) give
					// X=70, Y=80, Width=60, Height=40. The angle handles start at 0 and 359
					// degrees, a nearly full ellipse.
					m_PointArray[PieEditPoint.Resize].X	= x;
					m_PointArray[PieEditPoint.Resize].Y	= y;

					m_PointArray[PieEditPoint.BeginAngle] = GetPointOnCircle(0, m_PointArray[PieEditPoint.Center]);
					m_PointArray[PieEditPoint.EndAngle] = GetPointOnCircle(359, m_PointArray[PieEditPoint.Center]);

					m_rRect = CalculatePieSurroundRect();

					SetRect(m_rRect.X, m_rRect.Y, m_rRect.Width, m_rRect.Height);
					OnElementDescriptionChanged();
					control.Invalidate();
					bResult = false;
					break;
		
				case MessageType.MT_UP:
                    UpdateCenterNodes();
                    OnElementDescriptionChanged();
					control.Invalidate();
					bResult = true;
					break;

				case MessageType.MT_DOUBLEPOINT:
					DeletePoint( m_nPoints - 1 );
					control.Invalidate();
					bResult = true;
					break;
		
				case MessageType.MT_ABORTPOINT:
					// Abort only reports completion; nothing is rolled back.
					bResult = true;
					break;
				}

				control.Update();
				return bResult;
			}
			public override bool IsClicked( int x, int y )
			{
				// expand rect into an ellipse
				System.Drawing.Rectangle trueRect = GetRect(true, true, true);
				// Tests happen in the unrotated frame, in this order: rotation grip, center
				// handle, the whole member rectangle when selected, and otherwise the inside of
				// the ellipse. The begin and end angles play no part.
				System.Drawing.Rectangle fastRect = GetRect();
				x -= trueRect.X - fastRect.X;
				y -= trueRect.Y - fastRect.Y;

				m_rRect = CalculatePieSurroundRect();

                Point pRotated = new Point(x, y).RotatedAt(-this.GetAngle(), _pCenter);
                if (IsClickedIntoRotationGrip(m_rRect, pRotated))
					return true;

				//check if pCenter is clicked
                if (IsClickedIntoCenter(pRotated))
					return true;

				//ist eElem selected, so interessiert nur der Rahmen
				if (_bSelected)
                    return GetRect().Contains(pRotated);

				// A zero-height box falls back to a rectangle test, which also keeps the scaling
				// below from dividing by zero.
				if ((m_rRect.Bottom - m_rRect.Top) == 0)
				{
                    return m_rRect.Contains(pRotated);
				}
				else
				{
					// The y offset is scaled by width/height so the ellipse becomes a circle of
					// radius width/2. For example, box 0..100 by 0..50 and point (50,40) give
					// xUsed=0 and yUsed=(40-25)*100/50=30; 900 <= 2500, so the point is inside.
					long xUsed = pRotated.X - ((m_rRect.Right + m_rRect.Left) / 2);
                    long yUsed = pRotated.Y - ((m_rRect.Top + m_rRect.Bottom) / 2);
					long usedRadius = (m_rRect.Right - m_rRect.Left) / 2;
					yUsed = yUsed * (m_rRect.Right - m_rRect.Left) / (m_rRect.Bottom - m_rRect.Top);

					return ((xUsed * xUsed) + (yUsed * yUsed) > (usedRadius * usedRadius)) ? false : true;
				}
			}
			public override bool IsClickedToModify( int x, int y )
			{
				// Chooses the handle HandleMouse will move, with the click-to-handle offset in
				// _nXModify/_nYModify. It is reset first so a miss leaves no handle selected.
				_nModifyPoint = -1;

				// expand rect into an ellipse
				System.Drawing.Rectangle trueRect = GetRect(true, true, true);
				System.Drawing.Rectangle fastRect = GetRect();
				x -= trueRect.X - fastRect.X;
				y -= trueRect.Y - fastRect.Y;

                Point pRotated = new Point(x, y).RotatedAt(-this.GetAngle(), _pCenter);
                if (IsClickedIntoRotationGrip(CalculatePieSurroundRect(), pRotated))
                {
                    _nModifyPoint = PieEditPoint.Rotation;
                    return true;
                }
                else if(IsOnSelectionHandle(pRotated.X, pRotated.Y, out _nXModify, out _nYModify, out _nModifyPoint) == true)
				{
					return true; //WT_CROSS is set
				}
				else
				{
					// alt 1: Center of Pie
					long xUsed = pRotated.X - _pCenter.X;
                    long yUsed = pRotated.Y - _pCenter.Y;

					// A click within GetSelWidth of _pCenter selects the center. It is stored as
					// m_nPoints, one past the last index, which HandleMouse and GetModifyPoint
					// treat as moving _pCenter.
					if (xUsed * xUsed + yUsed * yUsed <= GetSelWidth() * GetSelWidth())
					{
						_nXModify = _pCenter.X - pRotated.X;
						_nYModify = _pCenter.Y - pRotated.Y;
                        _nModifyPoint = m_nPoints;
						
						return true; //WT_CROSS is set
					}

					_nXModify = 0;
					_nYModify = 0;
					return false;
				}
                
			}

			public override void PaintSelection( System.Drawing.Graphics g )
			{
				// Draws in the rotated frame: the Graphics state is saved, rotated around _pCenter
				// and restored at the end, so later drawing is unaffected. Edit squares are
				// painted only for Resize and the two angle handles here.
				if (!_bSelected)
					return;

                AssureSelectionPensAndBrushesSet();

                System.Drawing.Rectangle trueRect = GetRect(true, true, true);
				System.Drawing.Rectangle fastRect = GetRect();
				int xOffset = trueRect.X - fastRect.X;
				int yOffset = trueRect.Y - fastRect.Y;
				int nSelNeg = GetSelNeg();
				int nSelWidth = GetSelWidth();

                GraphicsState state = g.Save();
                g.RotateAtTransform(this.GetAngle(), _pCenter);

                Rectangle backedUpRect = this.GetRect();
                backedUpRect = WorkaroundForCDS_55042(backedUpRect);
                PaintSelectionRect(g, backedUpRect);
                
                PaintElementRotationGrip(g, backedUpRect);
                
                PaintEditPoint(g, xOffset, yOffset, nSelNeg, nSelWidth, PieEditPoint.Resize);
                PaintEditPoint(g, xOffset, yOffset, nSelNeg, nSelWidth, PieEditPoint.BeginAngle);
                PaintEditPoint(g, xOffset, yOffset, nSelNeg, nSelWidth, PieEditPoint.EndAngle);

                base.PaintSelection(g);

                g.Restore(state);
			}

            /// <summary>
            /// The left and top edges move out one pixel while the right and bottom edges stay put,
            /// so (10,10,20,20) becomes (9,9,21,21).
            /// </summary>
            private static Rectangle WorkaroundForCDS_55042(Rectangle rect)
            { // Make the backed-up rectangle "a little larger" to ensure it encloses the actual selection area.
                return new Rectangle(rect.Left - 1, rect.Top - 1, rect.Width + 1, rect.Height + 1); // CDS_55042: The element rect does not contain the rectangle that is selected - get gaps between selection and selected element at high zoom levels
            }

            private void PaintEditPoint(Graphics g, int xOffset, int yOffset, int nSelNeg, int nSelWidth, int iPoint)
            {// Paint little edit squares; allow for layering
                // Each square is an outer outline in the inverse pen, an inner outline inset by
                // one pixel in the normal pen, and a transparent fill over the outer area. The
                // first-selected element uses its own pen and brush set.
                Pen penSelectionInverse = _bFirstSelected ? _penFirstSelectionInverse : _penSelectionInverse;
                g.DrawRectangle(penSelectionInverse,
                    m_PointArray[iPoint].X - nSelNeg + xOffset,
                    m_PointArray[iPoint].Y - nSelNeg + yOffset, nSelWidth, nSelWidth);
 
                Pen penSelection = _bFirstSelected ? _penFirstSelection : _penSelection;
                g.DrawRectangle(penSelection,
                    m_PointArray[iPoint].X - nSelNeg + xOffset + 1,
                    m_PointArray[iPoint].Y - nSelNeg + yOffset + 1, nSelWidth - 2, nSelWidth - 2);
 
                Brush fillBrush = _bFirstSelected ? _brushFirstSelectionTransparent : _brushSelectionTransparent;
                g.FillRectangle(fillBrush,
                    m_PointArray[iPoint].X - nSelNeg + xOffset,
                    m_PointArray[iPoint].Y - nSelNeg + yOffset,
                    nSelWidth, nSelWidth);
            }

			protected override object DoCreatePositionInfoObject()
			{
				// Base data and pie data are captured together in one PositionInfoPie.
				var posInfoObj = new PositionInfoPie();
				FillPositionInfo(posInfoObj);
				return posInfoObj;
			}
			protected override void FillPositionInfo(object positionInfo)
			{
				// Base data is filled first. The cast throws for any object of a different type.
				base.FillPositionInfo(positionInfo);
				var posInfoObj = (PositionInfoPie)positionInfo;

				TypeSafeInteger tsiX			= new TypeSafeInteger(_vemX);
				TypeSafeInteger tsiY			= new TypeSafeInteger(_vemY);
				TypeSafeInteger tsiWidth    = new TypeSafeInteger(_vemWidth);
				TypeSafeInteger tsiHeight		= new TypeSafeInteger(_vemHeight);
				TypeSafeInteger tsiBeginAngle  = new TypeSafeInteger(_vemBeginAngle);
				TypeSafeInteger tsiEndAngle    = new TypeSafeInteger(_vemEndAngle);

				posInfoObj.Rectangle = new System.Drawing.Rectangle(tsiX.AsInt, tsiY.AsInt, tsiWidth.AsInt, tsiHeight.AsInt);
				posInfoObj.BeginAngle = tsiBeginAngle.AsInt;
				posInfoObj.EndAngle = tsiEndAngle.AsInt;
            }
			internal override void ApplyPositionInfoObject(object positionInfo)
			{
				// Order matters: rectangle and angles go to the members first, then Invalidate
				// derives the edit points and _pCenter from them.
				base.ApplyPositionInfoObject(positionInfo);
				var posInfoObj = (PositionInfoPie)positionInfo;
				SetRect(posInfoObj.Rectangle.X, posInfoObj.Rectangle.Y, posInfoObj.Rectangle.Width, posInfoObj.Rectangle.Height);
				SetBeginEndAngles(posInfoObj.BeginAngle, posInfoObj.EndAngle);
				this.Invalidate(InvalidationFlags.IF_ELEMMEMBER);
			}

			private void SetBeginEndAngles(int beginAngle, int endAngle)
			{
				// Writes only the members and property items; the edit points stay where they are
				// until Invalidate runs.
				TypeSafeInteger tsiBeginAngle = new TypeSafeInteger(_vemBeginAngle);
				TypeSafeInteger tsiEndAngle   = new TypeSafeInteger(_vemEndAngle);
				tsiBeginAngle.Assign(beginAngle);
                tsiEndAngle.Assign(endAngle);

                if (PiBegin     != null)	PiBegin.DataObject     = _vemBeginAngle.Value;
				if (PiEnd     != null)	PiEnd.DataObject     = _vemEndAngle.Value;

				OnElementDescriptionChanged();
			}

			/// <summary>
			/// Static, so shared by every pie. MT_DOWN and MT_UP reset it to false, and MT_MOVE
			/// skips point edits while it is true.
			/// </summary>
			private static bool s_bDelete = false;
			private bool IsOnSelectionHandle(int x, int y)
			{
				int nModifyX, nModifyY, nModifyPoint;
				return IsOnSelectionHandle(x, y, out nModifyX, out nModifyY, out nModifyPoint);
			}

			/// <summary>
			/// Each square spans from GetSelNeg before the point to GetSelPos after it. Points are
			/// checked in index order, and an unselected pie never matches.
			/// </summary>
			private bool IsOnSelectionHandle(int x, int y, out int nModifyX, out int nModifyY, out int nModifyPoint)
			{
				Point p = new Point(x,y);
				Rectangle r = Rectangle.Empty;

				nModifyX = nModifyY = 0;
				nModifyPoint = -1;

				if (!_bSelected)
					return false;
				
				for (int i=0; i < m_nPoints; i++)
				{
					r.X = m_PointArray[i].X - GetSelNeg();
					r.Y = m_PointArray[i].Y - GetSelNeg();
					r.Width = GetSelPos()+GetSelNeg();
					r.Height = GetSelPos()+GetSelNeg();
					if (r.Contains(p))
					{
						nModifyX = m_PointArray[i].X - x;
						nModifyY = m_PointArray[i].Y - y;
						nModifyPoint = i;
						return true;
					}
				}

				
				return false;
			}
			#region PropertyTree
			/// <summary>
			/// Each accessor looks up the property view item for one member. The result may be
			/// null, which is why every writer checks first.
			/// </summary>
			private IPropertyViewItem PiX
			{
				get
				{
					return GetPropertyViewItem(_vemX);
				}
			}
			private IPropertyViewItem PiY
			{
				get 
				{
					return GetPropertyViewItem(_vemY);
				}
			}
			private IPropertyViewItem PiWidth
			{
				get 
				{
					return GetPropertyViewItem(_vemWidth);
				}
			}
			private IPropertyViewItem PiHeight
			{
				get 
				{
					return GetPropertyViewItem(_vemHeight);
				}
			}
			private IPropertyViewItem PiBegin
			{
				get 
				{
					return GetPropertyViewItem(_vemBeginAngle);
				}
			}

			private IPropertyViewItem PiEnd
			{
				get 
				{
					return GetPropertyViewItem(_vemEndAngle);
				}
			}
			#endregion
            #region Nested private class PieEditPoint
            /// <summary>
            /// Indexes into m_PointArray, plus Rotation for the rotation grip. GetModifyCursor and
            /// HandleMouse also compare NumPointsInPie with _nModifyPoint as a center marker.
            /// </summary>
            private static class PieEditPoint
            {
                public const int Center = 0;
                public const int Resize = 1;
                public const int BeginAngle = 2;
                public const int EndAngle = 3;
                public const int Rotation = 4;
                public const int NumPointsInPie = 5;
            }
            #endregion
        }
	}
}
