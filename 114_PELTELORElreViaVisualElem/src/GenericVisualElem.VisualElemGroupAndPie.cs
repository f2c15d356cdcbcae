/*
 * Holds the shared editing behaviour of visual elements: resize handles on a rectangle, grid
 * snapping, choosing a cursor from the pointer position, placing an in-place text edit area, and
 * painting a selected element's center marker. The center lives in _pCenter and is mirrored into
 * the m_StaticCenter.iX/iY members and their property view items. UpdateCenterNodes writes the
 * center out to them, and UpdateCenter reads it back. A nested element's absolute position is
 * found by adding each ancestor group's location in turn. VisualGroupElem forwards ownership and
 * update calls to the owner's nested elements, and VisualPie binds its angle, position and center
 * members and lays out its edit points.
 */
using System;
using System.Collections;
using System.Linq;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem.VisualArea;

namespace PELTELOR.ElreVia.VisualElem
{
	public partial class GenericVisualElem : GenericObject2, IVisualElem20, IVisualElem19, IVisualElem18, IVisualElem17, IVisualElem16, IVisualElem15, IVisualElem14, IVisualElem13, IVisualElem12, IVisualElem11, IVisualElem10, IVisualElem9, IVisualElem8, IVisualElem7, IVisualElem6, IVisualElem5, IVisualElem4, IVisualElem3, IVisualElem2, IVisualElem, IGenericObject, IArchivable, ICloneable, IComparable, IVisualElemMemberProvider, IVisualElemSpecialPainting, IVisualElemUndoRedo
	{
		internal abstract partial class VisualElem
		{
			/// <summary>
			/// Numbering of the rectangle handles, clockwise from TopLeft. MirrorModifyPoint works
			/// on the raw integers (0 TopLeft, 2 TopRight, 4 BottomRight, 6 BottomLeft, and so on),
			/// so reordering these members breaks handle mirroring.
			/// </summary>
			public enum RectEditPoint
			{
				TopLeft,
				Top,
				TopRight,
				Right,
				BottomRight,
				Bottom,
				BottomLeft,
				Left,
				RotationGrip,
				NumPointsInRect
			}

			protected static System.Drawing.Point s_pLast = System.Drawing.Point.Empty;

			/// <summary>
			/// Cache behind RotatedCrossCursor. Because it is static, the cursor is loaded once and
			/// shared by every element.
			/// </summary>
			private static System.Windows.Forms.Cursor s_RotatedCrossCursor = null;



