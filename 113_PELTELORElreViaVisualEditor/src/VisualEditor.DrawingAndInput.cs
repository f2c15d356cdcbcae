/*
 * Draws the editor surface and turns keyboard, mouse and wheel input into editor actions. Painting
 * takes one of three paths: a best-fit online path that paints without scrolling or zoom, a
 * scrolled and zoomed online path, or an offline path that paints the element list, its selection
 * and any drag rectangle. When an online renderer is present, key input is queued under _eventLock
 * and run later on the primary thread by ExecuteKeyEvents. Without one, keys go to the single
 * selected element and to HandleEditKeyDown, which selects, opens text editing or moves elements
 * with undo. Mouse events always pass through the shared event queue in HandleMouseQueued.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using System.Reflection;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    public partial class VisualEditor : System.Windows.Forms.UserControl, IVisualEditor3
    {
        #region Drawing

        /// <summary>
        /// Any path that does not return early ends by drawing the zoom controls in untransformed
        /// control coordinates. If the matrices changed during this pass, it invalidates again, so
        /// the next pass paints with the new transform.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pea)
        {
            base.OnPaint(pea);

            Debug.Assert(pea != null);

            bool refreshMatrices;

            // In best-fit online mode the renderer fills the control directly. Auto-scroll is
            // switched off and no canvas transform is applied. The early return also skips the
            // zoom controls and the refreshMatrices handling below.
            if (OptionHelper.BestFit && _onlineRenderer != null && _onlineRenderer.Online)
            {
                if (this.AutoScroll == true)
                {
                    this.AutoScroll = false;
                }

                SetTargetFonts(_onlineRenderer);

                _onlineRenderer.Paint(pea.Graphics);

                return;
            }
            else
            {
                if (!this.AutoScroll)
                {
                    this.AutoScroll = true;
                }

                // UpdateMatrices must run before the transform is applied, because
                // _canvasToControl is read a few lines later and refreshMatrices drives both the
                // renderer size notice and the repaint at the end.
                UpdateMatrices(out refreshMatrices);

                System.Drawing.Rectangle onlineCurrentlyVisibleRect;
                onlineCurrentlyVisibleRect = DeriveOnlineCurrentlyVisibleRect();

                UpdateAutoScroll(onlineCurrentlyVisibleRect);

                Graphics grfx = pea.Graphics;
                // The caller's transform is saved so the finally block can restore it even if a
                // renderer throws. The zoom controls are drawn afterwards in plain control
                // coordinates.
                Matrix mtrxInitialState = grfx.Transform;

                try
                {
                    grfx.Transform = _canvasToControl;

                    if (_onlineRenderer != null && _onlineRenderer.Online)
                    {
                        // The renderer is told the visible canvas area only when the matrices
                        // changed or on the first paint. Otherwise it keeps the rectangle it
                        // already has.
                        if (refreshMatrices || _bFirstInvalidation)
                        {
                            _onlineRenderer.OnDisplaySizeChanged(onlineCurrentlyVisibleRect);

                            _bFirstInvalidation = false;
                        }

                        SetTargetFonts(_onlineRenderer);

                        _onlineRenderer.Paint(grfx);
                    }
                    else
                    {
                        if (CurrentVisualElemList != null)
                        {
                            // The union starts from an empty rectangle at (0,0), so contentSize
                            // always includes the origin. Elements at (-20,10,50,30) and
                            // (5,5,10,10) give X=-20 and Y=0. The width extension is kept, and the
                            // height extension is reset because nothing lies above 0.
                            Rectangle contentSize = new Rectangle();

							foreach (IVisualElem ve in CurrentVisualElemList)
							{
								Rectangle rc = new Rectangle();

                                // The two true flags are passed through as they stand, and the
                                // resulting rectangle feeds the content bounds used only for the
                                // top-left extension check.
                                ve.GetRect(ref rc, true, true);

                                contentSize = Rectangle.Union(contentSize, rc);
							}

                            if (contentSize.X >= 0)
                            {
                                _sizeExtensionTopLeft.Width = 0;
                            }

                            if (contentSize.Y >= 0)
                            {
                                _sizeExtensionTopLeft.Height = 0;
                            }
							
							PaintElementsOffline(grfx);


                            // Only lists that implement the extended interface get a chance to
                            // draw extra content. They draw over the elements and under the
                            // selection marks.
                            if (CurrentVisualElemList is IVisualElemList4)
                            {
                                ((IVisualElemList4)CurrentVisualElemList).DoAdditionalPainting(grfx);
                            }


                            CurrentVisualElemList.PaintSelection(grfx);
                        }

                        // The rubber-band rectangle is drawn last on the offline path, with both a
                        // black pen and a white pen. This keeps it on top of elements and
                        // selection.
                        _dragInfo.DrawSelectionRectangleIfNecessary(grfx, _penSelectionBlack, _penSelectionWhite);
                    }
                }
                finally
                {
                    // Reestablish any zoom changes made on the Graphics object.
                    grfx.Transform = mtrxInitialState;
                }
            }

            _zoomPainter.DrawZoomControls(pea.Graphics, this.Font, _fZoomFactor, this.ZoomButtonBounds);

            if (refreshMatrices)
            {
                if (_onlineRenderer != null)
                {
                    _onlineRenderer.HasScrolled();
                }

                this.Invalidate();
            }
        }        

        /// <summary>
        /// Turns the client area into canvas coordinates. AutoScrollPosition is negative when
        /// scrolled, so a view scrolled 100 pixels right gives X = 0 - (-100) = 100. When offline
        /// it returns Rectangle.Empty.
        /// </summary>
        private System.Drawing.Rectangle DeriveOnlineCurrentlyVisibleRect()
        {
            if (_onlineRenderer != null && _onlineRenderer.Online)
            {
                System.Drawing.Rectangle onlineCurrentlyVisibleRect;

                onlineCurrentlyVisibleRect = this.ClientRectangle;

                onlineCurrentlyVisibleRect.X = onlineCurrentlyVisibleRect.X - this.AutoScrollPosition.X;
                onlineCurrentlyVisibleRect.Y = onlineCurrentlyVisibleRect.Y - this.AutoScrollPosition.Y;

                return onlineCurrentlyVisibleRect;
            }

            return System.Drawing.Rectangle.Empty;
        }
		
        /// <summary>
        /// The wait cursor is shown only when the renderer asks for it. The finally block then sets
        /// Cursors.Default, not the cursor that was active before.
        /// </summary>
        private void PaintElementsOffline(Graphics grfx)
        {
            bool changedCursor = false;
            
            try
            {
                if (_offlineRenderer.ShowWaitCursor)
                {
                    changedCursor = true;
                    this.Cursor = Cursors.WaitCursor;
                }

                // The renderer is handed the current list on every paint, so a switched element
                // list is picked up without further wiring.
                _offlineRenderer.ElementsToPaint = CurrentVisualElemList;

                
                SetTargetFonts(_offlineRenderer);

                _offlineRenderer.Paint(grfx);
            }
            finally
            {
                if (changedCursor)
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }
        #endregion


        #region Events
        /// <summary>
        /// Returning true for every character and key makes WinForms deliver arrows, Tab and other
        /// navigation keys to this control instead of using them for focus movement.
        /// </summary>
        protected override bool IsInputChar(char c)
        {
            return true;
        }

        protected override bool IsInputKey(Keys key)
        {
            return true;
        }

        /// <summary>
        /// Exceptions are logged to the message storage and not rethrown, so a failing handler does
        /// not tear down the message loop.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
			try
			{
                base.OnKeyUp(e);

                // Key-up passes KeyData, which carries the modifier flags combined with the key.
                // Key-down below passes only KeyCode.
                HandleKeyQueued(false, e.KeyData, e.Modifiers);
			}
			catch (Exception ex)
			{
				SystemInstances.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during KeyUp: " + ex.ToString()));
			}
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
			try
			{
                base.OnKeyDown(e);

                HandleKeyQueued(true, e.KeyCode, e.Modifiers);
			}
			catch (Exception ex)
			{
				SystemInstances.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during KeyDown: " + ex.ToString()));
			}
        }

        /// <summary>
        /// Characters are handled only when an online renderer exists. They are enqueued under the
        /// lock and run later on the primary thread. Offline, key presses do nothing here, and the
        /// base handler is not called on either path.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
			try
			{
				if (_onlineRenderer != null)
				{
					lock (_eventLock)
					{
						_eventQueue.EnqueueKeyCharEvent(e.KeyChar);
					}

					SystemInstances.Engine.InvokeInPrimaryThread(new VoidDelegate(ExecuteKeyEvents), null, true);
					
					return;
				}
			}
			catch(Exception ex)
			{
				SystemInstances.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during KeyPress: " + ex.ToString()));
			}
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            Point mousePosition = this.PointToClient(Control.MousePosition);

            if (this.ZoomButtonBounds.Contains(mousePosition))
            {
                _zoomContextMenu.Show(this, mousePosition);
            }
        }
        #endregion


        /// <summary>
        /// Runs on the primary thread through InvokeInPrimaryThread. If the queue is already
        /// executing, it returns at once, so a nested invocation does not start a second pass over
        /// the queue.
        /// </summary>
        private void ExecuteKeyEvents()
        {
			try
			{
				if (_eventQueue.Executing)
				{
					return;
				}

				_eventQueue.ExecuteAll(this);
			}
			catch(Exception e)
			{
				SystemInstances.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during ExecuteKeyEvents: " + e.ToString()));
			}
		}

		/// <summary>
		/// Returns true when the key was consumed. With an online renderer, keys are queued only
		/// while KeyboardUsageActive is set; otherwise it returns false. Offline, key-up returns
		/// false after the element has seen it.
		/// </summary>
		private bool HandleKeyQueued(bool bDown, Keys key, Keys modifiers)
		{
			if (_onlineRenderer != null)
			{
				if (KeyboardUsageActive)
				{
					lock (_eventLock)
					{
						_eventQueue.EnqueueKeyEvent(bDown, key, modifiers);
					}

					SystemInstances.Engine.InvokeInPrimaryThread(new VoidDelegate(ExecuteKeyEvents), null, true);
					
					return true;
				}
			}
            else
            {
			    IVisualElemList ve = CurrentVisualElemList;
			    if (ve != null)
			    {
				    // Raw key events go to an element only when exactly one is selected and it
				    // implements IVisualElem8. The last recorded mouse position is passed along
				    // with the key.
				    IVisualElem[] arSelected = ve.SelectedElements;
				    if (arSelected.Length == 1 && arSelected[0] is IVisualElem8)
				    {
					    IVisualElem8 ve8 = (IVisualElem8)arSelected[0];
					    ve8.HandleKeyboardEvent(bDown, key, modifiers, _iLastMouseX, _iLastMouseY);
				    }
			    }

                if(bDown)
                {
				    HandleEditKeyDown(key, (modifiers & Keys.Shift)!=0, (modifiers & Keys.Control)!=0);

				    return true;
                }
            }
			return false;
		}

        /// <summary>
        /// Nothing follows the switch, so break and return end the method in the same way. Keys
        /// without a case are ignored.
        /// </summary>
        void HandleEditKeyDown(Keys key, bool bShift, bool bCtrl)
        {
			switch(key)
			{
                case Keys.Space:
				    IVisualElemList ve = CurrentVisualElemList;
				    // Space does nothing when the list is empty or Shift is held, and Ctrl+Space
				    // is ignored as well.
				    if (ve.Count == 0 || bShift)
					    break;
				    if (bCtrl)
					    return;
				    IVisualElem[] arSelected = ve.SelectedElements;
				    if (arSelected.Length == 1)
				    {
					    // _veEdit is set for any single selection, but the text editor opens only
					    // for elements that report text support.
					    _veEdit = arSelected[0];
					    if (_veEdit is IVisualElem8 && ((IVisualElem8)_veEdit).SupportsText())
						    OpenEdit();
				    }

                    return;

                case Keys.Tab:
                    IVisualElemList veList = CurrentVisualElemList;
                    if (veList.Count == 0)
                        break;
                    if (bCtrl)
                        return;

                    // aktuell selektiertes Element ermitteln
                    IVisualElem[] arrSelected = veList.SelectedElements;
                    // The index stays -1 when nothing is selected or several elements are
                    // selected. SelectNextElement then starts from that index, with the Shift
                    // state passed along.
                    int iIndex = -1;
                    if (arrSelected.Length == 1)
                    {
                        iIndex = this.FindElementIndex(arrSelected[0] as IVisualElem);
                    }

                    int iIndexSel = this.SelectNextElement(veList, iIndex, bShift);

                    // If the selection did not change, the property view and the repaint are
                    // skipped.
                    if (iIndexSel == iIndex)
                        break;

                    UpdatePropertyView();
                    this.Invalidate();
                    return;

                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    int offX = 0;
                    int offY = 0;
                    // Arrow keys move by one pixel, or by the grid size when the grid is active
                    // and larger than 1. With grid size 10, Shift+Right gives offX = 10 *
                    // KEYOFFSET_BIGSTEP.
                    int stepSize = 1; // Standard: pixel wise
                    bool bGridActive = OptionHelper.GridActive;
                    int gridSize = OptionHelper.GridSize;
                    if (bGridActive && gridSize > 1)
                        stepSize = gridSize;
                    switch(key)
                    {
                        case Keys.Up: offY -= stepSize; break;
                        case Keys.Down: offY += stepSize; break;
                        case Keys.Left: offX -= stepSize; break;
                        case Keys.Right: offX += stepSize; break;
                    }

                    if (bShift)
                    {
                        offX *= KEYOFFSET_BIGSTEP;
                        offY *= KEYOFFSET_BIGSTEP;
                    }

                    // Nothing moves when GetObjectToModify returns null.
                    if (GetObjectToModify() == null)
                        return;

                    // GetGridOffset may adjust the offsets by reference, so the values used for
                    // the move and for the undo entries are the adjusted ones.
                    GetGridOffset(ref offX, ref offY);

                    // The selection is moved first, with MessageType.MouseUp passed as the message
                    // type. The undo entries below are then built from the rectangles after the
                    // move.
                    OffsetSelectionInElementList(offX, offY, MessageType.MouseUp);

			        IVisualElem[] arElements = CurrentVisualElemList.SelectedElements;

                    // One undo action per selected element, in the order of SelectedElements. An
                    // element now at X=50 after offX=10 is recorded as moving from 40 to 50.
                    IUndoableAction[] ar = new IUndoableAction[arElements.Length];
                    int n = 0;
                    MoveVisualElemAction moveAction = null;
                    foreach (IVisualElem veCur in arElements)
                    {
                        Rectangle rc = new Rectangle();
                        veCur.GetRect(ref rc, true, false);
                        // The rectangle is read after OffsetSelectionInElementList has run, so
                        // the action is built from that rectangle minus the offset to the rectangle.
                        moveAction = new MoveVisualElemAction(this, this.FindElementId(veCur), new Point(rc.X - offX, rc.Y - offY), new Point(rc.X, rc.Y));
                        ar[n++] = moveAction;
                    }

                    // All move actions are handed over together as one array, along with a false
                    // flag.
                    this.PerformUndoActions(ar, false);

                    this.UpdatePropertyView();
                    this.Invalidate();
                    return;
            }
        }

		/// <summary>
		/// The whole call runs under _eventLock. While the queue is executing, only down, up and
		/// move events are enqueued, with a flag for whether an online renderer exists.
		/// Double-click, context menu and end-of-context-menu events still go straight to
		/// ExecuteAllWithMouseEvent.
		/// </summary>
		private void HandleMouseQueued(MessageType mtType, int xIn, int yIn)
		{
			lock (_eventLock)
			{
				if (_eventQueue.Executing)
				{
					switch(mtType)
					{
						case MessageType.MouseDown:
						case MessageType.MouseUp:
						case MessageType.MouseMove:
							_eventQueue.EnqueueMouseEvent(mtType, xIn, yIn, _onlineRenderer != null);
							return;
					}
				}

				_eventQueue.ExecuteAllWithMouseEvent(this, mtType, xIn, yIn);
			}
		}

        #region Mouse event handling

        protected override void OnMouseDoubleClick(MouseEventArgs mea)
        {
			try
			{
                switch(mea.Button)
                {
                    case MouseButtons.Left:
					    // Only left-button double-clicks reach the event queue. Other buttons fall
					    // through to the base call.
					    HandleMouseQueued(MessageType.MouseDoubleClick, mea.X, mea.Y);
                        break;
                }

                base.OnMouseDown(mea);
			}
			catch(Exception e)
			{
				SystemInstances.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during MouseDoubleClick: " + e.ToString()));
			}
		}

		protected override void OnMouseDown(MouseEventArgs mea)
		{
			try
			{
                switch (mea.Button)
                {
                    case MouseButtons.Left:			
					    // For the left button, the queue sees the press before the base handler
					    // raises MouseDown.
					    HandleMouseQueued(MessageType.MouseDown, mea.X, mea.Y);
                        base.OnMouseDown(mea);
                        break;

                    case MouseButtons.Right:
                        // For the right button, the base handler runs first. Then the queue gets a
                        // ContextMenu event, and the frame shows its context menu at the click
                        // point in control coordinates.
                        base.OnMouseDown(mea);
                        HandleMouseQueued(MessageType.ContextMenu, mea.X, mea.Y);
				        IEditorFrame frm = SystemInstances.Engine.Frame;
				        frm.DisplayContextMenu( Guid.Empty, null, null, this, new Point(mea.X, mea.Y) );
                        break;

                    default:
                        base.OnMouseDown(mea);
                        break;
                }
			}
			catch(Exception e)
			{
				SystemInstances.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during MouseDown: " + e.ToString()));
			}
		}

		protected override void OnMouseMove(MouseEventArgs mea)
		{
			try
			{
				// The last mouse position is recorded only after the move has been processed.
				// HandleKeyQueued later passes it to the selected element with keyboard events.
				HandleMouseQueued(MessageType.MouseMove, mea.X, mea.Y);

                base.OnMouseMove(mea);

                _iLastMouseX = mea.X;
                _iLastMouseY = mea.Y;
			}
			catch(Exception e)
			{
				SystemInstances.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during MouseMove: " + e.ToString()));
			}
		}

		protected override void OnMouseUp(MouseEventArgs mea)
		{
			try
			{
                // Left release ends a press or drag, and right release sends EndContextMenu. Other
                // buttons only reach the base handler.
                switch (mea.Button)
                {
                    case MouseButtons.Left:
                        HandleMouseQueued(MessageType.MouseUp, mea.X, mea.Y);
                        break;

                    case MouseButtons.Right:
                        HandleMouseQueued(MessageType.EndContextMenu, mea.X, mea.Y);
                        break;
                }

                base.OnMouseUp(mea);
			}
			catch(Exception e)
			{
				SystemInstances.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during MouseUp: " + e.ToString()));
			}
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            bool control = (Control.ModifierKeys & Keys.Control) != 0;

            // Ctrl+wheel zooms, and the base handler is not called, so the view does not scroll at
            // the same time. Without Ctrl the wheel scrolls as usual.
            if (control)
            {
                ZoomDirection zoomDirection = GetZoomDirection(e);

                ZoomByMouseWheel(zoomDirection);
            }
            else
            {
                base.OnMouseWheel(e);
            }
        }

        private void ZoomByMouseWheel(ZoomDirection zoomDirection)
        {
            // The zoom is rounded to one decimal before the limit checks, so float drift such as
            // 0.3999 compares as 0.4. For example, 3.96 rounds to 4.0 and is not increased
            // further.
            double currentZoom = Math.Round(this.ZoomFactor, 1);

            switch (zoomDirection)
            {
                case ZoomDirection.In:

                    if (currentZoom < 4)
                    {
                        this.ZoomFactor += 0.1f;
                    }

                    break;

                case ZoomDirection.Out:

                    if (currentZoom > 0.1)
                    {
                        this.ZoomFactor -= 0.1f;
                    }

                    break;
            }

            // After a step, the value is clamped to the range 0.1 to 4. A zoom of 3.92 rounds to
            // 3.9, steps to 4.02 and is cut back to 4. The clamp also runs for ZoomDirection.Stop.
            if (this.ZoomFactor > 4)
            {
                this.ZoomFactor = 4;
            }

            if (this.ZoomFactor < 0.1)
            {
                this.ZoomFactor = 0.1f;
            }
        }

        private ZoomDirection GetZoomDirection(MouseEventArgs e)
        {
            // Only the sign of the wheel delta counts. Any negative delta zooms out, any positive
            // delta zooms in, and zero gives Stop.
            if (Math.Sign(e.Delta) < 0)
            {
                return ZoomDirection.Out;
            }
            else if (Math.Sign(e.Delta) > 0)
            {
                return ZoomDirection.In;
            }

            return ZoomDirection.Stop;
        }
        
		#endregion

        /// <summary>
        /// Walks from the edited object's stub up through its parents until a stub whose type
        /// implements IDeviceObject is found. The edited object itself can match. If the root is
        /// reached without a match, it returns null.
        /// </summary>
        internal IMetaObjectStub GetOwningDevice()
        {
            Debug.Assert(_metaObject != null);

            IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
            while (!typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) && mos.ParentObjectGuid != Guid.Empty)
                mos = SystemInstances.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, mos.ParentObjectGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                return mos;
            else
                return null;
        }

        /// <summary>
        /// Builds a new constraint array on each read and returns null when no provider is set.
        /// Reading the property also fills the three element-name tables as a side effect, rather
        /// than returning those names.
        /// </summary>
        private IVisualElemTargetConstraint[] TargetConstraints
        {
            get
            {
                if (_targetConstraintsProvider != null)
                {
                    List<IVisualElemTargetConstraint> constraints = new List<IVisualElemTargetConstraint>();

                    string strInteriorRotationElements = _targetConstraintsProvider.InteriorRotationElements;
                    // The interior rotation constraint is the only one created here with the
                    // Exclusive flag. It carries the provider's element list as its string.
                    if (!String.IsNullOrEmpty(strInteriorRotationElements))
                        constraints.Add(new VisualElemTargetConstraint("RotateInteriorBy", null, strInteriorRotationElements, VisualElemTargetContraintFlags.Exclusive, true));

                    // extended properties
                    if (_targetConstraintsProvider is IAvailableTargetConstraintsProvider2)
                    {
                        IAvailableTargetConstraintsProvider2 tcp2 = _targetConstraintsProvider as IAvailableTargetConstraintsProvider2;

                        IVisualTargetFonts vtfTargetFonts = tcp2.TargetFonts;
                        // Fonts and colors are added only when their arrays are non-empty. The
                        // colors constraint carries the Colors value even though the check is on
                        // TargetColors.
                        if (vtfTargetFonts != null && vtfTargetFonts.TargetFonts != null && vtfTargetFonts.TargetFonts.Length > 0)
                            constraints.Add(new VisualElemTargetConstraint("TargetFonts", vtfTargetFonts, string.Empty, VisualElemTargetContraintFlags.None, true));

                        IVisualTargetColors vcTargetColors = tcp2.TargetColors;
                        if (vcTargetColors != null && vcTargetColors.TargetColors != null && vcTargetColors.TargetColors.Length > 0)
                            constraints.Add(new VisualElemTargetConstraint("TargetColors", vcTargetColors.Colors, string.Empty, VisualElemTargetContraintFlags.None, true));

                        string theAvailableTargetVisualElements = tcp2.AvailableTargetVisualElements;
                        if (!String.IsNullOrEmpty(theAvailableTargetVisualElements))
                        {
                            // The lists are split on '|' and each part becomes a key with a null
                            // value. "A|B" adds "A" and "B", and "A||B" also adds an empty string,
                            // because Split keeps empty entries.
                            string[] split = theAvailableTargetVisualElements.Split(new char[] { '|' });
                            foreach(string split2 in split)
                                _htAvailableTargetVisualElements.Add(split2, null);
                        }

                        string theNotAvailableTargetVisualElements = tcp2.NotAvailableTargetVisualElements;
                        if (!String.IsNullOrEmpty(theNotAvailableTargetVisualElements))
                        {
                            string[] split = theNotAvailableTargetVisualElements.Split(new char[] { '|' });
                            foreach(string split2 in split)
                                _htNotAvailableTargetVisualElements.Add(split2, null);
                        }

                        string theInverseAvailableTargetVisualElements = string.Empty;

                        // Each of the newer provider interfaces is tested separately. An older
                        // provider simply leaves the inverse list empty and gradient fill off.
                        if (tcp2 is IAvailableTargetConstraintsProvider3)
                            theInverseAvailableTargetVisualElements = ((IAvailableTargetConstraintsProvider3)tcp2).InverseAvailableTargetVisualElements;

                        if (!String.IsNullOrEmpty(theInverseAvailableTargetVisualElements))
                        {
                            string[] split = theInverseAvailableTargetVisualElements.Split(new char[] { '|' });
                            foreach(string split2 in split)
                                _htInverseAvailableTargetVisualElements.Add(split2, null);
                        }

                        bool theSupportGradientFill = false;

                        if (tcp2 is IAvailableTargetConstraintsProvider4)
                            theSupportGradientFill = ((IAvailableTargetConstraintsProvider4)tcp2).SupportGradientFill;

                        if (theSupportGradientFill)
                            constraints.Add(new VisualElemTargetConstraint("SupportGradientFill", null, string.Empty, VisualElemTargetContraintFlags.None, true));

                        bool supportButtonImagePosition = false;

                        // The button image position constraint is added whenever the provider
                        // implements the fifth interface, and the flag's value travels with it.
                        // This differs from gradient fill, which is added only when true.
                        if (tcp2 is IAvailableTargetConstraintsProvider5)
                        {
                            supportButtonImagePosition = ((IAvailableTargetConstraintsProvider5)tcp2).SupportButtonImagePosition;

                            constraints.Add(new VisualElemTargetConstraint("SupportButtonImagePosition", supportButtonImagePosition, string.Empty, VisualElemTargetContraintFlags.None, true));
                        }
                    }

                    return constraints.ToArray();
                }

                return null;
            }
        }
    }
}
