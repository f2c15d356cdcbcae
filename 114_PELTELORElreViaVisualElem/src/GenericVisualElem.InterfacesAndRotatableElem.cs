/*
 * Makes up part of GenericVisualElem: interface members that mostly forward to the wrapped inner
 * element (_veVisualElem) or to the editor context, a cached description tree, a property tree
 * that is rebuilt when its diff mode changes, and the resize math that GetOffsetAndStretch applies
 * for Shift and Ctrl drags. The nested abstract VisualElem binds colour members through its owner
 * and holds the shared selection pens and brushes. RotatableVisualElem stores its angle in a bound
 * member and rotates points, hit tests and bounding boxes about _pCenter. It shows a rotation grip
 * only when the element type carries the rotatable attribute, an active target constraint allows
 * rotation, and the profile flag is set. Position-info objects carry the center and angle between
 * CreatePositionInfoObject and ApplyPositionInfoObject.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

using System.Collections.Generic;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository;

using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.VisualElem;
using System.Drawing.Imaging;


namespace PELTELOR.ElreVia.VisualElem
{
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.PropertyView;

	public partial class GenericVisualElem : GenericObject2, IVisualElem20, IVisualElemMemberProvider, IVisualElemSpecialPainting, IVisualElemUndoRedo
    {
		private static readonly Guid GUID_FIX_ELEM_GUID_FROM23 = new Guid("{9be410f3-bafd-4571-a331-286d062376a6}");

		private static readonly string GUID_VISUAL_TABLE_DELEGATE = "BC2A4FA5-14BB-4918-8204-CD9A59198925";

		internal abstract partial class VisualElem
		{
			public const int UNEDITABLE_FRAME = 5;

			/// <summary>
			/// Outer element that supplies the bound members; set once by the constructor and used
			/// by IsRotatable to look up its type name.
			/// </summary>
			protected GenericVisualElem _owner = null;

			private const int DRAGGING_SYMBOL_WIDTH_AND_HIGHT = 17;
			private const int DRAGGING_SYMBOL_OFFSET_X = 10;
			private const int DRAGGING_SYMBOL_OFFSET_Y = -8;

			#region Constructors

			/// <summary>
			/// Binds the fill and frame colour members through the owner, with white and black as
			/// defaults; the asserts act only in debug builds.
			/// </summary>
			public VisualElem(GenericVisualElem owner, IVisualElemMemberList memberList, bool bInit)
			{
				Debug.Assert(owner != null);
				Debug.Assert(memberList != null);

				_owner = owner;

				// Color.ToArgb returns a signed int, so the cast reinterprets it as unsigned:
				// white is -1, which becomes 0xFFFFFFFF.
				_vemFillColor	= owner.GetVisualElemMember("m_StaticColors.NormalColors.dwFillColor", true, (UInt32)Color.White.ToArgb());
				_vemFrameColor	= owner.GetVisualElemMember("m_StaticColors.NormalColors.dwFrameColor", true, (UInt32)Color.Black.ToArgb());
			}
			#endregion

			protected bool					_bSelected	   = false;		/// <summary>
			/// ist das Element ausgewählt
			/// </summary>
			protected bool					_bFirstSelected= false;		/// <summary>
			/// ist das Element das als erstes ausgewählte
			/// </summary>
			protected DragState				_dsDragState   = DragState.__DiffEndMarker;	/// <summary>
			/// wird das Element gezogen? Falls ja => in welcher Form
			/// </summary>

			protected Point					_pCenter = Point.Empty;			/// <summary>
			/// X-Wert des Mittelpunkt aus den Feldern m_dwCenterX und m_iCenterX
			/// </summary>
			private bool					_bHasStaticCenter = true;

			protected IVisualElemMember		_vemCenterX			= null;		/// <summary>
			/// enthält das Element m_StaticCenter.m_iCenterX des Features
			/// </summary>
			protected IVisualElemMember		_vemCenterY			= null;		/// <summary>
			/// enthält das Element m_StaticCenter.m_iCenterY des Features
			/// </summary>
			protected IVisualElemMember		_vemStaticType		= null;		/// <summary>
			/// m_StaticPosition.m_dwType
			/// </summary>
			protected IVisualElemMember		_vemFillColor		= null;		/// <summary>
			/// enthält das Element m_StaticColors.NormalColors.dwFillColor des Features
			/// </summary>
			protected IVisualElemMember		_vemFrameColor		= null;		/// <summary>
			/// enthält das Element m_StaticColors.NormalColors.dwFrameColor des Features
			/// </summary>

			protected SolidBrush			_brushSelection = null;
			/// <summary>
			/// The selection pens and brushes are shared by all painting in this class; the
			/// rotatable painting draws the inverse pen first and the normal pen over it, and
			/// chooses the first-selected variants when _bFirstSelected is set.
			/// </summary>
			protected SolidBrush			_brushSelectionTransparent = null;
			protected Pen					_penSelection = null;
			protected SolidBrush			_brushFirstSelection = null;
			protected SolidBrush			_brushFirstSelectionTransparent = null;
			protected Pen					_penFirstSelection = null;
			protected Pen					_penFirstSelectionInverse = null;
			protected Pen					_penSelectionInverse = null;
			protected Pen					_pen = null;

			/// <summary>
			/// Stays -1 until a modify point is chosen; RotatableVisualElem.GetNextGridPoint
			/// compares it with RotationGripIndex to skip grid snapping while rotating.
			/// </summary>
			protected int					_nModifyPoint = -1;
			protected int					_nXModify = 0, _nYModify = 0;

			protected int					_nPenWidth = 1;

			public event VisualElementDescriptionChangedHandler ElementDescriptionChanged;

			/// <summary>
			/// Each concrete element shape supplies these geometry, hit-test and mouse operations.
			/// </summary>
			public abstract Rectangle GetRect();
			public abstract IVisualElemMember[] GetPositionMembers();
			public abstract void Invalidate(InvalidationFlags ifFlags);
			public abstract void Offset(int xOffset, int yOffset);
			public abstract void GetModifyPoint(out int nModifyPoint, out Point pElemPoint);
			public abstract void ModifyPoint(int nModifyPoint, int xOffset, int yOffset, Point pElemPoint, ModifyPointAction modifyPointAction);
			public abstract void SetRect(int x, int y, int width, int height);
			public abstract void StretchElem(double xFactor, double yFactor, bool bForceMirrorX, bool bForceMirrorY);
			public abstract bool IsClicked(int x, int y);
			public abstract bool IsClickedToEdit(int x, int y, ref Rectangle rect);
			public abstract bool IsClickedToModify(int x, int y);
			public abstract bool HandleMouse(Control control, MessageType mtType, int x, int y);
			public abstract System.Windows.Forms.Cursor GetModifyCursor();

			public abstract bool HandleMouseOnCreate(Control control, MessageType mtType, int x, int y);

			/// <summary>
			/// Get data that is needed to do optimized repaints
			/// </summary>
			/// <returns>null if no optimization is possible / implemented</returns>
			internal virtual object CreatePositionInfoObject() { return null;}

			/// <summary>
			/// Default does nothing, matching the null returned by CreatePositionInfoObject; the
			/// rotatable override casts its argument to PositionInfoRotatable.
			/// </summary>
			internal virtual void	ApplyPositionInfoObject(object positionInfo) { }

			/// <summary>
			/// Default ignores the context; RotatableVisualElem overrides it to read the rotation
			/// target constraint.
			/// </summary>
			internal virtual void SetEditorContext(IVisualElemEditiorContext context) { }
		};

		/// <summary>
		/// Turns a drag from rOld to rNew into a top-left offset and per-axis stretch factors, and
		/// may rewrite rNew. Shift on a corner, without Ctrl, keeps the aspect ratio. Ctrl, unless
		/// _bIgnoreCtrl is set, resizes symmetrically about the center, and adding Shift on a
		/// corner also makes it uniform. A zero old width or height gives a stretch of 1, and the
		/// mirror flag is set only if the new size is negative.
		/// </summary>
		private void GetOffsetAndStretch(
			Rectangle rOld, ref Rectangle rNew,
			out Int32 xOff, out Int32 yOff,
			out Double xStretch, out Double yStretch, 
			out bool bForceMirrorX, out bool bForceMirrorY,
			GenericVisualElem.VisualElem.RectEditPoint modifyPoint)
		{
			bool bShift = false, bControl = false;

			// Control.ModifierKeys reads the keyboard state when the method runs, not the state
			// when the drag started.
			if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
				bShift = true;

			if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
				bControl = true;

			if (_bIgnoreCtrl)
				bControl = false;

			xOff = rNew.X - rOld.X;
			yOff = rNew.Y - rOld.Y;

			bForceMirrorX = false;
			bForceMirrorY = false;

			// Guards the division: old width 100 and new width 150 give 1.5, while old width 0
			// gives 1 because no ratio exists.
			if (0 == rOld.Width)
			{
				if (rNew.Width < 0)
					bForceMirrorX = true;
				xStretch = 1;
			}
			else
				xStretch = (Double)rNew.Width / (Double)rOld.Width;

			if (0 == rOld.Height)
			{
				if (rNew.Height < 0)
					bForceMirrorY = true;
				yStretch = 1;
			}
			else
				yStretch = (Double)rNew.Height / (Double)rOld.Height;

			// Uniform corner scaling keeps the larger factor for both axes; for example, x 1.5 and
			// y 1.2 become 1.5 each, and bStretchiness records that x won.
			if (bShift && !bControl && (modifyPoint == GenericVisualElem.VisualElem.RectEditPoint.TopLeft ||
				modifyPoint == GenericVisualElem.VisualElem.RectEditPoint.TopRight ||
				modifyPoint == GenericVisualElem.VisualElem.RectEditPoint.BottomLeft ||
				modifyPoint == GenericVisualElem.VisualElem.RectEditPoint.BottomRight))
			{
				Boolean bStretchiness = false;

				if (xStretch > yStretch)
				{
					bStretchiness = true;
					yStretch = xStretch;
				}
				else
					xStretch = yStretch;

				// Here the height was derived rather than dragged, and the bottom edge must stay
				// fixed, so Y is moved up: old Y 10, height 40, factor 1.5 give height 60, dNewTop
				// -20, new Y -10, and the bottom stays at 50.
				if ((bStretchiness && modifyPoint == GenericVisualElem.VisualElem.RectEditPoint.TopRight) ||
					modifyPoint == GenericVisualElem.VisualElem.RectEditPoint.TopLeft)
				{
					double dNewHeight = rOld.Height * xStretch;
					double dNewTop = rOld.Height - dNewHeight;

					rNew.Y = (Int32)(rOld.Y + Math.Round(dNewTop));
					rNew.Height = (Int32)Math.Round(dNewHeight);

					yOff = rNew.Y - rOld.Y;
				}

				// Same for the left edge when the width was derived: old X 0, width 100, factor
				// 1.2 give width 120 and new X -20, so the right edge stays at 100.
				if ((!bStretchiness && modifyPoint == GenericVisualElem.VisualElem.RectEditPoint.BottomLeft) ||
					modifyPoint == GenericVisualElem.VisualElem.RectEditPoint.TopLeft)
				{
					double dNewWidth = rOld.Width * yStretch;
					double dNewLeft = rOld.Width - dNewWidth;

					rNew.X = (Int32)(rOld.X + Math.Round(dNewLeft));
					rNew.Width = (Int32)Math.Round(dNewWidth);

					xOff = rNew.X - rOld.X;
				}
			}

			else if (bControl)
			{
				// With Shift on a corner, the center resize also takes the larger factor for both
				// axes.
				if (bShift && (modifyPoint == GenericVisualElem.VisualElem.RectEditPoint.TopLeft ||
					modifyPoint == GenericVisualElem.VisualElem.RectEditPoint.TopRight ||
					modifyPoint == GenericVisualElem.VisualElem.RectEditPoint.BottomLeft ||
					modifyPoint == GenericVisualElem.VisualElem.RectEditPoint.BottomRight))
				{
					if (xStretch > yStretch)
						yStretch = xStretch;
					else
						xStretch = yStretch;
				}

				// The dragged edge moved by (stretch - 1) * old size, and the opposite edge moves
				// by the same amount, so the total factor is 2 * stretch - 1. For example, height
				// 40 and stretch 1.25 give 60 with an offset of 20. An odd rounded offset such as
				// 21 becomes 22, so each side grows by 11.
				Double dNewHeight = rOld.Height * (yStretch * 2 - 1);
				double dYOffset = dNewHeight - rOld.Height;
				//Runden auf glatte zahlen
				if ((Int32)Math.Round(dYOffset) % 2 != 0)
					dYOffset++;

				rNew.Height = (Int32) Math.Round(rOld.Height + dYOffset);
				// Shifts the top up by half the growth, so the center stays in place.
				rNew.Y = rOld.Y - (Int32) Math.Round((rNew.Height - rOld.Height) / 2.0);
				yOff = rNew.Y - rOld.Y;
				// Recomputes the factor from the rounded final height, so the caller scales by
				// exactly the size that rNew now holds.
				yStretch = 0 == rOld.Height ? 1 : (Double) rNew.Height / (Double) rOld.Height;

				Double dNewWidth = rOld.Width * (xStretch * 2 - 1);
				double dXOffset = dNewWidth - rOld.Width;
				//Runden auf glatte zahlen
				if ((Int32)Math.Round(dXOffset) % 2 != 0)
					dXOffset++;

				rNew.Width = (Int32)Math.Round(rOld.Width + dXOffset);
				rNew.X = rOld.X - (Int32) Math.Round((rNew.Width - rOld.Width) / 2.0);
				xOff = rNew.X - rOld.X;
				xStretch = 0 == rOld.Width ? 1 : (Double)rNew.Width / (Double) rOld.Width;
			}
		}

		/// <summary>
		/// If a node is given, its member is found by id and path and removed from the member list;
		/// the property tree is rebuilt in every case, including a null node.
		/// </summary>
		private void OnFrameReferenceChanged(IBasicTypeNode tnCounter)
		{
			if (tnCounter != null)
			{
				IVisualElemMember member = GetVisualElemMember(tnCounter.CRCIdNumber, tnCounter.CompletePath, false, null);
				if (member != null)
					_memberList.Remove(member);
			}
			CreatePropertyTree();
		}

		#region Implementation of IVisualElem11

		/// <summary>
		/// Returns the stored array itself, so later in-place updates show through references
		/// returned earlier.
		/// </summary>
		public Guid[] GetElementSpecificLanguageModelGuids()
		{
			return _guidsLanguageModel;
		}

		/// <summary>
		/// Replaces every GUID in place with a fresh one, keeping the array length, then repeats
		/// this on nested elements that implement IVisualElem4; other nested elements are skipped.
		/// </summary>
		public void UpdateElementSpecificLanguageModelGuids()
		{
			for (int i = 0; i < _guidsLanguageModel.Length; i++)
				_guidsLanguageModel[i] = Guid.NewGuid();
			if (_veVisualElem.NestedElements != null)
			foreach (IVisualElem veNestedElement in _veVisualElem.NestedElements)
			{
				IVisualElem4 veNestedElementSpecific = veNestedElement as IVisualElem4;
				if(veNestedElementSpecific != null)
					veNestedElementSpecific.UpdateElementSpecificLanguageModelGuids();
			}
		}
		#endregion

		/// <summary>
		/// Each get builds a new ElementEditState snapshot; set applies only ElementEditState
		/// values and silently ignores null or any other type.
		/// </summary>
		public IVisualElemEditState EditState
		{
			get
			{
				return new GenericVisualElem.ElementEditState(this);
			}

			set
			{
				if (value != null && value is GenericVisualElem.ElementEditState )
				{
					((GenericVisualElem.ElementEditState)value).AssignToElem(this);
				}
			}
		}


		/// <summary>
		/// Kontextmenü-Hotkeys einer VisualElement bzw. deren NestedElements/NestedElementAdapters holen.
		/// </summary>
		/// <param name="availableKeysProvider">Liste alle bekannten ElreVia-Hotkeys</param>
		/// <param name="hotkeysConfig">Konfiguration der Kontextmenü-Hotkeys einer VisuelElement.</param>
		public void SetHotkeysInformation( object availableKeysProvider, object hotkeysConfig )
		{
           	// The as casts pass null for any argument that does not implement the expected
           	// interface.
           	_editorContext.SetHoteysInfo( availableKeysProvider as IAvailableHotkeysProvider, hotkeysConfig as IHotkeysConfiguration );    
		}

		public event VisualElementHotkeyConfigurationChangedEventHandler HotkeysChanged;

		/// <summary>
		/// Null arguments are rejected even when no handler is attached.
		/// </summary>
		internal void RaiseHotkeysChanged(VisualElementHotkeyConfigurationChangedEventArgs eventArgs)
		{
			if (eventArgs == null)
				throw new ArgumentNullException("eventArgs");

			if (HotkeysChanged != null)
				HotkeysChanged(this, eventArgs);
		}

		/// <summary>
		/// Without a provider from the editor context, each get creates a new provider of all
		/// standard keys.
		/// </summary>
		internal IAvailableHotkeysProvider HotkeysProvider
		{
			get
			{
				if (_editorContext.AvailableHotkeysProvider != null)
					return _editorContext.AvailableHotkeysProvider;
				else
					return APEnvironment.CreateAllStandardKeysHotkeyProvider();
			}
		}

		public IVisualElemMemberList GetMemberList( object createArguments, object visualObject )
		{
			return MemberList;
		}

		public IVisualElemDelegate ElemDelegate
		{
			get
			{
				return _visualElemDelegate;
			}
		}

		/// <summary>
		/// Clearing the cache first forces a build with this target and prefix instead of a tree
		/// cached for other arguments; clearing it again afterwards keeps this prefixed tree from
		/// being served by later cached lookups.
		/// </summary>
		public ITypeNodeTree GetDescriptionTreeWithPrefix(VisualTargetType targetType, string stPrefix)
		{
			if (stPrefix == null)
				throw new ArgumentNullException("stPrefix");

			InvalidateDescriptionTree();
			ITypeNodeTree result = GetDescriptionTreeWithPrefixHelp(targetType, stPrefix);
			InvalidateDescriptionTree();

			return result;
		}

		internal void InvalidateDescriptionTree()
		{
			_cachedDescriptionTree = null;
		}

		/// <summary>
		/// A cached tree is returned whatever target and prefix are passed, since the cache does
		/// not record them. Otherwise the original tree is instantiated against the member list and
		/// this element, and its owner is set. A missing original tree gives null. Any exception,
		/// including a failed cast to TypeNodeTree, is turned into a null result.
		/// </summary>
		public ITypeNodeTree GetDescriptionTreeWithPrefixHelp(VisualTargetType targetType, string stPrefix)
		{
			try
			{
				if (_cachedDescriptionTree != null)
					return _cachedDescriptionTree;

				if (OriginalDescriptionTree != null)
				{
					_cachedDescriptionTree = (TypeNodeTree)OriginalDescriptionTree.GetTypeNodeTreeByInstance(_memberList, this, targetType, stPrefix);
					if (_cachedDescriptionTree != null)
						_cachedDescriptionTree.SetOwner(this);
				}

				return _cachedDescriptionTree;
			}
			catch (Exception)
			{
				return null;
			}
		}

		#region Implementation SpecialPainting

		internal Hashtable SubElements
		{
			get { return _subElements; }
		}

		#region IVisualElemSpecialPainting implementation

		/// <summary>
		/// Inner elements without special painting report NormalPaint.
		/// </summary>
		public SpecialPaintMode PaintMode
		{
			get
			{
				IVisualElemSpecialPainting si = _veVisualElem as IVisualElemSpecialPainting;
				if (si == null)
					return SpecialPaintMode.NormalPaint;
				else
					return si.PaintMode;
			}
		}

		/// <summary>
		/// Does nothing when the inner element lacks special painting.
		/// </summary>
		public void Paint(SpecialPaintMode paintInfo, Graphics g)
		{
			IVisualElemSpecialPainting si = _veVisualElem as IVisualElemSpecialPainting;
			if (si == null)
				return;
			si.Paint(paintInfo, g);
		}

		#endregion
		#endregion

		/// <summary>
		/// A null context is rejected before any state changes; the wrapped EditorContext is kept
		/// here, and the raw context goes to the inner element so rotatable elements can
		/// re-evaluate their constraint.
		/// </summary>
		public void SetEditorContext(IVisualElemEditiorContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			_editorContext = new EditorContext(context, this);
			_veVisualElem.SetEditorContext(context);
		}

		internal EditorContext _EditorContext
		{
			get { return _editorContext; }
		}

		/// <summary>
		/// A negative handle means the context has no project, so the primary project is used; with
		/// no primary project, the negative value is returned.
		/// </summary>
		internal int ProjectHandleFromEditorContext
		{
			get
			{
				int projectHandle = _editorContext.ProjectHandle;
				if (projectHandle < 0 && APEnvironment.Engine.Projects.PrimaryProject != null)
					projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				return projectHandle;
			}
		}

		public IVisualElem NestedElementParent
		{
			get
			{
				return _veNestedElementParent;
			}

			set
			{
				_veNestedElementParent = value;
			}
		}

		/// <summary>
		/// The ref rectangle is always overwritten with the inner element's result for the given
		/// flags.
		/// </summary>
		public void GetRect(ref Rectangle rect, bool bOriginal, bool bNormalize, bool bAbsolutePosition)
		{
			rect = _veVisualElem.GetRect(bOriginal, bNormalize, bAbsolutePosition);
		}

		/// <summary>
		/// Collects nodes with the I18N attribute from every root of the description tree. An I18N
		/// node yields an id and text path pair only if exactly one I18nId node and exactly one
		/// I18nText node lie below it. The result is null when the tree is missing or has no I18N
		/// nodes, and an empty list when no I18N node qualifies.
		/// </summary>
		public System.Collections.Generic.ICollection<ILocalizableTextPaths> AdditionalLocalizableTexts
		{
			get
			{
				List<ILocalizableTextPaths> result = null;

				ITypeNodeTree tnTree = DescriptionTree;

				List<ITypeNode> i18NTNs = null;
				if (tnTree != null)
				{
					foreach (ITypeNode tnRoot in tnTree.TypeNodes)
					{
						ITypeNode[] i18nNodes = Utilities.FindTypeNodesByAttribute(tnRoot, "I18N");
						if(i18nNodes != null)
						{
							if (i18NTNs == null)
							{
								i18NTNs = new List<ITypeNode>();
							}
							i18NTNs.AddRange(i18nNodes);
						}
					}
				}
				if (i18NTNs != null)
				{
					result = new List<ILocalizableTextPaths>();
					foreach (ITypeNode tnI18N in i18NTNs)
					{ 
						ITypeNode[] idNodes = Utilities.FindTypeNodesByAttribute(tnI18N, "I18nId");
						ITypeNode[] textNodes = Utilities.FindTypeNodesByAttribute(tnI18N, "I18nText");
						if (idNodes != null && 1 == idNodes.Length && textNodes != null && 1 == textNodes.Length)
						{
							LocalizableTextPaths ltp = new LocalizableTextPaths(idNodes[0].CompletePath, textNodes[0].CompletePath);
							result.Add(ltp);
						}
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Returns the stored list itself, so callers can change it.
		/// </summary>
		public ArrayList UserMgmtAccesRights
		{
			get { return _userManagementAccessRights; }
		}

		#region Member IVisualElem12

		public int ElementId
		{
			get {return _Id;}
		}

		public bool FirstSelected
		{
			get { return _veVisualElem.FirstSelected;}
			set { _veVisualElem.FirstSelected = value; }
		}
		#endregion

		#region Implementation of IVisualElem19
		/// <summary>
		/// The is test already fails for null, and it also accepts subclasses of VisualRectElem.
		/// </summary>
		public bool RectangleType
		{
			get
			{
				if ((_veVisualElem != null) && (_veVisualElem is VisualRectElem))
					return true;
				else
					return false;
			}
		}

        public event EventHandler<VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights> HotkeysWithAccessRightsChanged;

		#endregion

		#region Implementation of IVisualElem20
		public IVisualElemMember GetVisualElemMember(long id)
		{
			return _memberList.GetVisualElemMemberByTypeNodeId(id);
		}

        public IPropertyViewNode GetPropertyRootNodeForDiff()
        {
            return GetPropertyRootNode(true /*forDiff*/);
        }

        /// <summary>
        /// The flag from GetChangeHandlingElement is discarded; only the element is returned.
        /// </summary>
        public IVisualElem GetOwningElement(ITypeNode typeNode)
        {
            bool notUsed;
            return GetChangeHandlingElement(typeNode, out notUsed);
        }

        internal void RaiseHotkeysWithAccessRighsChanged(VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights eventArgs)
        {
            if (eventArgs == null)
                throw new ArgumentNullException("eventArgs");

            if (HotkeysWithAccessRightsChanged != null)
                HotkeysWithAccessRightsChanged(this, eventArgs);
        }

        /// <summary>
        /// Its identity, compared with the sentinel item's Tag, tells whether the current property
        /// tree was built for a diff.
        /// </summary>
        private static readonly object s_DiffPropertyMarker = new object();

        /// <summary>
        /// Runs AfterSerialize first, then rebuilds when no tree exists, the tree is empty, or it
        /// was built for the other mode. Because _sentinel is shared, alternating diff and normal
        /// requests rebuild on every call.
        /// </summary>
        private IPropertyViewNode GetPropertyRootNode(bool forDiff)
        {
            AfterSerialize();
            if (_sentinel == null || _sentinel.ChildCount == 0 || forDiff != PropertyTreeUsedForDiff(_sentinel))
                CreatePropertyTree(forDiff);

            return _sentinel; 
        }

        /// <summary>
        /// Reference equality: only a Tag holding that very marker counts as a diff tree.
        /// </summary>
        private bool PropertyTreeUsedForDiff(IPropertyViewNode sentinel)
        {
            Debug.Assert(sentinel != null, "sentinel != null");

            // The _sentinel node represents a fake element sentinel (compare GenericVisualElem.CreatePropertyTree).
            return sentinel.Item.Tag == s_DiffPropertyMarker;
        }
		#endregion

		/// <summary>
		/// Adds rotation to a visual element, keeping the angle in a bound member and turning
		/// points about _pCenter. The rotation grip and dashed selection frame appear only when
		/// IsRotatable holds and the profile flag is set. Subclasses name the grip's modify point
		/// index and create the position-info object.
		/// </summary>
		internal abstract class RotatableVisualElem : VisualElem, IVisualElemTransformation
		{
			/// <summary>
			/// The grip center lies 24 - 10 / 2 = 19 units above the base point, in negative Y.
			/// </summary>
			private const int ROTATION_GRIP_DIAMETER = 10;
			private const int ROTATION_GRIP_OFFSET = 24;

			/// <summary>
			/// Path of the angle member; reading it in the constructor runs any override before the
			/// derived constructor body, so overrides must not depend on derived fields.
			/// </summary>
			virtual protected string VisualElemMemberAngle
			{
				get { return "m_StaticPosition.m_iAngle"; }
			}
			/// <summary>
			/// Bound in the constructor with default 0; both GetAngle and SetAngle go through it.
			/// </summary>
			private IVisualElemMember _vemRotAngle = null;
			/// <summary>
			/// Changed only by SetEditorContext; it is one of the two conditions of IsRotatable.
			/// </summary>
			private bool _bIsRotatableByTargetConstraint = false;

			public RotatableVisualElem(GenericVisualElem owner, IVisualElemMemberList memberList, bool bInit)
				: base(owner, memberList, bInit)
			{
				_vemRotAngle = owner.GetVisualElemMember(VisualElemMemberAngle, true, 0);
			}

			/// <summary>
			/// Base is where the lever attaches to the rectangle, and Grip is the center of the
			/// round handle.
			/// </summary>
			protected struct RotationGripPoints {
				public Point Base;
				public Point Grip;

				public RotationGripPoints(Point Base, Point Grip) {
					this.Base = Base;
					this.Grip = Grip;
				}
			}

			/// <summary>
			/// Rotates the given point in place by the current angle around _pCenter.
			/// </summary>
			public void RotatePoint(ref Point pt)
			{
				pt = pt.RotatedAt(GetAngle(), _pCenter);
			}

			public bool IsRotation
			{
				get
				{
					return (GetAngle() != 0);
				}
			}

			/// <summary>
			/// Rotating the click by the negative angle maps it back into the unrotated frame, so
			/// the unrotated edit rectangle can be tested directly; no edit rectangle means no hit.
			/// </summary>
			public override bool IsClickedToEdit(int x, int y, ref System.Drawing.Rectangle rect)
			{
				if (!GetEditRect(ref rect))
					return false;
				{
					Point pt = new Point(x, y).RotatedAt(-GetAngle(), _pCenter);
					return rect.Contains(pt);
				}
			}

			/// <summary>
			/// Returns the axis-aligned box that encloses the rotated element.
			/// </summary>
			public override System.Drawing.Rectangle GetSurroundingRect()
			{
				Rectangle r = GetRect();
				int angle = GetAngle();
				return CalculateSurroundingRect(r, angle, _pCenter);
			}

           	/// <summary>
           	/// Resets the flag, then sets it if any active constraint is named exactly
           	/// RotateInteriorBy. A null constraint list leaves rotation off.
           	/// </summary>
           	internal override void SetEditorContext(IVisualElemEditiorContext context)
            {
				_bIsRotatableByTargetConstraint = false;
				if(context.TargetConstraints != null)
				{
					foreach (IVisualElemTargetConstraint constraint in context.TargetConstraints)
					{
						if (constraint.Name.Equals("RotateInteriorBy"))
							if (constraint.Active)
								_bIsRotatableByTargetConstraint = true;
					}
				}
			}

			/// <summary>
			/// Angle 0 returns the rectangle unchanged. Otherwise the box spans the min and max of
			/// the four rotated corners: a 100x20 rectangle at (0,0) turned 90 about (50,10) gives
			/// about (40,-40,20,100).
			/// </summary>
			static Rectangle CalculateSurroundingRect(Rectangle rect, int angle, Point center)
			{
				if (angle == 0)
					return rect;

				Point p1 = rect.Location.RotatedAt(angle, center);
				Point p2 = (rect.Location + new Size(rect.Width, 0)).RotatedAt(angle, center);
				Point p3 = (rect.Location + rect.Size).RotatedAt(angle, center);
				Point p4 = (rect.Location + new Size(0, rect.Height)).RotatedAt(angle, center);

				int[] xs = new int[] { p1.X, p2.X, p3.X, p4.X };
				int[] ys = new int[] { p1.Y, p2.Y, p3.Y, p4.Y };

				return new Rectangle(xs.Min(),
					ys.Min(),
					xs.Max() - xs.Min(),
					ys.Max() - ys.Min());
			}

			protected override int GetAngle()
			{
				TypeSafeInteger vemAngle = new TypeSafeInteger(_vemRotAngle);
				return vemAngle.AsInt;
			}

			/// <summary>
			/// Snapping is skipped while the rotation grip is dragged, so the angle follows the
			/// mouse; every other point snaps through the base.
			/// </summary>
			protected override void GetNextGridPoint(ref int x, ref int y)
			{
				if (!IsRotationGrip (_nModifyPoint))
					base.GetNextGridPoint(ref x, ref y);
			}

			/// <summary>
			/// Writes the member, then pushes the new value to the property view item if one
			/// exists, so the displayed angle stays current.
			/// </summary>
			protected void SetAngle(int angle)
			{
				TypeSafeInteger vemAngle = new TypeSafeInteger(_vemRotAngle);
				vemAngle.Assign(angle);

				if(PiRotAngle != null)
					PiRotAngle.DataObject = _vemRotAngle.Value;
			}

			/// <summary>
			/// The lever is drawn twice at the same coordinates. Only the normal pens are switched
			/// to dashes, so the solid inverse line shows in the gaps. The pens are shared fields,
			/// so their dash styles are restored afterwards or later painting would stay dashed.
			/// </summary>
			protected void PaintElementRotationGrip(System.Drawing.Graphics g, System.Drawing.Rectangle elemRect)
			{
				if (IsRotatable)
				if (VisualizationProfileVersions.GE_V35_11)
				{
					RotationGripPoints ps = GetRotationGripPosition(elemRect, _pCenter);
					// Draw rotation lever.
					{
						int correctionBase = -1;// 1 (correction to avoid the visible painting of arrow end in viso1) or -1 (visibility of arrow end specified by visualisation profile)
						// Extending the lever by the grip radius of 5 ends it at the circle's
						// lower edge.
						int correctionGrip = 5;

						DashStyle backupSelect = _penSelection.DashStyle;
						DashStyle backupFirstSelect = _penFirstSelection.DashStyle;
						_penSelection.DashStyle = DashStyle.Dash;
						_penFirstSelection.DashStyle = DashStyle.Dash;

						g.DrawLine(_bFirstSelected ? _penFirstSelectionInverse : _penSelectionInverse, ps.Base + new Size(0, correctionBase), ps.Grip + new Size(0, correctionGrip));
						g.DrawLine(_bFirstSelected ? _penFirstSelection : _penSelection, ps.Base + new Size(0, correctionBase), ps.Grip + new Size(0, correctionGrip));

						_penSelection.DashStyle = backupSelect;
						_penFirstSelection.DashStyle = backupFirstSelect;
					}

					// Draw rotation grip (round shape with 'X').
					{
						// Converts the grip center into the top-left corner of its 10x10 bounding
						// box.
						int gripX = ps.Grip.X - (ROTATION_GRIP_DIAMETER / 2);
						int gripY = ps.Grip.Y - (ROTATION_GRIP_DIAMETER / 2);

						g.DrawEllipse(_bFirstSelected ? _penFirstSelectionInverse : _penSelectionInverse, gripX, gripY, ROTATION_GRIP_DIAMETER, ROTATION_GRIP_DIAMETER);
						// The inner ring is inset by 1 on each side, drawn at +1 with size 8.
						g.DrawEllipse(_bFirstSelected ? _penFirstSelection : _penSelection, gripX + 1, gripY + 1, ROTATION_GRIP_DIAMETER - 2, ROTATION_GRIP_DIAMETER - 2);
						g.FillEllipse(_bFirstSelected ? _brushFirstSelectionTransparent : _brushSelectionTransparent, gripX, gripY, ROTATION_GRIP_DIAMETER, ROTATION_GRIP_DIAMETER);
					}
				}
			}

			/// <summary>
			/// Uses the same two-pen dash method as the rotation grip, under the same rotatable and
			/// profile conditions.
			/// </summary>
			protected void PaintSelectionRect(System.Drawing.Graphics g, Rectangle rect)
			{
				if (IsRotatable)
					if (VisualizationProfileVersions.GE_V35_11)
					{
						DashStyle backupSelect = _penSelection.DashStyle;
						DashStyle backupFirstSelect = _penFirstSelection.DashStyle;
						_penSelection.DashStyle = DashStyle.Dash;
						_penFirstSelection.DashStyle = DashStyle.Dash;

						g.DrawRectangle(_bFirstSelected ? _penFirstSelectionInverse : _penSelectionInverse, rect);
						g.DrawRectangle(_bFirstSelected ? _penFirstSelection : _penSelection, rect);

						_penSelection.DashStyle = backupSelect;
						_penFirstSelection.DashStyle = backupFirstSelect;
					}

			}


			/// <summary>
			/// Takes modify point index 1 of the rectangle as the lever base and places the grip
			/// above it.
			/// </summary>
			protected RotationGripPoints GetRotationGripPosition(System.Drawing.Rectangle rect, Point center)
			{
				Point top = Point.Empty;
				base.GetRectModifyPoint(rect, ref top, 1);

				Point grip = top + new Size(0, -(ROTATION_GRIP_OFFSET - ROTATION_GRIP_DIAMETER / 2));
				return new RotationGripPoints(top, grip);
			}

			/// <summary>
			/// Looks up the installed element by the owner's type name on every call, and needs
			/// both the VisualElem_Rotatable attribute and an active constraint.
			/// </summary>
			private bool IsRotatable
			{
				get
				{
					IVisualElementIdentification5 ev5 = APEnvironment.VisualElementRepository.FindInstalledElement(_owner.TypeName) as IVisualElementIdentification5;
					if ((ev5 != null) && ev5.HasAttribute("VisualElem_Rotatable") && _bIsRotatableByTargetConstraint) 
						return true;
					return false;
				}
			}

			/// <summary>
			/// Hits only inside the 10x10 square around the grip center, and only while the element
			/// is selected.
			/// </summary>
			protected bool IsClickedIntoRotationGrip(System.Drawing.Rectangle rect, Point p)
			{
				if (VisualizationProfileVersions.GE_V35_11 && IsRotatable && Selected)
				{
					RotationGripPoints ps = GetRotationGripPosition(rect, _pCenter);
					Rectangle rg = new Rectangle(ps.Grip - new Size(ROTATION_GRIP_DIAMETER / 2, ROTATION_GRIP_DIAMETER / 2), new Size(ROTATION_GRIP_DIAMETER, ROTATION_GRIP_DIAMETER));
					return rg.Contains(p);
				}
				return false;
			}

			protected bool IsClickedIntoCenter(Point p)
			{
				return GetCenterRect().Contains(p);
			}

			/// <summary>
			/// Sets the angle first, then calls the abstract four-argument SetRect.
			/// </summary>
			protected void SetRect(int x, int y, int width, int height, int angle)
			{
				SetAngle(angle);
				SetRect(x, y, width, height);
			}

			/// <summary>
			/// Loaded from resources on first use, then shared by all rotatable elements.
			/// </summary>
			protected static Cursor RotationCursor
			{
				get
				{
					if (s_RotationCursor == null)
						s_RotationCursor = APEnvironment.Engine.ResourceManager.GetCursor(typeof(VisualElem), "PELTELOR.ElreVia.VisualElem.Resources.RotateElement.cur");
					return s_RotationCursor;
				}
			}

			private static Cursor s_RotationCursor = null;

			/// <summary>
			/// Can be null, which SetAngle checks before updating the view.
			/// </summary>
			private IPropertyViewItem PiRotAngle
			{
				get
				{
					return GetPropertyViewItem(_vemRotAngle);
				}
			}

			/// <summary>
			/// Measures the center-to-mouse and center-to-grip vectors against (0,1), making each
			/// angle negative when its X is positive, and stores their difference. A negative
			/// result gets 360 added, so -30 becomes 330. A mouse exactly on the center leaves the
			/// angle unchanged.
			/// </summary>
			protected void Rotate(Point centner, Point gripPos, Point newPos)
			{
				DrawingVector dvCP = newPos.Subtract(centner);
				if (dvCP.Length() != 0)
				{
					DrawingVector dvGP = gripPos.Subtract(centner);
					int angle = ((dvCP.X > 0 ? -1 : 1) * dvCP.AngleFrom(new DrawingVector(0, 1))) - ((dvGP.X > 0 ? -1 : 1) * dvGP.AngleFrom(new DrawingVector(0, 1)));
					if (angle < 0)
						angle += 360;

					SetAngle(angle);
				}
			}

			/// <summary>
			/// True only when the element is rotatable, the profile flag is set, and the index
			/// equals RotationGripIndex.
			/// </summary>
			protected bool IsRotationGrip(int iPoint)
			{
				if (IsRotatable)
				if (VisualizationProfileVersions.GE_V35_11)
					return (iPoint == RotationGripIndex);

				return false;
			}

			protected abstract int RotationGripIndex { get;}

			#region Implementation of POSITION_INFO

			/// <summary>
			/// The object must be a PositionInfoRotatable, because FillPositionInfo and
			/// ApplyPositionInfoObject cast to it.
			/// </summary>
			protected abstract object DoCreatePositionInfoObject();

			/// <summary>
			/// Non-rotatable elements return null, which means no optimized repaint.
			/// </summary>
			internal sealed override object CreatePositionInfoObject()
			{
				if (!IsRotatable)
					return null;

				return DoCreatePositionInfoObject();
			}

			protected virtual void FillPositionInfo(object positionInfo)
			{
				PositionInfoRotatable pi = (PositionInfoRotatable)positionInfo;
				pi.Center = _pCenter;
				pi.RotationAngle = GetAngle();
			}

			/// <summary>
			/// Restores the center, writes it back through UpdateCenterNodes, then sets the angle;
			/// any other object type fails the cast.
			/// </summary>
			internal override void ApplyPositionInfoObject(object positionInfo)
			{
				PositionInfoRotatable pi = (PositionInfoRotatable)positionInfo;
				_pCenter = pi.Center;
				UpdateCenterNodes();
				SetAngle(pi.RotationAngle);
			}

			#endregion

		}

		/// <summary>
		/// Holds the center and angle captured for optimized repaints and restored by
		/// ApplyPositionInfoObject.
		/// </summary>
		internal class PositionInfoRotatable
		{
			internal Point Center { get; set; }
			internal int RotationAngle { get; set; }
		}
	}
}