			/// <summary>
			/// Builds the selection pens and brushes on first use and then returns early.
			/// _penFirstSelection serves as the "already built" flag, so every field must be
			/// assigned before a later call can return early. Colors come from the active style
			/// when it defines them. Otherwise the selection color is black, the first-selection
			/// color is blue, and both inverse colors stay white.
			/// </summary>
			protected void AssureSelectionPensAndBrushesSet()
			{
				if (_penFirstSelection != null)
				{
					return;
				}
				System.Drawing.Color selectionColor = System.Drawing.Color.Empty;
				System.Drawing.Color firstSelectionColor = System.Drawing.Color.Empty;
				System.Drawing.Color inverseColor = System.Drawing.Color.White;
				System.Drawing.Color firstInverseColor = System.Drawing.Color.White;
				if (_owner._EditorContext.CurrentlyActiveStyle != null)
				{
					VisualStyles.IVisualizationStyleEntry value = null;
					_owner._EditorContext.CurrentlyActiveStyle.TryGetEntry("Visualization-Offline-Selection-Color", out value);
					if (value != null && value.Type == VisualStyles.VisualizationStyleEntryType.Color)
					{
						selectionColor = (System.Drawing.Color)value.Value;
					}
					value = null;
					_owner._EditorContext.CurrentlyActiveStyle.TryGetEntry("Visualization-Offline-First-Selection-Color", out value);
					if (value != null && value.Type == VisualStyles.VisualizationStyleEntryType.Color)
					{
						firstSelectionColor = (System.Drawing.Color)value.Value;
					}
				}
				if (selectionColor != System.Drawing.Color.Empty)
				{
					_brushSelection = new System.Drawing.SolidBrush(selectionColor);
					// The transparent variant keeps the RGB of the selection color with alpha 128,
					// roughly half opacity.
					_brushSelectionTransparent = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(128, selectionColor.R, selectionColor.G, selectionColor.B));
					// Inverts every channel and then forces the alpha byte to 255, so the outline
					// is the opaque complement of the selection color. For example, RGB
					// (0,120,215) becomes (255,135,40).
					int inverseArgb = ~selectionColor.ToArgb();
					inverseArgb |= -16777216;
					inverseColor = System.Drawing.Color.FromArgb(inverseArgb);
				}
				if (firstSelectionColor != System.Drawing.Color.Empty)
				{
					_brushFirstSelection = new System.Drawing.SolidBrush(firstSelectionColor);
					_brushFirstSelectionTransparent = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(128, firstSelectionColor.R, firstSelectionColor.G, firstSelectionColor.B));
					int inverseArgb = ~firstSelectionColor.ToArgb();
					inverseArgb |= -16777216;
					firstInverseColor = System.Drawing.Color.FromArgb(inverseArgb);
				}
				if (selectionColor == System.Drawing.Color.Empty)
				{
					_brushSelection = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
					_brushSelectionTransparent = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(128, System.Drawing.Color.Black.R, System.Drawing.Color.Black.G, System.Drawing.Color.Black.B));
				}
				_penSelection = new System.Drawing.Pen(_brushSelection, _nPenWidth);
				if (firstSelectionColor == System.Drawing.Color.Empty)
				{
					_brushFirstSelection = new System.Drawing.SolidBrush(System.Drawing.Color.Blue);
					_brushFirstSelectionTransparent = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(128, System.Drawing.Color.Blue.R, System.Drawing.Color.Blue.G, System.Drawing.Color.Blue.B));
				}
				_penFirstSelection = new System.Drawing.Pen(_brushFirstSelection, _nPenWidth);
				_penSelectionInverse = new System.Drawing.Pen(new System.Drawing.SolidBrush(inverseColor), _nPenWidth);
				_penFirstSelectionInverse = new System.Drawing.Pen(new System.Drawing.SolidBrush(firstInverseColor), _nPenWidth);
				// _pen shares the selection brush, so it draws in the same color as _penSelection.
				_pen = new System.Drawing.Pen(_brushSelection, _nPenWidth);
			}

			/// <summary>
			/// Snaps x and y independently to the nearest grid line when the grid is active and
			/// larger than one pixel. A value exactly halfway between two lines snaps toward zero.
			/// </summary>
			protected virtual void GetNextGridPoint(ref int x, ref int y)
			{
				bool gridActive = OptionHelper.GridActive;
				int gridSize = OptionHelper.GridSize;
				if (gridActive && gridSize > 1)
				{
					// Integer division truncates toward zero, so for positive x this is the line
					// below x, and for negative x it is the line above x (closer to zero). For
					// example, with size 10, x=17 gives 10 and x=-17 gives -10.
					int gridLine = x / gridSize * gridSize;
					if (x > 0)
					{
						// Compares the distance to the lower line with the distance to the upper
						// line. With size 10, x=17 has distances 7 and 3 and snaps to 20, while
						// x=15 ties at 5 and stays at 10.
						if (x - gridLine > gridLine + gridSize - x)
						{
							x = gridLine + gridSize;
						}
						else
						{
							x = gridLine;
						}
					}
					else if (x - gridLine < gridLine - gridSize - x)
					{
						x = gridLine - gridSize;
					}
					else
					{
						x = gridLine;
					}
					gridLine = y / gridSize * gridSize;
					if (y > 0)
					{
						if (y - gridLine > gridLine + gridSize - y)
						{
							y = gridLine + gridSize;
						}
						else
						{
							y = gridLine;
						}
					}
					else if (y - gridLine < gridLine - gridSize - y)
					{
						y = gridLine - gridSize;
					}
					else
					{
						y = gridLine;
					}
				}
			}

			/// <summary>
			/// Scans the element's type nodes for a top-level "m_StaticCenter" path to decide
			/// whether the element has an editable center. Only when it is found are the center
			/// members bound. With bInitCenter the center is first recomputed from the rectangle
			/// and written to the members. UpdateCenter then reloads _pCenter from the members.
			/// When it is not found, the previously bound center members are left untouched.
			/// </summary>
			internal void DetermineHasStaticCenter(GenericVisualElem owner, bool bInitCenter)
			{
				string staticCenterPath = "m_StaticCenter";
				bool found = false;
				ITypeNode[] typeNodes = owner.OriginalDescriptionTree.TypeNodes;
				if (typeNodes != null)
				{
					int nodeCount = typeNodes.Length;
					int nodeIndex = 0;
					while (!found && nodeIndex < nodeCount)
					{
						if (staticCenterPath.Equals(typeNodes[nodeIndex].CompletePath))
						{
							found = true;
						}
						else
						{
							nodeIndex++;
						}
					}
				}
				_bHasStaticCenter = found;
				if (found)
				{
					_vemCenterX = owner.GetVisualElemMember("m_StaticCenter.iX", true, 0);
					_vemCenterY = owner.GetVisualElemMember("m_StaticCenter.iY", true, 0);
					if (bInitCenter)
					{
						CalculateRectCenter(ref _pCenter, GetRect());
					}
					UpdateCenter();
				}
			}

			/// <summary>
			/// Index of the handle being dragged, using RectEditPoint numbering. MirrorModifyPoint
			/// rewrites it when the rectangle flips.
			/// </summary>
			internal int TheModifyPoint
			{
				get
				{
					return _nModifyPoint;
				}
				set
				{
					_nModifyPoint = value;
				}
			}

			/// <summary>
			/// The base ignores the value. Group elements override this to pass it on to their
			/// children.
			/// </summary>
			internal virtual Guid OwningObjectGuid
			{
				set
				{
				}
			}

			internal virtual void Update(VisualUpdateFlags updateFlags)
			{
			}

			internal virtual bool IsToUpdate(VisualUpdateFlags updateFlags)
			{
				return false;
			}

			/// <summary>
			/// The base has no children and discards assignments. VisualGroupElem stores them on
			/// the owner instead.
			/// </summary>
			internal virtual IVisualElem[] NestedElements
			{
				get
				{
					return null;
				}
				set
				{
				}
			}

			/// <summary>
			/// Turns a rectangle with negative width or height into the same area with positive
			/// size. For example, X=50, Width=-20 becomes X=30, Width=20.
			/// </summary>
			public static void NormalizeRect(ref System.Drawing.Rectangle rect)
			{
				if (rect.Width < 0)
				{
					rect.X += rect.Width;
					rect.Width *= -1;
				}
				if (rect.Height < 0)
				{
					rect.Y += rect.Height;
					rect.Height *= -1;
				}
			}

			public virtual System.Drawing.Rectangle GetRect(bool bOriginal, bool bNormalize)
			{
				return this.GetRect(bOriginal, bNormalize, false);
			}

			/// <summary>
			/// The rectangle comes from GetRect(). With bAbsolutePosition and a parent group, it is
			/// shifted by the locations of every ancestor. Normalizing happens after the shift.
			/// </summary>
			public virtual System.Drawing.Rectangle GetRect(bool bOriginal, bool bNormalize, bool bAbsolutePosition)
			{
				System.Drawing.Rectangle rect = this.GetRect();
				if (bAbsolutePosition && _owner.NestedElementParent != null)
				{
					this.CalculateAbsolutePositionOfNestedElement(ref rect, (GenericVisualElem)_owner.NestedElementParent);
				}
				if (bNormalize)
				{
					VisualElem.NormalizeRect(ref rect);
				}
				return rect;
			}

			public virtual System.Drawing.Rectangle GetSurroundingRect()
			{
				return this.GetRect();
			}

			/// <summary>
			/// Returns an empty array, not null, when either center member is unbound, so callers
			/// can iterate without a null check.
			/// </summary>
			public IVisualElemMember[] GetCenterMembers()
			{
				IVisualElemMember[] result;
				if (this._vemCenterX != null && this._vemCenterY != null)
				{
					result = new IVisualElemMember[]
					{
						this._vemCenterX,
						this._vemCenterY
					};
				}
				else
				{
					result = new IVisualElemMember[0];
				}
				return result;
			}

			/// <summary>
			/// The base element consumes no mouse input. It reports the message as unprocessed and
			/// offers no undoable actions.
			/// </summary>
			public virtual IUndoableAction[] HandleMouse(System.Windows.Forms.Control control, MessageType mtType, int x, int y, ref bool bProcessed)
			{
				bProcessed = false;
				return null;
			}

			internal virtual void HandleKeyboardEvent(bool bDown, System.Windows.Forms.Keys key, System.Windows.Forms.Keys modifiers, int iMouseX, int iMouseY)
			{
			}

			public bool Selected
			{
				get
				{
					return _bSelected;
				}
				set
				{
					_bSelected = value;
				}
			}

			public bool FirstSelected
			{
				get
				{
					return _bFirstSelected;
				}
				set
				{
					_bFirstSelected = value;
				}
			}

			/// <summary>
			/// Looks up the property grid item that shows the member, by the member's id. It
			/// returns null when no node exists, but throws when the member itself is null.
			/// </summary>
			protected IPropertyViewItem GetPropertyViewItem(IVisualElemMember vem)
			{
				if (vem == null)
				{
					throw new ArgumentNullException("vem");
				}
				IPropertyViewNode propertyViewNode = _owner.GetPropertyViewNode(vem.Id);
				IPropertyViewItem result;
				if (propertyViewNode == null)
				{
					result = null;
				}
				else
				{
					result = propertyViewNode.Item;
				}
				return result;
			}

			public System.Drawing.Point Center
			{
				get
				{
					return _pCenter;
				}
			}

			public virtual void UpdateRectCenter()
			{
				CalculateRectCenter(ref _pCenter, GetRect());
			}

			/// <summary>
			/// Computes the center of the current rectangle with truncating halves and then pushes
			/// _pCenter, not pCenter, into the center members. The pushed value only matches when
			/// the caller passes _pCenter.
			/// </summary>
			public virtual void CalculateCenter(ref System.Drawing.Point pCenter)
			{
				System.Drawing.Rectangle rect = this.GetRect();
				pCenter.X = rect.X + rect.Width / 2;
				pCenter.Y = rect.Y + rect.Height / 2;
				this.UpdateCenterNodes();
			}

			/// <summary>
			/// Skips rectangles where X, Y, Width and Height are all zero, leaving the previous
			/// center. For example, (10,20,101,51) gives (60,45), because the halves truncate.
			/// </summary>
			public void CalculateRectCenter(ref System.Drawing.Point pCenter, System.Drawing.Rectangle rectNew)
			{
				if (!rectNew.IsEmpty)
				{
					pCenter.X = rectNew.X + rectNew.Width / 2;
					pCenter.Y = rectNew.Y + rectNew.Height / 2;
					this.UpdateCenterNodes();
				}
			}

			/// <summary>
			/// Returns the top y of a text block of height iHeight. The alignment match ignores
			/// case. "BOTTOM" leaves a 5-pixel bottom margin, "VCENTER" centers the block, and any
			/// other value, including null, is treated as top with a 5-pixel margin.
			/// </summary>
			private int GetYPos(string stAlignment, int iYOffset, int iHeight, System.Drawing.Rectangle rect)
			{
				int result;
				if (string.Compare(stAlignment, "BOTTOM", true) == 0)
				{
					result = iYOffset + rect.Height - iHeight - 5;
				}
				else
				{
					if (string.Compare(stAlignment, "VCENTER", true) == 0)
					{
						result = iYOffset + (rect.Height - iHeight) / 2;
					}
					else
					{
						result = iYOffset + 5;
					}
				}
				return result;
			}

			/// <summary>
			/// Adds the location of groupElem, then recurses through that group's own parent, so
			/// the offsets of all enclosing groups add up. The recursion ends at a group with no
			/// parent.
			/// </summary>
			protected void CalculateAbsolutePositionOfNestedElement(ref System.Drawing.Rectangle rect, GenericVisualElem groupElem)
			{
				System.Drawing.Rectangle groupRect=default(System.Drawing.Rectangle);
				groupElem.GetRect(ref groupRect, true, true);
				rect.Offset(groupRect.Location);
				if (groupElem.NestedElementParent != null)
				{
					this.CalculateAbsolutePositionOfNestedElement(ref rect, (GenericVisualElem)groupElem.NestedElementParent);
				}
			}

			/// <summary>
			/// Resolves the text font height, defaulting to 14. A named font uses the active
			/// style's font size when the style has a font entry under that identifier, and
			/// otherwise uses its own size. A plain font description uses its size. When the first
			/// entry is not a font description, the second entry is parsed as an integer. Any
			/// exception, such as a missing second entry or text that is not a number, is swallowed
			/// and leaves the value as set so far.
			/// </summary>
			public int GetFontHeigth()
			{
				IVisualElemMember visualElemMember = _owner.GetVisualElemMember("m_pStaticTextProperties..Font");
				int fontHeight = 14;
				if (visualElemMember != null)
				{
					try
					{
						ArrayList arrayList = visualElemMember.Value as ArrayList;
						if (arrayList != null)
						{
							if (arrayList.Count > 0 && arrayList[0] is IFontDescription)
							{
								INamedFontDescription namedFontDescription = arrayList[0] as INamedFontDescription;
								if (namedFontDescription != null && _owner._EditorContext.CurrentlyActiveStyle != null)
								{
									VisualStyles.IVisualizationStyleEntry visualizationStyleEntry;
									if (_owner._EditorContext.CurrentlyActiveStyle.TryGetEntry(namedFontDescription.Identifier, out visualizationStyleEntry) && visualizationStyleEntry.Type == VisualStyles.VisualizationStyleEntryType.FontDescription)
									{
										fontHeight = ((VisualStyles.IVisualizationStyleFont)visualizationStyleEntry.Value).Size;
									}
									else
									{
										fontHeight = ((IFontDescription)namedFontDescription).Size;
									}
								}
								else
								{
									fontHeight = ((IFontDescription)arrayList[0]).Size;
								}
							}
							else
							{
								fontHeight = int.Parse(arrayList[1].ToString());
							}
						}
					}
					catch
					{
					}
				}
				return fontHeight;
			}

			/// <summary>
			/// Computes the in-place text editor area inside the element's absolute rectangle. It
			/// returns false, leaving rect untouched, when the element has no text. For example,
			/// with rect (0,0,100,60), font 14 and text "a\nb": height 28, VCENTER y = (60-28)/2 =
			/// 16, final rect (5,16,90,28).
			/// </summary>
			public bool GetEditRect(ref System.Drawing.Rectangle rect)
			{
				bool result;
				if (!_owner.SupportsText())
				{
					result = false;
				}
				else
				{
					this._owner.GetRect(ref rect, true, true, true);
					int textHeight = this.GetFontHeigth();
					int fixedWidth = 0;
					if (this._owner.Text.Length == 0)
					{
						// Empty text gets a narrow 20-pixel box so the caret area stays visible.
						// Non-empty text uses the full width minus margins.
						fixedWidth = 20;
					}
					IVisualElemMember visualElemMember = this._owner.GetVisualElemMember("m_pStaticTextProperties..VerticalAlignment");
					string stAlignment = "VCENTER";
					if (visualElemMember != null)
					{
						stAlignment = visualElemMember.Value.ToString();
					}
					string[] lines = this._owner.Text.Split(new char[]
					{
						'\n'
					});
					// The height scales with the number of '\n'-separated lines. A trailing
					// newline counts as an extra empty line.
					textHeight *= lines.Length;
					int yPos = this.GetYPos(stAlignment, rect.Top, textHeight, rect);
					// Keeps at least a 5-pixel top margin, and the height is clamped so the area
					// fits inside a 5-pixel inset of the rectangle.
					rect.Y = System.Math.Max(rect.Top + 5, yPos);
					rect.Height = System.Math.Min(rect.Height - 10, textHeight);
					// The fixed width is centered only when it fits inside the 10 pixels of
					// horizontal margin. Otherwise the area falls back to the inset width.
					if (fixedWidth <= 0 || fixedWidth > rect.Width - 10)
					{
						rect.X += 5;
						rect.Width -= 10;
					}
					else
					{
						rect.X += (rect.Width - fixedWidth) / 2;
						rect.Width = fixedWidth;
					}
					result = true;
				}
				return result;
			}

			/// <summary>
			/// Picks the cursor and updates csState from the pointer position. For a selected
			/// element, handles take priority over the text area, which takes priority over the
			/// body. While csState is already Modify, nothing changes and Arrow is returned. An
			/// unselected element only reacts from the Outside or Over states, showing IBeam over
			/// text and Hand over the body.
			/// </summary>
			public virtual System.Windows.Forms.Cursor GetCursor(int x, int y, ref CursorState csState)
			{
				System.Drawing.Rectangle rect = System.Drawing.Rectangle.Empty;
				if (Selected)
				{
					if (csState != CursorState.Modify)
					{
						if (this.IsClickedToModify(x, y))
						{
							csState = CursorState.Modify;
							return this.GetModifyCursor();
						}
						if (this.IsClickedToEdit(x, y, ref rect))
						{
							csState = CursorState.Edit;
							return System.Windows.Forms.Cursors.IBeam;
						}
						if (this.IsClicked(x, y))
						{
							// A group box can only be moved from a small grip square near its
							// absolute top-left corner. Elsewhere on its body it shows Arrow and
							// leaves csState unchanged.
							if (this._owner._stName.Equals("GroupBox"))
							{
								System.Drawing.Point point = new System.Drawing.Point(x, y);
								System.Drawing.Rectangle gripRect = this.GetRect(true, true, true);
								gripRect.Width = DRAGGING_SYMBOL_WIDTH_AND_HIGHT;
								gripRect.Height = DRAGGING_SYMBOL_WIDTH_AND_HIGHT;
								gripRect.X += DRAGGING_SYMBOL_OFFSET_X;
								gripRect.Y += DRAGGING_SYMBOL_OFFSET_Y;
								if (gripRect.Contains(point))
								{
									csState = CursorState.Hook;
									return System.Windows.Forms.Cursors.SizeAll;
								}
								return System.Windows.Forms.Cursors.Arrow;
							}
							else
							{
								csState = CursorState.Hook;
								return System.Windows.Forms.Cursors.SizeAll;
							}
						}
					}
				}
				else
				{
					if (csState == CursorState.Outside || csState == CursorState.Over)
					{
						if (this.IsClickedToEdit(x, y, ref rect))
						{
							csState = CursorState.Edit;
							return System.Windows.Forms.Cursors.IBeam;
						}
						if (this.IsClicked(x, y))
						{
							csState = CursorState.Over;
							return System.Windows.Forms.Cursors.Hand;
						}
					}
				}
				return System.Windows.Forms.Cursors.Arrow;
			}

			/// <summary>
			/// Half of the selection handle size in document units: 4 pixels plus half the pen
			/// width, divided by zoom and truncated. For example, pen width 2 at zoom 2.0 gives
			/// 5/2.0 = 2.5, which truncates to 2.
			/// </summary>
			public int GetSelPos()
			{
				return (int)((double)(4 + (_nPenWidth >> 1)) / _owner.ZoomFactor);
			}

			public int GetSelNeg()
			{
				return (int)((double)(4 + (_nPenWidth >> 1)) / _owner.ZoomFactor);
			}

			public int GetSelWidth()
			{
				return this.GetSelPos() + this.GetSelNeg();
			}

			private IPropertyViewItem PiCenterX
			{
				get
				{
					return GetPropertyViewItem(_vemCenterX);
				}
			}

			private IPropertyViewItem PiCenterY
			{
				get
				{
					return GetPropertyViewItem(_vemCenterY);
				}
			}

			/// <summary>
			/// Recomputes the center from the current rectangle and writes it to the center members
			/// and their grid items. If the rectangle is all zero, the previous center is written
			/// again.
			/// </summary>
			public void UpdateCenterNodesWithCurrentRect()
			{
				System.Drawing.Rectangle rect = this.GetRect();
				this.CalculateRectCenter(ref _pCenter, rect);
				if (this._vemCenterX != null && this._vemCenterY != null)
				{
					TypeSafeInteger tsiX = new TypeSafeInteger(_vemCenterX);
					TypeSafeInteger tsiY = new TypeSafeInteger(_vemCenterY);
					tsiX.Assign(_pCenter.X);
					tsiY.Assign(_pCenter.Y);
					if (PiCenterX != null)
					{
						PiCenterX.DataObject = this._vemCenterX.Value;
					}
					if (PiCenterY != null)
					{
						PiCenterY.DataObject = this._vemCenterY.Value;
					}
				}
			}

			/// <summary>
			/// Writes _pCenter into the center members through TypeSafeInteger and then refreshes
			/// the matching property grid items so the displayed values follow. This does nothing
			/// unless both members are bound.
			/// </summary>
			public void UpdateCenterNodes()
			{
				if (this._vemCenterX != null && this._vemCenterY != null)
				{
					TypeSafeInteger tsiX = new TypeSafeInteger(_vemCenterX);
					TypeSafeInteger tsiY = new TypeSafeInteger(_vemCenterY);
					tsiX.Assign(_pCenter.X);
					tsiY.Assign(_pCenter.Y);
					if (PiCenterX != null)
					{
						PiCenterX.DataObject = this._vemCenterX.Value;
					}
					if (PiCenterY != null)
					{
						PiCenterY.DataObject = this._vemCenterY.Value;
					}
				}
			}

			/// <summary>
			/// The reverse of UpdateCenterNodes: it loads _pCenter from the member values. It needs
			/// both members and both values to be non-null. Otherwise _pCenter keeps its current
			/// value.
			/// </summary>
			private void UpdateCenter()
			{
				if (this._vemCenterX != null && this._vemCenterX.Value != null && this._vemCenterY != null && this._vemCenterY.Value != null)
				{
					TypeSafeInteger tsiX = new TypeSafeInteger(_vemCenterX);
					this._pCenter.X = tsiX.AsInt;
					TypeSafeInteger tsiY = new TypeSafeInteger(_vemCenterY);
					this._pCenter.Y = tsiY.AsInt;
				}
			}

			internal virtual void CenterModifiedFromOutside()
			{
				this.UpdateCenter();
			}

			/// <summary>
			/// Draws the center marker only for elements with a static center. The marker is a
			/// filled circle with an inverse outline and an inverse crosshair. _pCenter is shifted
			/// to absolute coordinates just for drawing. The closing UpdateCenter reloads the
			/// member values so _pCenter returns to its stored, parent-relative value.
			/// </summary>
			public virtual void PaintSelection(System.Drawing.Graphics g)
			{
				this.AssureSelectionPensAndBrushesSet();
				if (this._bHasStaticCenter)
				{
					this.UpdateCenter();
					if (_owner.NestedElementParent != null)
					{
						// A rectangle at (0,0) ends up with the summed offset of all parent groups
						// as its location. Only that location is used.
						System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(0, 0, 100, 100);
						GenericVisualElem groupElem = (GenericVisualElem)_owner.NestedElementParent;
						this.CalculateAbsolutePositionOfNestedElement(ref rectangle, groupElem);
						System.Drawing.Point location = rectangle.Location;
						this._pCenter.Offset(location);
					}
					System.Drawing.Rectangle centerRect = this.GetCenterRect();
					g.FillEllipse(this._brushSelection, centerRect);
					g.DrawEllipse(this._penSelectionInverse, centerRect);
					// For example, with a selection width of 8, halfWidth is 4 and each crosshair
					// arm spans from center-3 to center+3.
					int halfWidth = this.GetSelWidth() / 2;
					System.Drawing.Point lineStart = System.Drawing.Point.Empty;
					System.Drawing.Point lineEnd = System.Drawing.Point.Empty;
					lineStart.X = this._pCenter.X - halfWidth + 1;
					lineStart.Y = this._pCenter.Y;
					lineEnd.X = this._pCenter.X + halfWidth - 1;
					lineEnd.Y = this._pCenter.Y;
					g.DrawLine(this._penSelectionInverse, lineStart, lineEnd);
					lineStart.X = this._pCenter.X;
					lineStart.Y = this._pCenter.Y - halfWidth + 1;
					lineEnd.X = this._pCenter.X;
					lineEnd.Y = this._pCenter.Y + halfWidth - 1;
					g.DrawLine(this._penSelectionInverse, lineStart, lineEnd);
					this.UpdateCenter();
				}
			}

			/// <summary>
			/// A square centered on _pCenter with side 2*(halfWidth+1). For example, halfWidth 4
			/// gives a 10-pixel square starting 5 pixels up and left of the center.
			/// </summary>
			protected System.Drawing.Rectangle GetCenterRect()
			{
				int halfWidth = this.GetSelWidth() / 2;
				return new System.Drawing.Rectangle(this._pCenter.X - halfWidth - 1, this._pCenter.Y - halfWidth - 1, 2 * (halfWidth + 1), 2 * (halfWidth + 1));
			}

			public virtual void DoAdditionalPainting(System.Drawing.Graphics graphics)
			{
			}

			/// <summary>
			/// Loaded from the embedded cursor resource on first access and then reused.
			/// </summary>
			public static System.Windows.Forms.Cursor RotatedCrossCursor
			{
				get
				{
					if (GenericVisualElem.VisualElem.s_RotatedCrossCursor == null)
					{
						GenericVisualElem.VisualElem.s_RotatedCrossCursor = APEnvironment.Engine.ResourceManager.GetCursor(typeof(GenericVisualElem.VisualElem), "PELTELOR.ElreVia.VisualElem.Resources.MovePt.cur");
					}
					return GenericVisualElem.VisualElem.s_RotatedCrossCursor;
				}
			}

			protected void OnElementDescriptionChanged()
			{
				// Copying the delegate to a local before the null check keeps the check and the
				// call on the same handler list.
				VisualElementDescriptionChangedHandler elementDescriptionChanged = this.ElementDescriptionChanged;
				if (elementDescriptionChanged != null)
				{
					elementDescriptionChanged(this, new VisualElementDescriptionChangedEventArgs());
				}
			}

			protected virtual bool RepaintDuringRectangleEdit
			{
				get
				{
					return true;
				}
			}

			protected virtual void UpdateRectPosition(ref System.Drawing.Rectangle rect, System.Drawing.Rectangle oldRect)
			{
			}

			protected virtual int GetAngle()
			{
				return 0;
			}

			/// <summary>
			/// Moves the edge or edges that belong to handle nPoint to the point, keeping the
			/// opposite edges fixed. Right and bottom edges are inclusive, hence the +1. For
			/// example, rect (10,10,50,30) with TopLeft dragged to (20,15) becomes (20,15,40,25),
			/// so the right edge stays at 60. Dragging past the opposite edge produces a negative
			/// size. RotationGrip and any other value return false and leave rect unchanged.
			/// </summary>
			protected virtual bool SetRectModifyPoint(ref System.Drawing.Rectangle rect, ref System.Drawing.Point point, int nPoint)
			{
				switch ((RectEditPoint)nPoint)
				{
				case RectEditPoint.TopLeft:
					rect.Width -= point.X - rect.X;
					rect.Height -= point.Y - rect.Y;
					rect.X = point.X;
					rect.Y = point.Y;
					break;
				case RectEditPoint.TopRight:
					rect.Width = point.X - rect.X + 1;
					rect.Height -= point.Y - rect.Y;
					rect.Y = point.Y;
					break;
				case RectEditPoint.BottomRight:
					rect.Width = point.X - rect.X + 1;
					rect.Height = point.Y - rect.Y + 1;
					break;
				case RectEditPoint.BottomLeft:
					rect.Width -= point.X - rect.X;
					rect.X = point.X;
					rect.Height = point.Y - rect.Y + 1;
					break;
				case RectEditPoint.Left:
					rect.Width -= point.X - rect.X;
					rect.X = point.X;
					break;
				case RectEditPoint.Top:
					rect.Height -= point.Y - rect.Y;
					rect.Y = point.Y;
					break;
				case RectEditPoint.Right:
					rect.Width = point.X - rect.X + 1;
					break;
				case RectEditPoint.Bottom:
					rect.Height = point.Y - rect.Y + 1;
					break;
				default:
					return false;
				}
				return true;
			}

			/// <summary>
			/// Returns the screen position of handle nPoint. Right and bottom handles sit on the
			/// last pixel inside the rectangle (Width-1), matching the +1 in SetRectModifyPoint.
			/// Midpoints truncate. Values without a case leave point unchanged.
			/// </summary>
			protected virtual void GetRectModifyPoint(System.Drawing.Rectangle rect, ref System.Drawing.Point point, int nPoint)
			{
				int x = rect.X + rect.Width / 2;
				int y = rect.Y + rect.Height / 2;
				switch ((RectEditPoint)nPoint)
				{
				case RectEditPoint.TopLeft:
					point.X = rect.X;
					point.Y = rect.Y;
					break;
				case RectEditPoint.TopRight:
					point.X = rect.X + rect.Width - 1;
					point.Y = rect.Y;
					break;
				case RectEditPoint.BottomRight:
					point.X = rect.X + rect.Width - 1;
					point.Y = rect.Y + rect.Height - 1;
					break;
				case RectEditPoint.BottomLeft:
					point.X = rect.X;
					point.Y = rect.Y + rect.Height - 1;
					break;
				case RectEditPoint.Left:
					point.X = rect.X;
					point.Y = y;
					break;
				case RectEditPoint.Top:
					point.X = x;
					point.Y = rect.Y;
					break;
				case RectEditPoint.Right:
					point.X = rect.X + rect.Width - 1;
					point.Y = y;
					break;
				case RectEditPoint.Bottom:
					point.X = x;
					point.Y = rect.Y + rect.Height - 1;
					break;
				}
			}

			/// <summary>
			/// Like GetRectModifyPoint, but right and bottom handles sit on the exclusive edge
			/// (X+Width) instead of the last pixel.
			/// </summary>
			protected static void GetOriginalRectModifyPoint(System.Drawing.Rectangle rect, ref System.Drawing.Point point, int nPoint)
			{
				int x = rect.X + rect.Width / 2;
				int y = rect.Y + rect.Height / 2;
				switch ((RectEditPoint)nPoint)
				{
				case RectEditPoint.TopLeft:
					point.X = rect.X;
					point.Y = rect.Y;
					break;
				case RectEditPoint.TopRight:
					point.X = rect.X + rect.Width;
					point.Y = rect.Y;
					break;
				case RectEditPoint.BottomRight:
					point.X = rect.X + rect.Width;
					point.Y = rect.Y + rect.Height;
					break;
				case RectEditPoint.BottomLeft:
					point.X = rect.X;
					point.Y = rect.Y + rect.Height;
					break;
				case RectEditPoint.Left:
					point.X = rect.X;
					point.Y = y;
					break;
				case RectEditPoint.Top:
					point.X = x;
					point.Y = rect.Y;
					break;
				case RectEditPoint.Right:
					point.X = rect.X + rect.Width;
					point.Y = y;
					break;
				case RectEditPoint.Bottom:
					point.X = x;
					point.Y = rect.Y + rect.Height;
					break;
				}
			}

			/// <summary>
			/// Swaps the active handle for its mirror when the rectangle flips horizontally and/or
			/// vertically. For corners, the X flip is applied first and the Y flip is chosen from
			/// that result. For example, TopLeft flipped both ways goes 0 to 2 to 4 (BottomRight).
			/// Edge handles only react to the flip across their own axis.
			/// </summary>
			protected void MirrorModifyPoint(bool bXDirection, bool bYDirection)
			{
				switch ((RectEditPoint)_nModifyPoint)
				{
				case RectEditPoint.TopLeft:
					if (bXDirection)
					{
						_nModifyPoint = 2;
					}
					if (bYDirection)
					{
						if (_nModifyPoint == 2)
						{
							_nModifyPoint = 4;
						}
						else
						{
							_nModifyPoint = 6;
						}
					}
					break;
				case RectEditPoint.TopRight:
					if (bXDirection)
					{
						_nModifyPoint = 0;
					}
					if (bYDirection)
					{
						if (_nModifyPoint == 2)
						{
							_nModifyPoint = 4;
						}
						else
						{
							_nModifyPoint = 6;
						}
					}
					break;
				case RectEditPoint.BottomRight:
					if (bXDirection)
					{
						_nModifyPoint = 6;
					}
					if (bYDirection)
					{
						if (_nModifyPoint == 6)
						{
							_nModifyPoint = 0;
						}
						else
						{
							_nModifyPoint = 2;
						}
					}
					break;
				case RectEditPoint.BottomLeft:
					if (bXDirection)
					{
						_nModifyPoint = 4;
					}
					if (bYDirection)
					{
						if (_nModifyPoint == 6)
						{
							_nModifyPoint = 0;
						}
						else
						{
							_nModifyPoint = 2;
						}
					}
					break;
				case RectEditPoint.Left:
					if (bXDirection)
					{
						_nModifyPoint = 3;
					}
					break;
				case RectEditPoint.Top:
					if (bYDirection)
					{
						_nModifyPoint = 5;
					}
					break;
				case RectEditPoint.Right:
					if (bXDirection)
					{
						_nModifyPoint = 7;
					}
					break;
				case RectEditPoint.Bottom:
					if (bYDirection)
					{
						_nModifyPoint = 1;
					}
					break;
				}
			}
		}

		/// <summary>
		/// A rectangle element whose children are stored on the owner (_owner._nestedElements) and
		/// not on the element itself. It forwards the owning GUID and update calls to every child.
		/// With no children these do nothing and IsToUpdate reports false.
		/// </summary>
		internal class VisualGroupElem : VisualRectElem
		{
			public VisualGroupElem(GenericVisualElem owner, IVisualElemMemberList memberList, bool bInit) : base(owner, memberList, bInit)
			{
			}

			internal override Guid OwningObjectGuid
			{
				set
				{
					if (_owner._nestedElements != null)
					{
						IVisualElem[] nestedElements = _owner._nestedElements;
						for (int i = 0; i < nestedElements.Length; i++)
						{
							IVisualElem visualElem = nestedElements[i];
							visualElem.OwningObjectGuid = value;
						}
					}
				}
			}

			internal override void Update(VisualUpdateFlags updateFlags)
			{
				if (_owner._nestedElements != null)
				{
					IVisualElem[] nestedElements = _owner._nestedElements;
					for (int i = 0; i < nestedElements.Length; i++)
					{
						IVisualElem visualElem = nestedElements[i];
						visualElem.Update(updateFlags);
					}
				}
			}

			/// <summary>
			/// Stops at the first child that needs updating, so later children are not asked.
			/// </summary>
			internal override bool IsToUpdate(VisualUpdateFlags updateFlags)
			{
				if (_owner._nestedElements != null)
				{
					IVisualElem[] nestedElements = _owner._nestedElements;
					for (int i = 0; i < nestedElements.Length; i++)
					{
						IVisualElem visualElem = nestedElements[i];
						if (visualElem.IsToUpdate(updateFlags))
						{
							return true;
						}
					}
				}
				return false;
			}

			internal override IVisualElem[] NestedElements
			{
				get
				{
					return _owner._nestedElements;
				}
				set
				{
					_owner._nestedElements = value;
				}
			}
		}

		internal partial class VisualPie : RotatableVisualElem
		{
			private System.Drawing.Rectangle m_rRect;

			private int m_nPoints;

			private IVisualElemMember _vemBeginAngle = null;

			private IVisualElemMember _vemEndAngle = null;

			private IVisualElemMember m_bCircleOnly = null;

			/// <summary>
			/// Edit point positions, indexed by the PieEditPoint constants. m_nPoints counts how
			/// many of them are currently valid.
			/// </summary>
			private System.Drawing.Point[] m_PointArray = new System.Drawing.Point[PieEditPoint.NumPointsInPie];

			private IVisualElemMember _vemX = null;

			private IVisualElemMember _vemY = null;

			private IVisualElemMember _vemWidth = null;

			private IVisualElemMember _vemHeight = null;

			/// <summary>
			/// The pie uses its own edit point numbering, so it overrides the base rotation grip
			/// index with 4.
			/// </summary>
			protected override int RotationGripIndex { get; } = 4;

			/// <summary>
			/// Binds the angle, outline-only, position and center members, each with the default
			/// passed in the call. The position defaults describe a 150x150 box whose center is
			/// (75,75). With bInit, the pie is laid out around (75,75) and that center is written
			/// back to the center members.
			/// </summary>
			public VisualPie(GenericVisualElem owner, IVisualElemMemberList memberList, bool bInit, bool bUpdateCenter) : base(owner, memberList, bInit)
			{
				this.m_nPoints = 0;
				this._vemBeginAngle = owner.GetVisualElemMember("m_AngleBegin", true, 0);
				this._vemEndAngle = owner.GetVisualElemMember("m_AngleEnd", true, 1);
				this.m_bCircleOnly = owner.GetVisualElemMember("m_ShowOnlyLine", true, false);
				this._vemX = this._owner.GetVisualElemMember("m_StaticPosition.iX", false, 0);
				this._vemY = this._owner.GetVisualElemMember("m_StaticPosition.iY", false, 0);
				this._vemWidth = this._owner.GetVisualElemMember("m_StaticPosition.iWidth", false, 150);
				this._vemHeight = this._owner.GetVisualElemMember("m_StaticPosition.iHeight", false, 150);
				this._vemCenterX = this._owner.GetVisualElemMember("m_StaticCenter.iX", false, 75);
				this._vemCenterY = this._owner.GetVisualElemMember("m_StaticCenter.iY", false, 75);
				TypeSafeInteger tsiBeginAngle = new TypeSafeInteger(this._vemBeginAngle);
				TypeSafeInteger tsiEndAngle = new TypeSafeInteger(this._vemEndAngle);
				if (bInit)
				{
					this.Initialize(new System.Drawing.Point(75, 75));
					this.UpdateCenterNodes();
				}
			}

			public override void ModifyPoint(int nModifyPoint, int xOffset, int yOffset, System.Drawing.Point pElemPoint, ModifyPointAction modifyPointAction)
			{
				System.Drawing.Point pModified = System.Drawing.Point.Empty;
				this.GetRectModifyPoint(this.GetRect(), ref pModified, nModifyPoint);
				pModified.X += xOffset;
				pModified.Y += yOffset;
			}

			/// <summary>
			/// Places a 150x150 box centered on pCenter, for example (0,0,150,150) for (75,75). The
			/// box is kept both in m_rRect and through SetRect. Then the edit points are derived:
			/// the center, the resize point at the box's exclusive bottom-right, points on the
			/// circle for the begin and end angles (cast to short), and the rotation grip.
			/// </summary>
			private void Initialize(System.Drawing.Point pCenter)
			{
				TypeSafeInteger tsiBeginAngle = new TypeSafeInteger(this._vemBeginAngle);
				TypeSafeInteger tsiEndAngle = new TypeSafeInteger(this._vemEndAngle);
				this._pCenter = pCenter;
				this.m_rRect = new System.Drawing.Rectangle(pCenter.X - 75, pCenter.Y - 75, 150, 150);
				this.SetRect(pCenter.X - 75, pCenter.Y - 75, 150, 150);
				this.m_PointArray[PieEditPoint.Center] = this._pCenter;
				this.m_PointArray[PieEditPoint.Resize] = new System.Drawing.Point(this.m_rRect.Right, this.m_rRect.Bottom);
				this.m_PointArray[PieEditPoint.BeginAngle] = this.GetPointOnCircle((short)tsiBeginAngle.AsInt, this.m_PointArray[PieEditPoint.Center]);
				this.m_PointArray[PieEditPoint.EndAngle] = this.GetPointOnCircle((short)tsiEndAngle.AsInt, this.m_PointArray[PieEditPoint.Center]);
				this.m_PointArray[PieEditPoint.Rotation] = this.GetRotationGripPosition(this.m_rRect, this._pCenter).Grip;
				// Set last, so the point count only covers points that have already been filled
				// in.
				this.m_nPoints = PieEditPoint.NumPointsInPie;
			}
		}
	}
}
