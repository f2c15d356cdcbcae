using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElem.VisualArea;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The ordered list of visual elements
	/// Implementation of interface IVisualElemList
	/// </summary>
	[TypeGuid("{F285C9A3-7019-446b-B98C-CCEC3A0AF8FA}")]
    [StorageVersion("3.3.0.0")]//2017.07.07 added (3.5.11.54)
	public class VisualElemList : GenericObject2, IVisualElemList5
	{
		private IObject _ownerObject;

		[DefaultSerialization("VisualElementList")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private VisualElemCollection _vecElemList;

		private static int s_nRingElementsCount;

		internal const int InitBgColor = 0x00FFFFFF;

		private bool _nUpToDate = false;

		[DefaultSerialization("BackgroundBitmapId")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _stBgBitmapID_OBSOLETE = string.Empty;

		[DefaultSerialization("BackgroundColor")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private int _bgColor_OBSOLETE = InitBgColor;

		[DefaultSerialization("Background")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private BackgroundSettings _bgSettings = new BackgroundSettings();

		private static int MAX_RING_ELEMENTS = 10;
		private static int[] s_nRingElements = new int[MAX_RING_ELEMENTS];
		private static int[] s_nStateRingElements = new int[MAX_RING_ELEMENTS];

		//Constructor
		public VisualElemList()
		{
			_vecElemList = new VisualElemCollection();
		}
		public IEnumerator GetEnumerator()
		{
			return _vecElemList.GetEnumerator();
		}
		#region IVisualElemList implementation

		public string BackgroundBitmapId
		{
			get
			{
				return _bgSettings.BackgroundBitmapId;
			}
			set
			{
				// Null is refused here; an empty string is accepted and stored as it is.
				if (value == null )
					throw new ArgumentNullException("value", "Null is no valid value for a background bitmap");

				_bgSettings.BackgroundBitmapId = value;
			}
		}

		public int BackgroundColor
		{
			get
			{
				return _bgSettings.BackgroundColor;
			}
			set
			{
				_bgSettings.BackgroundColor = value;
			}
		}

		public int Count
		{
			get
			{
				return _vecElemList.Count;
			}
		}

		public int Add( IVisualElem visualElem )
		{
			return _vecElemList.Add( visualElem );
		}
		//2016.09.26 デサイン空間で配線を行うと、配線先の要素のシンボル名と抵抗値データが削除されるバグを修正 begin
		/// <summary>
		/// リストの指定したインデックスに要素を挿入します。
		/// </summary>
		/// <param name="nIndex">0から始まる、挿入を開始するポイント。</param>
		/// <param name="visualElem">挿入する要素。</param>
		public void Insert(int nIndex, IVisualElem visualElem)
		{
			_vecElemList.Insert(nIndex, visualElem);
		}
		//2016.09.26 デサイン空間で配線を行うと、配線先の要素のシンボル名と抵抗値データが削除されるバグを修正 end
		public void Remove( IVisualElem visualElem )
		{
			// The element leaves the list first; then the language models tied to it are dropped,
			// but only while a primary project is open, because the project handle is needed for
			// that.
			_vecElemList.Remove( visualElem );

			IVisualElem3 obj = visualElem as IVisualElem3;
			if (obj != null && APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				Guid[] arGuids = obj.GetElementSpecificLanguageModelGuids();
				foreach (Guid guid in arGuids)
					((ILanguageModelManager5)APEnvironment.LanguageModelMgr).RemoveLanguageModelOfObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, guid, false);
			}
		}

		public IVisualElem GetVisualElem( int nIndex )
		{
			return _vecElemList[nIndex];
		}

		public IVisualElem GetVisualElemToModify( int nIndex )
		{
			return _vecElemList[nIndex];
		}

        //ISSUE:2017/7/2 (3.5.11.53)
        //IVisualElemListインターフェースの実装に必要なメンバーを追加しました。
        public IVisualElem this[int nIndex]
        {
            get
            {
                return _vecElemList[nIndex];
            }
            set
            {
                _vecElemList[nIndex]=value;
            }
        }

		private int IndexOf( object visualElem )
		{
			for (int i=0; i < _vecElemList.Count; i++)
				if (visualElem == _vecElemList[i])
					return i;

			return -1;
		}

		public void OffsetSelection( int xOffset, int yOffset )
		{
			foreach (IVisualElem visualElem in SelectedElementsNoNestedSelection)
				visualElem.Offset( xOffset, yOffset );
		}

		/// <param name="bShift">Shift key is pressed</param>
		public bool SelectRect( ref Rectangle rectArea, bool bShift )
		{
			if (!bShift)
			{
				for (int i = Count-1; i >= 0; i--)
					GetVisualElem(i).Selected = false;
			}

			//update visual elements
			for (int i = Count-1; i >= 0; i--)
			{
				// Bug221 : begin 
				// Purpose : select rubber band with ()
				Rectangle rectPVEArea = new Rectangle();
				IVisualElem pve = GetVisualElem(i);
				pve.GetRect(ref rectPVEArea, true, true);
				// Group boxes are also searched inside, so nested elements fully inside the band
				// can be picked separately.
				if (pve.ElementName.Equals("GroupBox"))
				{
					if (pve is IVisualElem5)
					{
						SelectRectGroupboxRecursively(ref rectArea, pve, 0, 0);
					}
				}
				// Bug221 : end

                //2022-11-29: Begin: IEC-85584: 回転した図形の矩形セレクトの挙動がおかしい
                //回転した図形を矩形選択する直前にそのオブジェクトの回転情報を参照して、矩形を作成し直す
                //そして作り直した矩形きで選択処理を行う
                IVisualElemTransformation t = (GetVisualElem(i) as IVisualElem20)?.Transformation;
                // For a rotated element, all four rotated corners must lie inside the band;
                // checking only the unrotated rectangle would pick elements whose drawn shape
                // reaches outside it.
                if (t != null && t.IsRotation)
                {
                    Point ptLeftTop = new Point(rectPVEArea.Left, rectPVEArea.Top);
                    Point ptRightTop = new Point(rectPVEArea.Right, rectPVEArea.Top);
                    Point ptRightBottom = new Point(rectPVEArea.Right, rectPVEArea.Bottom);
                    Point ptLeftBottom = new Point(rectPVEArea.Left, rectPVEArea.Bottom);

                    t.RotatePoint(ref ptLeftTop);
                    t.RotatePoint(ref ptRightTop);
                    t.RotatePoint(ref ptRightBottom);
                    t.RotatePoint(ref ptLeftBottom);

                    if (rectArea.Contains(new Point[] { ptLeftTop, ptRightTop, ptRightBottom, ptLeftBottom }))
                        GetVisualElem(i).Selected = true;
                }
                else
                {
                    //not rotation degree
                    // the partitioning points of a rectangle - the left top and right bottom point of each rectangle
                    Point ptLeftTop = Point.Empty, ptRightBottom = Point.Empty;

                    ptLeftTop.X = rectPVEArea.X;
                    ptLeftTop.Y = rectPVEArea.Y;
                    // The -1 turns width and height into the last covered pixel. For example, X=10
                    // and Width=5 give a right edge of 14, which must still lie inside the band.
                    ptRightBottom.X = rectPVEArea.X + rectPVEArea.Width - 1;
                    ptRightBottom.Y = rectPVEArea.Y + rectPVEArea.Height - 1;

                    if (rectArea.Contains(ptLeftTop) && rectArea.Contains(ptRightBottom))
                        GetVisualElem(i).Selected = true;
                }
                //2022-11-29: End
			}
			return false;
		}


		/// <summary>
		/// Returns false when something in this group box was selected, so the caller does not also
		/// select the box. Nested element rectangles are relative to the box, so parent offsets are
		/// added up through every level.
		/// </summary>
		private bool SelectRectGroupboxRecursively(ref Rectangle rectArea, IVisualElem pve, int iXOffsetParent, int iYOffsetParent)
		{
			Rectangle rectPVEArea = new Rectangle();
			Point ptLeftTop = Point.Empty, ptRightBottom = Point.Empty;
			bool rtv = true;
			if (pve.ElementName.Equals("GroupBox"))
			{
				if (pve is IVisualElem5)
				{
					Rectangle rectGroupbox = new Rectangle();
					pve.GetRect(ref rectGroupbox, true, true);

					ptLeftTop.X = rectGroupbox.X + iXOffsetParent;
					ptLeftTop.Y = rectGroupbox.Y + iYOffsetParent;
					ptRightBottom.X = ptLeftTop.X + rectGroupbox.Width - 1;
					ptRightBottom.Y = ptLeftTop.Y + rectGroupbox.Height - 1;

					
					// A box that lies wholly inside the band is selected by itself, and its
					// children are left as they are.
					if (rectArea.Contains(ptLeftTop) && rectArea.Contains(ptRightBottom))
					{
						// カギ括弧が矩形エリア内であれば『グループボックスを選択したい』だけ。
						// そのため、他の要素は選択しない。
						// また自身を選択した時点で処理を終わる。
						pve.Selected = true;
						return false;
					}

					IVisualElem5 groupbox = pve as IVisualElem5;

					if (groupbox != null && groupbox.NestedElements != null && groupbox.NestedElements.Length > 0)
					{
						foreach (IVisualElem ve in groupbox.NestedElements)
						{
							if (ve.ElementName.Equals("GroupBox"))
							{
								if (ve is IVisualElem5)
								{
									rtv = SelectRectGroupboxRecursively(ref rectArea, ve, (iXOffsetParent+rectGroupbox.X), (iYOffsetParent+rectGroupbox.Y));
								}
							}
							else
							{
								ve.GetRect(ref rectPVEArea, false, false);
								ptLeftTop.X = rectPVEArea.X + rectGroupbox.X + iXOffsetParent;
								ptLeftTop.Y = rectPVEArea.Y + rectGroupbox.Y + iYOffsetParent;
								ptRightBottom.X = ptLeftTop.X + rectPVEArea.Width - 1;
								ptRightBottom.Y = ptLeftTop.Y + rectPVEArea.Height - 1;

								if (rectArea.Contains(ptLeftTop) && rectArea.Contains(ptRightBottom))
								{
									ve.Selected = true;
									// Do not select grupbox element
									rtv = false;
								}
							}
						}
					}

					// Nothing inside was picked, so the band is tested against the box itself.
					if (rtv)
					{
						ptLeftTop.X = rectArea.X;
						ptLeftTop.Y = rectArea.Y;
						ptRightBottom.X = rectArea.X + rectArea.Width - 1;
						ptRightBottom.Y = rectArea.Y + rectArea.Height - 1;
						rectGroupbox.X = rectGroupbox.X + iXOffsetParent;
						rectGroupbox.Y = rectGroupbox.Y + iYOffsetParent;

						//Select a group box region only if the rectangle doesn't intersect with any other part of the group box.
						//If not, it can't be moved later - that doesn't meet the customer's expectation of rectangular selection.
						if (rectGroupbox.Contains(ptLeftTop) && rectGroupbox.Contains(ptRightBottom))
						{
							pve.Selected = true;
							// Do not select grupbox element
							rtv = false;
						}
						else if (pve.Selected)
						{
							if (pve is IVisualElem15)
							{
								// An already selected box stays selected only when it was the
								// first selected element.
								if (!((IVisualElem15)pve).FirstSelected)
								{
									pve.Selected = false;
								}
							}

							// Do not select grupbox element
							rtv = false;
						}
						else if (pve is IVisualElem13)
						{
							IVisualElem13 guest = pve as IVisualElem13;
							// A top-level box that the band only touches stays selected only when
							// it was the first selected element.
							if (guest.NestedElementParent == null)
							{
								if (rectGroupbox.IntersectsWith(rectArea))
								{
									if (pve is IVisualElem15)
									{
										if (((IVisualElem15)pve).FirstSelected)
										{
											pve.Selected = true;
											rtv = false;
										}
									}
								}
							}
						}
					}
				}
			}

			return rtv;
		}


		// return -1 if no element clicked
		// return index of element clicked if clicked on amongst the visual elements (whatever its state)
		public int FindElement( int x, int y )
		{
			for (int i=_vecElemList.Count-1; i >= 0; i--)
				if (GetVisualElem(i).IsClicked(x,y))
					return i;

			return -1;
		}

		// return -1 if no element clicked
		// return index of element clicked if clicked on amongst the visual elements (whatever its state)
		public int FindElement(IVisualElem visualElem)
		{
			for (int i=_vecElemList.Count-1; i >= 0; i--)
			{
				if (GetVisualElem(i).Equals(visualElem))
					return i;
			}			

			return -1;
		}


		// returns -1 if no element found
		// returns index of element clicked if clicked on
		public int FindToEdit( int x, int y, ref Rectangle rect )
		{
			for (int i=_vecElemList.Count-1; i >= 0; i--)
					if (GetVisualElem(i).IsClicked(x, y) && GetVisualElem(i).IsClickedToEdit(x, y, ref rect))
						return i;
					else if (GetVisualElem(i).IsClicked(x, y))
						return -1; // the positon is clicked, but not edited

			return -1;
		}



		/// <summary>
		/// Cycles through overlapping elements under the same point on repeated clicks. The ring
		/// arrays are static, so the cycling state is shared by every list instance. At most
		/// MAX_RING_ELEMENTS (10) hits are tracked, in list order from the bottom.
		/// </summary>
		private int GetNextSelection( int x, int y )
		{
			int i, j = 0;
			bool bSameSelection = true;

			// On the first call there is no earlier ring to compare with, so it is always rebuilt.
			if (_nUpToDate == false)
			{
				bSameSelection = false;
				_nUpToDate = true;
			}
			else
			{
				// The ring is kept only when the hits at this point are the same indices in the
				// same order as before; a different hit list rebuilds it and restarts the cycle.
				for (i=0; i < _vecElemList.Count; i++)
				{
					if (GetVisualElem(i).IsClicked(x,y))
					{
						if (j<MAX_RING_ELEMENTS && i != s_nRingElements[j])
							bSameSelection = false;
						j++;
					}
				}

				if (Math.Min(j, MAX_RING_ELEMENTS) != s_nRingElementsCount)
					bSameSelection = false;

				// Ring slots beyond the current hit count are cleared, so stale entries from a
				// click with more hits are never returned.
				for (i=j; i < MAX_RING_ELEMENTS; i++)
				{
					s_nRingElements[i] = -1;
					s_nStateRingElements[i] = 0;
				}
			}

			j = 0;

			if (!bSameSelection)
			{
				s_nRingElementsCount = 0;
				for (i=0; i < MAX_RING_ELEMENTS; i++)
				{
					s_nRingElements[i] = -1;
					s_nStateRingElements[i] = 0;
				}

				for (i=0; i < _vecElemList.Count; i++)
				{
					if (j < MAX_RING_ELEMENTS && GetVisualElem(i).IsClicked(x,y))
					{
						s_nRingElements[j] = i;
						s_nRingElementsCount++;
						j++;
					}
				}
			}

			// Returns the first hit not yet visited and marks it. After the last hit is returned
			// all marks are cleared, so the next click starts over. For example, with 3 hits the
			// calls return indices of hits 1, 2, 3, then 1 again.
			j=0;
			for (i=0; i < MAX_RING_ELEMENTS;i++)
			{
				if (s_nStateRingElements[i] == 0 && s_nRingElements[i] >= 0)
				{
					s_nStateRingElements[i] = 1;
					if (i == s_nRingElementsCount-1)
						for (int k=0; k < MAX_RING_ELEMENTS; k++)
							s_nStateRingElements[k] = 0;
					return s_nRingElements[i];
				}
			}
			// No element at the point.
			return -1;
		}

		//check whether the given element contains a nested element that may be clicked and return this element
		//moreover: a given element that contains a nested element element in its rectangle is not clicked
		private IVisualElem IsClickedRecursive(IVisualElem elem, int x, int y, ref bool bIsClicked)
		{

			IVisualElem5 e = elem as IVisualElem5; 
			if (elem.IsClicked(x,y))
				bIsClicked = true;
			bool bClicked = false;
			if (e != null && e.NestedElements != null && e.NestedElements.Length > 0)
			{
				// contains nested visual elements
				ScaleType st = Utilities.DetermineFrameType(e.DescriptionTree);

				if (st == ScaleType.SeparateScaling && e.ElementName == "GroupBox")
				{
					// all nested elements are of type GroupFrame: so determine the them recursively
					for (int i = e.NestedElements.Length-1; i >= 0; --i)
					{
						IVisualElem clickedVe = IsClickedRecursive(e.NestedElements[i], x, y, ref bClicked);
						if (bClicked)
						{
							bIsClicked = true;
							return clickedVe;
						}
					}
				}
			}
			return elem;
		}


		//check whether the given element or a nested element in the element hierarchy is in a state to be modified (i.e. just hover over modification rectangle).
		//return the element in a state to be modified
		private IVisualElem IsClickedToModifyRecursive(IVisualElem elem, int x, int y, ref bool bIsClickedToModify)
		{
			IVisualElem5 e = elem as IVisualElem5; 
			if (e != null && e.NestedElements != null && e.NestedElements.Length > 0)
			{
				// contains nested visual elements
					
				for (int i = e.NestedElements.Length-1; i >= 0; --i)
				{
					IVisualElem retVal = IsClickedToModifyRecursive(e.NestedElements[i], x, y, ref bIsClickedToModify);
					if (bIsClickedToModify)
					{
						return retVal;
					}
				}
			}
			if (elem.IsClickedToModify(x,y))
				bIsClickedToModify = true;

			return elem;
		}

		//check whether the given element or a nested element in the element hierarchy is in a state to be edited.
		//return the element in the nested hierarch that is in a state to be edited.
		private IVisualElem IsClickedToEditRecursive(IVisualElem elem, int x, int y,ref Rectangle rect, ref bool bIsClickedToEdit)
		{
			IVisualElem5 e = elem as IVisualElem5; 
			
			if (elem.IsClickedToEdit(x,y,ref rect))
			{
				bIsClickedToEdit = true;
				bool bChildIsClicked = false;
				if (e != null && e.NestedElements != null && e.NestedElements.Length > 0)
				{
					// contains nested visual elements
					
					foreach (IVisualElem ve in e.NestedElements)
					{
						IVisualElem retVal = IsClickedToEditRecursive(ve, x, y, ref rect, ref bChildIsClicked);
						if (bChildIsClicked)
						{
							return retVal;
						}
					}
				}
			}

			return elem;
		}

	
		/// <summary>
		/// Ctrl+Shift cycles through overlapping elements, Shift toggles one element, and a plain
		/// click selects a single element. Returns true only when the selection was newly set or
		/// toggled.
		/// </summary>
		public bool Select( Control cControl, int x, int y, bool bShift, bool bCtrl )
		{
			bool bComeback = false;
			if (bCtrl && bShift)
			{
				// setting of selection flags for all visual elements
				for (int i=_vecElemList.Count-1; i >= 0; i--)
				{
					IVisualElem ve = GetVisualElem(i);
						if (ve.Selected)
						{
							ve.Selected = false;
							if (ve is IVisualElem15)
								((IVisualElem15)ve).FirstSelected = false;
							cControl.Invalidate();
						}
				}

				int n;
				// mouse clicked somewhere inside a visual element (including entirely or partially out of the visual
				// element pane)
				n = GetNextSelection(x, y);
				// deliberately nested if: we need that condition to evaluate correctly before sub-settings are made
				if (n >= 0 && GetVisualElem(n).IsClicked(x, y))
				{
					// The first selected element is marked so that selection lists put it first,
					// as the reference element.
					if (this.SelectionCount == 0 && GetVisualElem(n) is IVisualElem15)
						((IVisualElem15)(GetVisualElem(n))).FirstSelected = true;

					GetVisualElem(n).Selected = true;
					cControl.Invalidate();
					return true;
				}

				// at this point of execution the control flow has escaped the above nested if;
				// this is the case if the click was not on a visual element but only inside the visual pane
				for (int i=_vecElemList.Count-1; i >= 0; i--)
				{
					bool bClicked = false;
					IVisualElem foundVE = GetVisualElem(i);
					// selects also elements inside of group boxes
					foundVE = IsClickedRecursive(foundVE, x, y, ref bClicked);
					if (bClicked)
					{
						if (!foundVE.Selected)
						{
							if (this.SelectionCount == 0 && foundVE is IVisualElem15)
								((IVisualElem15)foundVE).FirstSelected = true;
							foundVE.Selected = true;
							bComeback = true;
						}
						cControl.Invalidate();
						break;
					}
				}
			}
			else if (bShift)
			{
				for (int i=_vecElemList.Count-1; i >=0; i--)
				{
					bool bClicked = false;
					IVisualElem foundVE = GetVisualElem(i);
					// selects also elements inside of group boxes
					foundVE = IsClickedRecursive(foundVE, x, y, ref bClicked);
					if (bClicked)
					{
						if (foundVE is IVisualElem15)
						{
							if (this.SelectionCount == 0 && !foundVE.Selected)
							{
								((IVisualElem15)foundVE).FirstSelected	= true;
							}
							else
							{
								((IVisualElem15)foundVE).FirstSelected	= false;
							}
						}
						foundVE.Selected = !foundVE.Selected;
						cControl.Invalidate();
						bComeback = true;
						break;
					}
				}
			}
			else
			{
				// check if we have to check if clicked on visual element to be edited
				for (int i=_vecElemList.Count-1; i >= 0; i--)
				{
					bool bClicked = false;
					IVisualElem foundVE = GetVisualElem(i);
					// Already the whole selection counts, not only subelements
					foundVE = IsClickedRecursive(foundVE, x, y, ref bClicked);

					// A click on an element that is already selected keeps the whole selection, so
					// a group can be dragged without losing it.
					if (foundVE.Selected && bClicked)
						return true;
				}

				// Everything, nested elements included, is deselected before the single new pick.
				SelectAll(false, false);
				cControl.Invalidate();

				for (int i=_vecElemList.Count-1; i >= 0; i--)
				{
					bool bClicked = false;
					IVisualElem foundVE = GetVisualElem(i);
					// selects also elements inside of group boxes
					foundVE = IsClickedRecursive(foundVE, x, y, ref bClicked);
					if (bClicked)
					{
						if (!foundVE.Selected)
						{
							foundVE.Selected = true;
							if (foundVE is IVisualElem15)
								((IVisualElem15)foundVE).FirstSelected = true;

							bComeback = true;
						}
						cControl.Invalidate();
						break;
					}
				}

			}
			cControl.Update();
			return bComeback;
		}

		public System.Windows.Forms.Cursor  GetCursor( int x, int y, ref CursorState csState )
		{
			System.Windows.Forms.Cursor cursor = null;
			for (int i=_vecElemList.Count-1; i >= 0; i--)
			{
				bool bFound = false;
				IVisualElem foundVE = GetVisualElem(i);
				foundVE = IsClickedRecursive(foundVE, x, y, ref bFound);
				if (bFound)
				{
					cursor = foundVE.GetCursor(x, y, ref csState);
					break;
				}
			}

			if (cursor == null)
				cursor = Cursors.Arrow;
			return cursor;
		}

		private void PaintSelectionRecursive(Graphics g, IVisualElem elem)
		{
			IVisualElem5 e = elem as IVisualElem5; 
			elem.PaintSelection(g);
			if (e != null && e.NestedElements != null && e.NestedElements.Length > 0)
			{
				// contains nested visual elements
				foreach (IVisualElem ve in e.NestedElements)
					PaintSelectionRecursive(g, ve);
			}
		}

		public void PaintSelection( Graphics g )
		{
			for (int i=0; i < _vecElemList.Count; i++)
			{
				IVisualElem visualElem = _vecElemList[i];
				PaintSelectionRecursive(g, visualElem);
			}
		}

		// returns number of selections
		public int GetSelectionRect( ref Rectangle rect )
		{
			Rectangle rectElem = Rectangle.Empty;
			rect = Rectangle.Empty;

			int nCount = 0;
			
			//2016.10.11 回転アイコン移動層のバグを修正 Start
			IVisualElem[] veToCal = SelectedElements;
			foreach (IVisualElem visualElem in veToCal)
			{
			    visualElem.GetRect(ref rectElem, false, false);
				if (nCount == 0)
					rect = rectElem;
				else
					rect = Rectangle.Union(rect, rectElem);
				nCount++;
			}
            //2016.10.11 回転アイコン移動層のバグを修正 End
			return nCount;
		}

		/// <summary>
		/// Find element that is clicked for modification.
		/// </summary>
		/// <remarks>
		/// If elements are nested, call FindToModifyId to retrieve an id path to the deep nested element.
		/// </remarks>
		/// <param name="x">hit test x coordinates</param>
		/// <param name="y">hit test y coordinates</param>
		/// <returns>index of topmost visual element in up to date z-order</returns>
		public int FindToModify( int x, int y )
		{
			// Goes from the bottom up to the top, so when selected elements overlap, the lowest
			// one in the list wins.
			for (int i=0; i < _vecElemList.Count; i++)
			{
				IVisualElem visualElem = GetVisualElem(i);
				if (visualElem.Selected && visualElem.IsClickedToModify(x, y))
					return i;
			}

			return -1;
		}

		/// <summary>
		/// private helper: auto recursive select/deselect all elements
		/// </summary>
		private void SelectAll(bool bSelect, IVisualElem elem, bool bTopLevel, bool bDoNotSelectTopLevel)
		{
			if (!(bDoNotSelectTopLevel && bTopLevel))
				elem.Selected = bSelect;

			if (elem is IVisualElem15)
				((IVisualElem15)elem).FirstSelected = false;

			if (elem is IVisualElem5)
			{
				// traverse nested visual elements
				IVisualElem5 e = (IVisualElem5)elem;
				if (e.NestedElements != null && e.NestedElements.Length > 0)
				{
					foreach (IVisualElem ve in e.NestedElements)
						SelectAll(bSelect, ve, false, bDoNotSelectTopLevel);
				}
			}
		}


		/// <summary>
		/// Select/deselect all elements
		/// </summary>
		/// <param name="bSelect">true to select all</param>
		public void SelectAll(bool bSelect)
		{
			SelectAll(bSelect, false);
		}

		/// <summary>
		/// Select/deselect all elements
		/// </summary>
		/// <param name="bSelect">true to select all</param>
		/// <param name="bDoNotSelectTopLevel">true to deselect all except root visual elements</param>
		private void SelectAll(bool bSelect, bool bDoNotSelectTopLevel)
		{
			for (int i = 0; i < _vecElemList.Count; i++)
				SelectAll(bSelect, GetVisualElem(i), true, bDoNotSelectTopLevel);
		}

		/// <summary>IVisualElemList3 property changed
		/// </summary>
		public IObject OwnerObject
		{
			get
			{
				return _ownerObject;
			}

			set
			{
				_ownerObject = value;
			}
		}


		private void AddSelectedElements( ArrayList alSelection, IVisualElem elem )
		{
			// The first selected element is put at index 0, so callers can rely on it as the
			// reference element.
			if (elem.Selected)
				if (elem is IVisualElem15 && ((IVisualElem15)elem).FirstSelected)
					alSelection.Insert(0, elem);
				else
					alSelection.Add(elem);

			if (elem is IVisualElem5)
			{
				IVisualElem5 e = (IVisualElem5)elem;
				if (e.NestedElements != null && e.NestedElements.Length > 0)
				{
					foreach (IVisualElem ve in e.NestedElements)
						AddSelectedElements(alSelection, ve);
				}
			}
		}

		private void AddSelectedElementsNoNestedSelection(List<IVisualElem> result, IVisualElem elem)
		{
			if (elem.Selected)
			{
				if (elem is IVisualElem15 && ((IVisualElem15)elem).FirstSelected)
					result.Insert(0, elem);
				else
					result.Add(elem);
			}
			else
			{
				// The children of a selected element are skipped, so moving a selection never
				// moves a nested element twice.
				if (elem is IVisualElem5 e)
				{
					if (e.NestedElements != null && e.NestedElements.Length > 0)
					{
						foreach (IVisualElem ve in e.NestedElements)
							AddSelectedElementsNoNestedSelection(result, ve);
					}
				}
			}
		}

		/// <summary>
		/// Get an array of all selected elements.
		/// </summary>
		/// <remarks>
		/// If there are selected elements within group boxes the nested selected elements are added.
		/// </remarks>
		public IVisualElem[] SelectedElements
		{
			get
			{
				ArrayList alSelection = new ArrayList();
				foreach (IVisualElem visualElem in _vecElemList)
					AddSelectedElements(alSelection, visualElem);

				IVisualElem[] arrVisualElems = new IVisualElem[alSelection.Count];
				alSelection.CopyTo(arrVisualElems);

				return arrVisualElems;
			}
		}

		/// <summary>
		/// Get an array of all selected elements - not with nested selected elements.
		/// </summary>
		/// <remarks>
		/// If there are selected elements within group boxes, don't add them to the selection
		/// (thus, offseting the selected element doesn't move its sibling element.)
		/// </remarks>
		private IEnumerable<IVisualElem> SelectedElementsNoNestedSelection
		{
			get
			{
				List<IVisualElem> result = new List<IVisualElem>();

				foreach (IVisualElem visualElem in _vecElemList)
					AddSelectedElementsNoNestedSelection(result, visualElem);

				return result;
			}
		}

		/// <summary>
		/// Returns the number of the selected elements.
		/// </summary>
		public int SelectionCount
		{
			get
			{
				// Builds the whole selection array on each call, so calling it in loops costs a
				// full tree walk every time.
				return SelectedElements.Length;
			}
		}

		public bool IsToUpdate(VisualUpdateFlags updateFlags)
		{
			foreach (IVisualElem visualElem in _vecElemList)
			{
				if (visualElem.IsToUpdate(updateFlags))
					return true;
			}
			return false;
		}

		public void Update(VisualUpdateFlags updateFlags)
		{
			// Text ids are written into copies of the text lists; the finally block stores every
			// copy even when a later element throws, so the ids already given keep their list
			// entries.
			if (updateFlags == VisualUpdateFlags.TextUpdate)
			{
				// Creates a copy of the related global text list to be modified. 
				// Makes sure the text list is updated by APEnvironment.ObjectMgr.SetObject()
				int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

				List<IMetaObject> copiedTextLists = new List<IMetaObject>();

				try
				{
					foreach (IVisualElem visualElem in _vecElemList)
						UpdateTextIds(copiedTextLists, visualElem);
				}
				finally
				{
					foreach (IMetaObject metaObject in copiedTextLists)
						APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
				}
			}
			else
			{
				for (int i=0; i < _vecElemList.Count; i++)
				{
					IVisualElem visualElem = _vecElemList[i];
					if (visualElem.IsToUpdate(updateFlags))
						visualElem.Update(updateFlags);
				}
			}
		}

		public void UpdateGlobalTextList(object globalTextListIn)
		{
			// Anything that is not a global text list object is ignored. The copies collected here
			// are not stored back by this method.
			IGlobalTextListObject globalTextList = globalTextListIn as IGlobalTextListObject;

			if (globalTextList != null)
			{
				List<IMetaObject> copiedTextLists = new List<IMetaObject>();
				copiedTextLists.Add(globalTextList.MetaObject);
				foreach (IVisualElem visualElem in _vecElemList)
					UpdateTextIds(copiedTextLists, visualElem);
			}
		}
		#endregion

		#region Additional localizable texts (ILocalizableTextPaths) (2014.09.12/3.5.9.3)
		private void UpdateTextIds(List<IMetaObject> textListsToModify, IVisualElem elem)
		{
			// The cast fails for elements that are not GenericVisualElem.
			GenericVisualElem ge = (GenericVisualElem)elem;

			// Text property.
			if (ge.Text != null && ge.Text.Length > 0)
				ge.TextId = Utilities.AddTextToGlobalTextList(ge.OwningObjectGuid, ge.Text, textListsToModify);

			// Tooltip property.
			if (ge.Tooltip != null && ge.Tooltip.Length > 0)
				ge.TooltipId = Utilities.AddTextToGlobalTextList(ge.OwningObjectGuid, ge.Tooltip, textListsToModify);


			// Descend nested visual elements.
			if (elem is IVisualElem5)
			{
				IVisualElem5 groupFrame = (IVisualElem5)elem;
				if (groupFrame.NestedElements != null && groupFrame.NestedElements.Length > 0)
				{
					foreach (IVisualElem nestedVisualElem in groupFrame.NestedElements)
						UpdateTextIds(textListsToModify, nestedVisualElem);
				}
			}

			//10.09.2015, The list of visual elements array get as member.
			if (elem is IVisualElem8)
			{
				IVisualElemList valElems = ((IVisualElem8)elem).GetSubElements();
				if (valElems != null && valElems.Count > 0)
				{
					foreach (IVisualElem nestedVisualElem in valElems)
						UpdateTextIds(textListsToModify, nestedVisualElem);
				}
			}
			// EndOf: 10.09.2015, The list of visual elements array get as member.


			// check for aditional localizable texts
			IVisualElem13 extElem = elem as IVisualElem13;
			if (extElem != null)
			{
				ICollection<ILocalizableTextPaths> collecion = extElem.AdditionalLocalizableTexts;
				if (collecion != null)
				{
					foreach (ILocalizableTextPaths locTextPaths in collecion)
					{
						IVisualElemMember owMem = elem.GetVisualElemMember(locTextPaths.TextPath);
						if (owMem != null)
						{
							IVisualElemMember owMemId = elem.GetVisualElemMember(locTextPaths.TextIDPath);
							string text = string.Empty;

							// A text path whose value is not a string makes this cast throw.
							string textValue = (string)owMem.Value;
							if (owMemId != null && textValue != null)
							{
								owMemId.Value = Utilities.AddTextToGlobalTextList(ge.OwningObjectGuid, textValue, textListsToModify);
							}
						}
					} // foreach (ILocalizableTextPaths locTextPaths in aditionalLocalizableTexts)
				} // if (aditionalLocalizableTexts != null)
			} // if( extElem != null )
		}
		#endregion


		#region IBackgroundSettings implementation

		public IBackgroundSettings Background
		{
			get
			{
				return _bgSettings;
			}
		}
		#endregion
		#region Additional painting

		public void DoAdditionalPainting(Graphics graphics)
		{
			foreach (IVisualElem visualElem in _vecElemList)
			{
				if (visualElem is IVisualElem5)
				{
					((IVisualElem5)visualElem).DoAdditionalPainting(graphics);
				}
			}
		}
		#endregion

		/// <summary>
		/// Runs after loading, so that values read into the old background fields are moved into
		/// the background settings before use.
		/// </summary>
		public override void AfterDeserialize()
		{
			OldBgSettingsCompatibility();
		}

		private void OldBgSettingsCompatibility()
		{
			// An old background color is carried over only when it differs from the initial white
			// value, so a stored pure white cannot be told apart from an unset one and does not
			// turn on the background color.
			if (_bgColor_OBSOLETE != VisualElemList.InitBgColor)
			{
				_bgSettings.BackgroundColor = _bgColor_OBSOLETE;
				// The old fields are reset after moving their values, so a later save or another
				// call does not copy them again.
				_bgColor_OBSOLETE = VisualElemList.InitBgColor;
				_bgSettings.UseBackgroundColor = true;
			}

			// A non-empty old bitmap id turns on the background bitmap and takes precedence over
			// any id already held in the settings.
			if (_stBgBitmapID_OBSOLETE != string.Empty)
			{
				_bgSettings.UseBackgroundBitmap = true;
				_bgSettings.BackgroundBitmapId = _stBgBitmapID_OBSOLETE;
				_stBgBitmapID_OBSOLETE = string.Empty;
			}
		}

        #region Id paths (Implementation of IVisualElemList5)

        /// <summary>
        /// Find element that is clicked for modification.
        /// </summary>
        /// <remarks>
        /// If elements are nested, call FindToModifyId to retrieve an id path to the deep nested element.
        /// </remarks>
        /// <param name="x">hit test x coordinates</param>
        /// <param name="y">hit test y coordinates</param>
        /// <returns>index of topmost visual element in up to date z-order</returns>
        public int FindToModifyId(int x, int y)
        {
            for (int i = 0; i < _vecElemList.Count; i++)
            {
                bool bIsClickedToModify = false;

                IVisualElem elem = GetVisualElem(i);
                elem = IsClickedToModifyRecursive(elem, x, y, ref bIsClickedToModify);
                // Only selected elements can be modified. An element without an id is skipped, and
                // the search goes on upward.
                if (elem.Selected && bIsClickedToModify)
                {
                    if (elem is IVisualElem6)
                        return ((IVisualElem6)elem).Id;
                }
            }

            return -1;
        }

        /// <summary>
        /// Find element that is clicked for editing.
        /// </summary>
        /// <remarks>
        /// If elements are nested, call FindToEditId to retrieve an id path to the deep nested element.
        /// </remarks>
        /// <param name="x">hit test x coordinates</param>
        /// <param name="y">hit test y coordinates</param>
        public int FindToEditId(int x, int y, ref Rectangle rect)
        {
            for (int i = _vecElemList.Count - 1; i >= 0; i--)
            {
                bool bIsClicked = false;
                IVisualElem elem = GetVisualElem(i);
				// retrieve likely deep clicked element
                elem = IsClickedRecursive(elem, x, y, ref bIsClicked);
                bool bIsClickedToEdit = false;
                elem = IsClickedToEditRecursive(elem, x, y, ref rect, ref bIsClickedToEdit);
                if (bIsClicked && bIsClickedToEdit)
                {
                    if (elem is IVisualElem6)
                        return ((IVisualElem6)elem).Id;
                }
                else if (bIsClicked)
                {
                    // object was clicked, but not edited
                    if (elem is IVisualElem6)
                        return -1;
                }
            }

            return -1; // not found
        }

        /// <summary>
        /// Find element that is clicked.
        /// </summary>
        /// <param name="x">hit test x coordinates</param>
        /// <param name="y">hit test y coordinates</param>
        public int FindElementId(int x, int y)
        {
            for (int i = _vecElemList.Count - 1; i >= 0; i--)
            {
                bool bIsClicked = false;
                IVisualElem elem = GetVisualElem(i);
				// retrieve likely deep clicked element
				elem = IsClickedRecursive(elem, x, y, ref bIsClicked);
                if (bIsClicked)
                {
                    if (elem is IVisualElem6)
                        return ((IVisualElem6)elem).Id;
                }
            }

            return -1; // not found
        }
        
        #endregion
    }
}
