/*
 * Hosts a scrollable, zoomable drawing surface for editing a list of visual elements, with an
 * in-place text box for changing one element's text. Both constructors run Initialize, which
 * checks the painter assembly version, turns on double-buffered painting, builds the zoom context
 * menu, computes the coordinate matrices and scroll extent, and creates the undo manager.
 * UpdateAutoScroll sizes the scroll area from the bounding rectangle of all elements.
 * UpdateMatrices then derives a pair of matrices that map between canvas and control coordinates
 * from the scroll position, the top-left extension and the zoom factor. Text editing runs from
 * OpenEdit through OnKeyPressed or FinishEnterInput, which commit changes as undoable actions, to
 * FinishInput, which hides the box and gives scrolling back.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;

using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualPaintCommands;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ControlsContrib.CommandBar;

namespace PELTELOR.ElreVia.VisualEditor
{
    [TypeGuid("{C37424E6-427E-4ac9-B51F-3F2E74B54CA3}")]
    [AssociatedOnlineHelpTopic("core.VisualEditor.Editor.chm::/core_visualeditor_editor_home.htm")]
    public partial class VisualEditor : UserControl, IVisualEditor3, IVisualEditor2, IVisualEditor, IEditorView, IPropertyViewModelProvider4, IHasOnlineMode2, IHasOnlineMode, IHasToolBoxItems2, IGenericInterfaceExtensionProvider, IKeyHandlingView, IVisualElemListProvider, IHasAssociatedOnlineHelpTopic
    {
        #region Constructor/Destructor
        /// <summary>
        /// Stores the owning compound editor before the shared setup in Initialize runs.
        /// </summary>
        public VisualEditor(CompoundVisualEditor compoundEditor)
        {
            _compoundEditor = compoundEditor;
            Initialize();
        }

        /// <summary>
        /// Leaves _compoundEditor null; all other setup is the same as in the other constructor.
        /// </summary>
        public VisualEditor()
        {
            Initialize();
        }

        /// <summary>
        /// The version check runs first, so an outdated element painter throws before any child
        /// controls, menus or managers are created.
        /// </summary>
        private void Initialize()
        {
            AssureCorrectRepositoryVersion();

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // The white selection pen is drawn with a dotted dash style.
            _penSelectionWhite.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

            // init backgroundcolor
            this.BackColor = Color.White;

            _bSelect = true;

            // optimize painting:
            // The OptimizedDoubleBuffer style enables double buffering,
            // which paints to an off-screen buffer before the application window.
            this.SetStyle(ControlStyles.UserPaint, true);
            // With UserPaint and AllPaintingInWmPaint, background erasing and painting happen in a
            // single paint pass, and OptimizedDoubleBuffer draws that pass off-screen first, which
            // together avoid flicker.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            // Each menu entry sets a fixed zoom factor through its handler below; the entry after
            // the separator opens ZoomDialog for a free value.
            _zoomContextMenu.Items.AddButton("400%", new EventHandler(OnZoom400));
            _zoomContextMenu.Items.AddButton("200%", new EventHandler(OnZoom200));
            _zoomContextMenu.Items.AddButton("150%", new EventHandler(OnZoom150));
            _zoomContextMenu.Items.AddButton("100%", new EventHandler(OnZoom100));
            _zoomContextMenu.Items.AddButton("75%", new EventHandler(OnZoom75));
            _zoomContextMenu.Items.AddButton("50%", new EventHandler(OnZoom50));
            _zoomContextMenu.Items.AddButton("25%", new EventHandler(OnZoom25));
            _zoomContextMenu.Items.AddSeparator();
            _zoomContextMenu.Items.AddButton("...", new EventHandler(OnZoomArbitrary));

            // UpdateMatrices needs an out argument, but whether the view scrolled does not matter
            // during construction.
            bool dummy;
            UpdateMatrices(out dummy);

            // Passing Rectangle.Empty means no visible area is given, so the canvas falls back to
            // the 1600 by 1200 minimum scaled by the zoom; with no meta object yet, the element
            // bounds stay empty.
            UpdateAutoScroll(Rectangle.Empty);

            // The undo manager is created from a component GUID; the direct cast throws if the
            // created instance is not an IUndoManager.
            _undoMgr = ((IUndoManager)ComponentManager.Singleton.CreateInstance(new Guid("{80B00ACE-B8B1-454a-83F8-F96F29308EC6}")));
            this.Leave += new EventHandler(OnLeaveVisualEditor);
            // The base extension provider is created the same way and also throws on a failed
            // cast.
            _baseGenericInterfaceExtensionProvider = (IGenericInterfaceExtensionProvider)ComponentManager.Singleton.CreateInstance(GUID_GENERICINTERFACEEXTENSIONPROVIDER);

            //m_tbEdit für Input controls erzeugen
            m_tbEdit = new TextBox();
            // The edit box stays hidden until OpenEdit places and shows it; being a child of this
            // control, it is positioned in control coordinates over the canvas.
            m_tbEdit.Visible = false;
            this.Controls.Add(m_tbEdit);
        }
        #endregion

        /// <summary>
        /// Gives internal callers the undo manager created in Initialize.
        /// </summary>
        internal IUndoManager UndoManager
        {
            get { return _undoMgr; }
        }

        /// <summary>
        /// Does nothing when there is no object to modify or no TargetVisuLight. Otherwise it
        /// initializes the TargetVisuLight with the meta object's project and object identity, when
        /// a meta object exists. It then removes from each element every member that the
        /// TargetVisuLight reports as unsupported. Only elements implementing IVisualElem5 expose a
        /// member list, so other elements are left as they are.
        /// </summary>
        public void RemoveNotSupportedTargetVisuLightProperties()
        {
            if (GetObjectToModify() == null)
                return;
            ITargetVisuLight visuLight = Utilities.TargetVisuLight;
            if (visuLight == null)
                return;
            if (_metaObject != null)
                visuLight.Initialize(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
            IVisualElemList list = CurrentVisualElemList;
            for (int i = 0; i < list.Count; i++)
            {
                IVisualElem ve = list.GetVisualElem( i );
                if (ve is IVisualElem5)
                {
                    IVisualElemMemberList memberList = ((IVisualElem5)ve).MemberList;
                    // Members are checked from the end, so removing one does not skip the next
                    // member in this pass.
                    for (int j = memberList.Count - 1; j >= 0; j--)
                    {
                        IVisualElemMember member = memberList[j];
                        // The member is judged by its Id together with the owning element.
                        if (!visuLight.IsSupportedElementMember(ve, member.Id, false))
                            memberList.Remove(member);
                    }
                }
            }
        }

        #region Constants
        /// <summary>
        /// Used to identify Font
        /// </summary>
        public const string FONT = "m_pStaticTextProperties..Font";

        /// <summary>
        /// Used to identify HorizonalAlignment
        /// </summary>
        public const string HORIZONTAL_ALIGNMENT = "m_pStaticTextProperties..HorizontalAlignment";

        /// <summary>
        /// Used to identify VerticalAlignment (VCENTER, TOP, BOTTOM)
        /// </summary>
        public const string VERTICAL_ALIGNMENT = "m_pStaticTextProperties..VerticalAlignment";

        /// <summary>
        /// Used to identify default isotropic behavior (Value type is int)
        /// </summary>
        public const string ISOTROPIC_TYPE = "m_nIsotropicType";

        /// <summary>
        /// refresh time for monitoring
        /// </summary>
        public const int MONITORING_UPDATE_TIME_MS = 200;

        /// <summary>
        /// Used to if the ScreenSize exceed to
        /// </summary>
        public const int SCREEN_LIMIT = 5000;

        /// <summary>
        /// Used by the extension module to identify the menu command ID in the context
        /// </summary>
        public const int IDM_EXTRASALIGNLEFT = 0;

        /// <summary>
        /// Used by the extension module to identify the menu command ID in the context
        /// </summary>
        public const int IDM_EXTRASALIGNRIGHT = 1;

        /// <summary>
        /// Used by the extension module to identify the menu command ID in the context
        /// </summary>
        public const int IDM_EXTRASALIGNTOP = 2;

        /// <summary>
        /// Used by the extension module to identify the menu command ID in the context
        /// </summary>
        public const int IDM_EXTRASALIGNBOTTOM = 3;

        /// <summary>
        /// Used by the extension module to identify the menu command ID in the context
        /// </summary>
        public const int IDM_EXTRASALIGNHCENTER = 4;

        /// <summary>
        /// Used by the extension module to identify the menu command ID in the context
        /// </summary>
        public const int IDM_EXTRASALIGNVCENTER = 5;

        /// <summary>
        /// Win32 message codes for the vertical scroll bar, the horizontal scroll bar and the mouse
        /// wheel, which WndProc checks.
        /// </summary>
        private const int WM_VSCROLL = 0x0115;
        private const int WM_HSCROLL = 0x0114;
        private const int WM_MOUSEWHEEL = 0x020A;
        #endregion

        #region private fields
        private IPropertyView _propertyView;
        private IToolBoxView _toolBoxView;
        private ToolboxItems _toolBoxItems;
        private OnlineRenderer _onlineRenderer;
        /// <summary>
        /// Element whose text is shown in m_tbEdit; OpenEdit refuses to open when it is null.
        /// </summary>
        private IVisualElem _veEdit;
        private IVisualElem _veModify;
        private CreateElementByMouse _createElemByMouse;
        private Hashtable _htAvailableTargetVisualElements = new Hashtable();
        private Hashtable _htNotAvailableTargetVisualElements = new Hashtable();
        private Hashtable _htInverseAvailableTargetVisualElements = new Hashtable();
        private int _nProjectHandle;
        private Guid _objectGuid;
        private IMetaObject _metaObject;
        private IVisualObject _objectCopy;
        private bool _bDuringSave;
        private bool _bSelect;
        private int _nModifyPoint;
        private Point _pElemPoint;
        private Guid[] _lastPropertyViewSelectedIds;
        private long _lastAutoScrollTime;
        private bool _bOnline;
        private bool _bLogoutOnNextMonitoringTick;
        private long _lLogoutOnNextMonitoringTickStartTime;
        private OnlineState _onlineState;
        private bool _bFirstInvalidation = true;
        private OfflineRenderer _offlineRenderer = new OfflineRenderer();
        private DragInformation _dragInfo = new DragInformation();
        string _stMousePosition = String.Empty;
        private VisualEditorEventQueue _eventQueue = new VisualEditorEventQueue();
        private object _eventLock = new object();

        private ZoomControlPainter _zoomPainter = new ZoomControlPainter();
        private CommandBarContextMenu _zoomContextMenu = new CommandBarContextMenu();

        /// <summary>
        /// Scale from canvas to control coordinates, where 1.0 is 100 percent.
        /// </summary>
        private float _fZoomFactor = 1.0f;
        /// <summary>
        /// How far elements reach left of and above the canvas origin, set by UpdateAutoScroll.
        /// UpdateMatrices adds it to the translation so that negative canvas coordinates can still
        /// be scrolled into view.
        /// </summary>
        private Size _sizeExtensionTopLeft = new Size();
        /// <summary>
        /// The two matrices are always inverses of each other, both rebuilt by UpdateMatrices.
        /// </summary>
        private Matrix _controlToCanvas = new Matrix();
        private Matrix _canvasToControl = new Matrix();

        private TextBox m_tbEdit;
        private NotInstalledElementsReporting _missingElementsReporting = new NotInstalledElementsReporting();

        private bool _bDuringReload;
        private IUndoManager _undoMgr;
        /// <summary>
        /// Scrollable canvas size in canvas units, including the top-left extension and a 32-unit
        /// margin.
        /// </summary>
        private Size _canvasSize;
        /// <summary>
        /// AutoScrollPosition recorded at the last UpdateMatrices call; like the WinForms getter,
        /// its coordinates are zero or negative.
        /// </summary>
        private Point _ptOldAutoScrollPosition;
        /// <summary>
        /// While an input control is open, the scroll position is pinned to this saved value and
        /// reapplied on each matrix update. A user scroll message or FinishInput releases the pin.
        /// </summary>
        private Point _ptInputControlScrollPosition;
        private bool _bUseInputControlScrollPosition;
        private bool _bUseNonCompactElementId;
        private int _nNextElementId;
        private bool _bInAddVisualElement;
        private List<string> _lstCategories = new List<string>();

        private int _iLastMouseX;
        private int _iLastMouseY;
        private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

        private bool _bPreventUpdateDuringMouseEvents;
        private VisualObjectAccess _objectAccess;

        private IAvailableHotkeysProvider _hotkeysProvider;
        private IAvailableTargetConstraintsProvider _targetConstraintsProvider;
        private IVisualElemTargetConstraint[] _targetConstraints;

        private VisualElemEditorContext _editorCtx;

        private Guid _gdApplicationForTrendRecording;

        private CompoundVisualEditor _compoundEditor;

        private System.ComponentModel.Container components;

        private ITableElementDataArrayUpdater _tableElementDataArrayUpdater;
        /// <summary>
        /// Created on first access. If the created component does not implement the interface, the
        /// as-cast yields null, and the next access tries again.
        /// </summary>
        private ITableElementDataArrayUpdater TableElementDataArrayUpdater
        {
            get
            {
                if (_tableElementDataArrayUpdater == null)
                    _tableElementDataArrayUpdater = ComponentManager.Singleton.CreateInstance(Guids.GENERIC_TABLE_ELEMENT_DATA_ARRAY_UPDATER) as ITableElementDataArrayUpdater;
                return _tableElementDataArrayUpdater;
            }
        }
        #endregion

        /// <summary>
        /// Determines whether the visuElements pressenters are
        /// at least in the right version in order to use
        /// the new requirement, that they have to glue the TargetConstraints
        /// to the viusal elements in a SpecialProperty
        /// </summary>
        private void AssureCorrectRepositoryVersion()
        {
            try
            {
                Type t = ComponentManager.Singleton.GetPlugInType(Guids.VisualElementPainter, false);
                if (t.Assembly.GetName(false).Version < new Version(3, 0, 8, 0))
                {
                    string message = string.Format(Strings.InvalidVisuElemReposVersion_Pattern,
                        "3.0.8.0");
                    throw new InvalidOperationException(message);
                }
            }
            catch (MissingVersionConstraintException)
            {
                // assume version ok
                // because we cannot determine version
                // but components intsalled with setup will always have dependecy constraint
            }
            catch (TypeNotFoundException)
            {
                // assume version ok
                // because we cannot determine version

            }
        }

        #region Painting

        /// <summary>
        /// Rectangle is a value type, so it is passed by ref so that the caller's copy is changed.
        /// </summary>
        public static void SetRect(ref Rectangle rect, int x, int y, int width, int height)
        {
            rect.X = x;
            rect.Y = y;
            rect.Width = width;
            rect.Height = height;
        }

        /// <summary>
        /// Two editors are equal when they share project handle, object GUID and online state;
        /// GetHashCode XORs the same three values, so equal editors hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            VisualEditor editor = obj as VisualEditor;
            return editor != null
                && _nProjectHandle == editor._nProjectHandle
                && _objectGuid == editor._objectGuid
                && _onlineState.Equals(editor._onlineState);
        }
        public override int GetHashCode()
        {
            return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode() ^ _onlineState.GetHashCode();
        }

        public IVisualObjectManager ObjectManager
        {
            get
            {
                // The as-cast yields null if the singleton does not implement
                // IVisualObjectManager.
                return VisualObjectManager.Singleton as IVisualObjectManager;
            }
        }

        /// <summary>
        /// Commits any pending in-place text and always reports success.
        /// </summary>
        private bool CloseEdit()
        {
            FinishEnterInput();
            return true;
        }


        /// <summary>
        /// Any scroll-bar or wheel message ends the scroll pin, so UpdateMatrices follows the
        /// scroll bars again instead of jumping back to the saved position.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_VSCROLL || m.Msg == WM_HSCROLL || m.Msg == WM_MOUSEWHEEL)
                _bUseInputControlScrollPosition = false;
            base.WndProc(ref m);
        }


        /// <summary>
        /// Returns false when there is no edit box, no element to edit, or the box is already open.
        /// Otherwise it pins the current scroll position and places, sizes and fills the box over
        /// the element.
        /// </summary>
        private bool OpenEdit()
        {
            if (m_tbEdit == null || _veEdit == null)
                return false;

            if (m_tbEdit.Visible)
                return false;

            _ptInputControlScrollPosition = _ptOldAutoScrollPosition;
            _bUseInputControlScrollPosition = true;

            // Layout is suspended while the box is moved and resized, and resumed before the final
            // invalidate.
            this.SuspendLayout();

            Rectangle rect = new Rectangle();
            // Elements implementing IVisualElem13 are asked for their rectangle through the
            // overload that takes a third flag.
            if (_veEdit is IVisualElem13)
                ((IVisualElem13)_veEdit).GetRect(ref rect, true, true, true);
            else
                _veEdit.GetRect(ref rect, true, true);

            IVisualElemMember font = _veEdit.GetVisualElemMember(FONT);
            IVisualElemMember halign = _veEdit.GetVisualElemMember(HORIZONTAL_ALIGNMENT);
            IVisualElemMember valign = _veEdit.GetVisualElemMember(VERTICAL_ALIGNMENT);

            // Default pixel height, kept when the element has no font member or reading its size
            // fails.
            int iEditFontSize = 14;

            #region size determination
            if (font != null)
            {
                try
                {
                    // The font member is expected to be an ArrayList. When its first entry is a
                    // named font and a style is active, a matching font entry in the style
                    // supplies the size; otherwise the description's own size is used.
                    ArrayList lstFontParam = font.Value as ArrayList;
                    if (lstFontParam != null)
                    {
                        if (lstFontParam.Count > 0 && lstFontParam[0] is IFontDescription)
                        {
                            INamedFontDescription namedFontParam = lstFontParam[0] as
                                INamedFontDescription;

                            if(namedFontParam != null && this.EditorContext.CurrentlyActiveStyle != null)
                            {
                                IVisualizationStyleEntry entry;

                                if(this.EditorContext.CurrentlyActiveStyle.TryGetEntry(namedFontParam.Identifier, out entry)
                                    && entry.Type == VisualizationStyleEntryType.Font)
                                {
                                    iEditFontSize = ((IVisualizationStyleFont)entry.Value).Size;
                                }
                                else
                                {
                                    iEditFontSize = ((IFontDescription)namedFontParam).Size;
                                }
                            }
                            else
                            {
                                iEditFontSize = ((IFontDescription)lstFontParam[0]).Size;
                            }                            
                        }
                        else
                        {
                            //backward comp
                            iEditFontSize = int.Parse(lstFontParam[1].ToString());
                        }
                    }
                }
                catch
                {
                }

            }
            // Keeps the single-line size for the box's font. The box height is then multiplied by
            // the number of text lines, for example size 12 with "a\nb" gives 2 lines and a height
            // of 24.
            int nOrigFontSize = iEditFontSize;

            char[] ss = { '\n' };
            string[] sss = _veEdit.Text.Split(ss);
            iEditFontSize *= sss.Length;


            // Vertical alignment defaults to VCENTER when the element has no such member.
            string alignY = "VCENTER";
            if (valign != null)
                alignY = (valign.Value).ToString();

            // The box is made 25 percent taller than the text. nTemp is half of that extra height
            // and shifts the box up so that it stays centered. For a height of 24: (int)(30 - 24)
            // / 2 = 3; for 14: (int)3.5 / 2 = 1.
            double dd = 1.25;
            int nTemp = (int)(iEditFontSize * dd - iEditFontSize) / 2;


            // The box is inset by one pixel on the left, and its width is reduced by two below.
            rect.X += 1;
            int ya = rect.Top;
            // Alignment names are compared without regard to case. BOTTOM puts the box one pixel
            // above the bottom edge and VCENTER centers it. Any other value puts it one pixel
            // below the top and drops the upward shift.
            if (String.Compare(alignY, "BOTTOM", true) == 0)
            {
                ya = rect.Top + rect.Height - iEditFontSize - 1;
            }
            else if (String.Compare(alignY, "VCENTER", true) == 0)
            {
                ya = rect.Top + (rect.Height - iEditFontSize) / 2;
            }
            else
            {
                ya = rect.Top + 1;
                nTemp = 0;
            }
            rect.Y = ya;
            rect.Width -= 2;
            // Five pixels of padding over the text height.
            rect.Height = iEditFontSize + 5;
            m_tbEdit.TextAlign = HorizontalAlignment.Center;
            if (halign != null)
            {
                // Horizontal alignment is compared exactly, including case, and anything other
                // than LEFT or RIGHT stays centered.
                if (halign.Value.Equals("LEFT"))
                    m_tbEdit.TextAlign = HorizontalAlignment.Left;
                else if (halign.Value.Equals("RIGHT"))
                    m_tbEdit.TextAlign = HorizontalAlignment.Right;
            }
            m_tbEdit.Multiline = true;
            m_tbEdit.Height = iEditFontSize;
            #endregion

            // The pixel size is converted to points by 72/96 and scaled by the zoom, so size 14 at
            // zoom 2 gives 21 pt; the rectangle is scaled by the same factor. Without zoom the
            // conversion is integer arithmetic, so 14 * 72 / 96 gives 10.
            if (_fZoomFactor != 1.0)
            {
                m_tbEdit.Font = new Font("Arial", _fZoomFactor * nOrigFontSize * ( 72.0f / 96.0f));
                rect.X = (int)(rect.X * _fZoomFactor);
                rect.Y = (int)(rect.Y * _fZoomFactor);
                rect.Width = (int)(rect.Width * _fZoomFactor);
                rect.Height = (int)(rect.Height * _fZoomFactor);
            }
            else
            {
                m_tbEdit.Font = new Font("Arial", (float)(nOrigFontSize * 72 / 96));
            }

            //actual AutoScrollPosition can differ from canvas scrolloffset!!
            this.AutoScrollPosition = new Point(_ptInputControlScrollPosition.X * -1, _ptInputControlScrollPosition.Y * -1);

            // Places the box at the element rectangle, moved by the pinned scroll offset and the
            // top-left extension, and raised by nTemp.
            m_tbEdit.Location = new Point(
                rect.Location.X + _ptInputControlScrollPosition.X + _sizeExtensionTopLeft.Width,
                rect.Location.Y + _ptInputControlScrollPosition.Y - nTemp + _sizeExtensionTopLeft.Height);
            m_tbEdit.Size = rect.Size;
            // Applies the 25 percent enlargement after Size has been set from the rectangle.
            m_tbEdit.Height = (int)(m_tbEdit.Height * dd);
            // Subscribed on each open; FinishInput unsubscribes, so only one handler is attached
            // while the box is visible.
            m_tbEdit.KeyPress += new KeyPressEventHandler(OnKeyPressed);
            m_tbEdit.Tag = this;
            m_tbEdit.Text = _veEdit.Text;
            m_tbEdit.SelectAll();
            // Auto-scrolling is switched off while editing so the canvas cannot move under the
            // box; FinishInput turns it back on.
            this.AutoScroll = false;
            m_tbEdit.Visible = true;
            m_tbEdit.Focus();

            this.ResumeLayout(false);

            m_tbEdit.Invalidate();
            return true;
        }

        /// <summary>
        /// Ignored when there is no object to modify. Otherwise the text change runs as an undoable
        /// action, after which the element is looked up again by id, change notification is raised,
        /// and the property view and canvas are refreshed.
        /// </summary>
        private void ChangeElementText(int nElemId, string stOldText, string stNewText)
        {
            if (GetObjectToModify() == null)
            {
                return;
            }
            ModifyVisualElemTextAction action = new ModifyVisualElemTextAction(
                this, nElemId, stOldText, stNewText);
            PerformUndoActions(new IUndoableAction[] { action }, true);

            IVisualElem visuElemm = FindElementById(nElemId);
            OnVisualElementChanged(visuElemm, null);
            UpdatePropertyView();
            this.Invalidate();
        }

        /// <summary>
        /// Handle return on a input control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnKeyPressed(object sender, KeyPressEventArgs e)
        {
            // Return commits the text when it differs and closes the box; Escape closes it without
            // committing. The key is handled only when the sender is a TextBox and the edited
            // element implements IVisualElem6; otherwise it passes through and the box stays open.
            if (IsFinishInputKey(e.KeyChar))
            {
                if (sender is TextBox && _veEdit is IVisualElem6)
                {
                    bool bIsReturn = IsReturn(e.KeyChar);
                    if (bIsReturn)
                    {
                        TextBox tbEdit = (TextBox)sender;
                        if (!_veEdit.Text.Equals(tbEdit.Text))
                        {
                            ChangeElementText(((IVisualElem6)_veEdit).Id, _veEdit.Text, tbEdit.Text);
                        }
                    }
                    FinishInput();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Commits without a key press, as CloseEdit does: an open box's text is applied only when
        /// it differs from the element's text, and the box is then closed.
        /// </summary>
        private void FinishEnterInput()
        {
            if (m_tbEdit != null)
            {
                if (m_tbEdit.Visible)
                {              
                    if (_veEdit != null && _veEdit is IVisualElem6 && !_veEdit.Text.Equals(m_tbEdit.Text))
                        ChangeElementText(((IVisualElem6)_veEdit).Id, _veEdit.Text, m_tbEdit.Text);
                    FinishInput();
                }
            }
        }

        /// <summary>
        /// Resets the saved scroll position to the current one before releasing the pin, then hides
        /// the box and restores auto-scrolling.
        /// </summary>
        private void FinishInput()
        {
            if (m_tbEdit != null)
            {
                if (m_tbEdit.Visible)
                {
                    _ptInputControlScrollPosition = _ptOldAutoScrollPosition;
                    m_tbEdit.KeyPress -= new KeyPressEventHandler(OnKeyPressed);
                    
                    m_tbEdit.Hide();
                    m_tbEdit.Visible = false;
                    _bUseInputControlScrollPosition = false;
                    // Focus goes back to the editor so that later key input reaches it rather than
                    // the hidden box.
                    this.Focus();
                    this.AutoScroll = true;
                }
            }
        }

        /// <summary>
        /// Return or Escape both end in-place editing.
        /// </summary>
        private bool IsFinishInputKey(char c)
        {
            return (IsEscape(c) || IsReturn(c));
        }

        private bool IsReturn(char c)
        {
            // Carriage return, as sent for the Enter key.
            return (c == '\r');
        }

        private bool IsEscape(char c)
        {
            // The Escape character.
            return (c == '\x1B');
        }


        public string MousePositionString
        {
            get { return _stMousePosition; }
        }

        /// <summary>
        /// Both accessors pass straight through to the base control.
        /// </summary>
        public override Point AutoScrollOffset
        {
            get
            {
                return base.AutoScrollOffset;
            }

            set
            {
                base.AutoScrollOffset = value;
            }
        }

        /// <summary>
        /// updates the mapping between the control's coordinate channel and the canvas coordinate channel.
        /// 
        /// </summary>
        private void UpdateMatrices(out bool bHasScrolled)
        {
            // While pinned, the saved scroll position is reapplied first. bHasScrolled compares
            // the position with the one seen on the previous call.
            if (_bUseInputControlScrollPosition)
            {
                this.AutoScrollPosition = new Point(_ptInputControlScrollPosition.X * -1, _ptInputControlScrollPosition.Y * -1);
            }

            bHasScrolled = (this.AutoScrollPosition != _ptOldAutoScrollPosition);
            _ptOldAutoScrollPosition = this.AutoScrollPosition;

            // Translate followed by Scale uses the default prepend order, so a point is scaled
            // first and then moved. For example, at zoom 2 with scroll (-100, 0) and extension
            // (50, 0), canvas x 10 maps to 20 - 100 + 50 = -30.
            _canvasToControl.Reset();
            _canvasToControl.Translate(
                this.AutoScrollPosition.X + _sizeExtensionTopLeft.Width,
                this.AutoScrollPosition.Y + _sizeExtensionTopLeft.Height);
            _canvasToControl.Scale(_fZoomFactor, _fZoomFactor);

            // The inverse is taken from a clone so that the forward matrix is kept.
            _controlToCanvas = _canvasToControl.Clone();
            _controlToCanvas.Invert();
        }

        /// <summary>
        /// Starts from a 1 by 1 rectangle at the origin, so the result always contains the origin;
        /// an empty list yields (0, 0, 1, 1). Each element's rectangle is unioned in.
        /// </summary>
        private void GetSurroundingRect(ref Rectangle rect /* Canvas */)
        {
            // find enveloping rectangle of all elements
            Rectangle rectTemp = Rectangle.Empty;
            rect = Rectangle.Empty;
            // init with something not null
            rect.Width = 1;
            rect.Height = 1;
            for (int i = 0; i < this.CurrentVisualElemList.Count; i++)
            {
                CurrentVisualElemList.GetVisualElem(i).GetRect(ref rectTemp, true, true);
                rect = Rectangle.Union(rect, rectTemp);
            }
        }

        /// <param name="optCurrentlyVisible">Rectangle in canvas</param>
        private void UpdateAutoScroll(Rectangle optCurrentlyVisible)
        {
            // determine surrounding rectangle of all elements
            Rectangle rect = Rectangle.Empty;
            // Element bounds are computed only when an object and an element list exist; otherwise
            // the rectangle stays empty.
            if (this._metaObject != null && this.CurrentVisualElemList != null)
            {

                this.GetSurroundingRect(ref rect);
            }

            // Online, the bounds are moved to the origin and the top-left extension is cleared.
            if (_onlineRenderer != null && _onlineRenderer.Online)
            {
                rect.X = 0;
                rect.Y = 0;
                _sizeExtensionTopLeft = Size.Empty;
            }

            // calculate maximum size
            int nMaxCanvasExtension = (int)(SCREEN_LIMIT * _fZoomFactor);
            int nMaxSizeX = (int)((SCREEN_LIMIT + 1600) * _fZoomFactor);
            int nMaxSizeY = (int)((SCREEN_LIMIT + 1200) * _fZoomFactor);

            if (rect.X < -nMaxCanvasExtension)
                rect.X = -nMaxCanvasExtension;
            if (rect.Y < -nMaxCanvasExtension)
                rect.Y = -nMaxCanvasExtension;
            if (rect.X + rect.Width > nMaxSizeX)
                rect.Width = nMaxSizeX - rect.X;
            if (rect.Y + rect.Height > nMaxSizeY)
                rect.Height = nMaxSizeY - rect.Y;

            // remember top unused part of the rectangle
            if (rect.X < 0)
                _sizeExtensionTopLeft.Width = -rect.X;
            if (rect.Y < 0)
                _sizeExtensionTopLeft.Height = -rect.Y;

            Rectangle rectNew = Rectangle.Empty;
            // Rectangle.Intersect returns Empty when the two do not overlap. In that case, or when
            // no visible area was passed, the size falls back to the 1600 by 1200 minimum scaled
            // by the zoom.
            if (optCurrentlyVisible != Rectangle.Empty)
            {
                rectNew = Rectangle.Intersect(rect, optCurrentlyVisible);
            }

            if (rectNew != Rectangle.Empty)
            {
                // With an overlapping visible area, the canvas grows far enough to keep that
                // area's right and bottom edges reachable.
                _canvasSize.Width = Math.Max(optCurrentlyVisible.Right, rect.Width);
                _canvasSize.Height = Math.Max(optCurrentlyVisible.Bottom, rect.Height);
            }
            else
            {
                _canvasSize.Width = Math.Max((int)(1600 * _fZoomFactor), rect.Width);
                _canvasSize.Height = Math.Max((int)(1200 * _fZoomFactor), rect.Height);
            }

            // add top unused part
            _canvasSize += _sizeExtensionTopLeft + new Size(32, 32);

            // AutoScrollMinSize is in device (control coordinates)
            this.AutoScrollMinSize = new Size(
                (int)Math.Ceiling(_canvasSize.Width * _fZoomFactor),
                (int)Math.Ceiling(_canvasSize.Height * _fZoomFactor));
        }

        public Size CanvasSize
        {
            get { return _canvasSize; }
        }

        /// <summary>Gets or sets the current zoom factor.</summary>
        /// <value>The current zoom factor.</value>
        public float ZoomFactor
        {
            // Setting the same value does nothing; a different value repaints the control and
            // raises ZoomFactorChanged.
            get { return _fZoomFactor; }
            set
            {
                if (_fZoomFactor <= 0)
                    throw new ArgumentOutOfRangeException("Zoom factor must be positive.");

                if (value != _fZoomFactor)
                {
                    _fZoomFactor = value;
                    Invalidate();

                    OnZoomFactorChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The zoom is stored per object through OptionHelper only when not working on an object
        /// copy; subscribers are notified either way.
        /// </summary>
        protected virtual void OnZoomFactorChanged(EventArgs e)
        {
            if (_objectCopy == null)
            {
                OptionHelper.SetZoomFactor(ObjectGuid, _fZoomFactor);
            }
            if (ZoomFactorChanged != null)
            {
                ZoomFactorChanged(this, e);
            }
        }

        protected virtual void OnScrolled(ScrollEventArgs se)
        {
            if (Scrolled != null)
                Scrolled(this, se);
        }

        public event EventHandler ZoomFactorChanged;
        public event ScrollEventHandler Scrolled;

        /// <summary>The bounding rectangle of the zoom button.</summary>
        private Rectangle ZoomButtonBounds
        {
            // A 20 by 20 square in the bottom-right corner, moved left and up by the width of any
            // visible scroll bar so that it sits in the corner between them.
            get
            {
                Rectangle bounds = new Rectangle(Width - 20, Height - 20, 20, 20);
                if (HScroll)
                    bounds.Offset(0, -SystemInformation.HorizontalScrollBarHeight);
                if (VScroll)
                    bounds.Offset(-SystemInformation.VerticalScrollBarWidth, 0);
                return bounds;
            }
        }

        #region Zoom context menu handler

        private void OnZoom400(object sender, EventArgs e)
        {
            ZoomFactor = 4.0f;
        }

        private void OnZoom200(object sender, EventArgs e)
        {
            ZoomFactor = 2.0f;
        }

        private void OnZoom150(object sender, EventArgs e)
        {
            ZoomFactor = 1.5f;
        }

        private void OnZoom125(object sender, EventArgs e)
        {
            ZoomFactor = 1.25f;
        }

        private void OnZoom100(object sender, EventArgs e)
        {
            ZoomFactor = 1.0f;
        }

        private void OnZoom75(object sender, EventArgs e)
        {
            ZoomFactor = 0.75f;
        }

        private void OnZoom50(object sender, EventArgs e)
        {
            ZoomFactor = 0.5f;
        }

        private void OnZoom25(object sender, EventArgs e)
        {
            ZoomFactor = 0.25f;
        }

        /// <summary>
        /// The dialog starts at the current zoom, and its value is applied only when it is closed
        /// with OK.
        /// </summary>
        private void OnZoomArbitrary(object sender, EventArgs e)
        {
            ZoomDialog zd = new ZoomDialog();
            zd.ZoomFactor = ZoomFactor;
            if (zd.ShowDialog(this) == DialogResult.OK)
                ZoomFactor = zd.ZoomFactor;
        }
        #endregion

        #endregion

        #region Transformation between canvas and control coordinates
        /// <summary>Transforms a point from control to canvas coordinates.</summary>
        /// <param name="pointControl">The point to transform.</param>
        /// <returns>The transformed point.</returns>
        /// <remarks>No automatic scrolling is performed.</remarks>
        public Point PointToCanvas(Point pointControl)
        {
            // Uses the inverse matrix; TransformPoints on integer points rounds the result.
            Point[] pts = new Point[] { pointControl };
            _controlToCanvas.TransformPoints(pts);
            return pts[0];
        }

        /// <summary>Transforms a point from canvas to control coordinates.</summary>
        /// <param name="pointCanvas">The point to transform.</param>
        /// <returns>The transformed point.</returns>
        /// <remarks>No automatic scrolling is performed.</remarks>
        public Point PointToControl(Point pointCanvas)
        {
            // Uses the forward matrix built in UpdateMatrices.
            Point[] pts = new Point[] { pointCanvas };
            _canvasToControl.TransformPoints(pts);
            return pts[0];
        }

        /// <summary>Returns the currently displayed rectangle in canvas coordinates.</summary>
        /// <returns>The rectangle.</returns>
        public Rectangle TransformedRectangle
        {
            get
            {
                // Maps the control's corners (0, 0) and (Width, Height) to canvas coordinates. At
                // zoom 2 with no scroll or extension, an 800 by 600 control shows (0, 0, 400,
                // 300).
                Point[] ptrans = new Point[2];
                ptrans[0].X = 0;
                ptrans[0].Y = 0;
                ptrans[1].X = this.Size.Width;
                ptrans[1].Y = this.Size.Height;

                _controlToCanvas.TransformPoints(ptrans);

                return new Rectangle(
                    ptrans[0].X, ptrans[0].Y,
                    ptrans[1].X - ptrans[0].X, ptrans[1].Y - ptrans[0].Y);
            }
        }
        #endregion

        /// <summary>
        /// Plain flag that is stored here and read by callers.
        /// </summary>
        internal bool PreventUpdateDuringMouseEvents
        {
            get
            {
                return _bPreventUpdateDuringMouseEvents;
            }
            set
            {
                _bPreventUpdateDuringMouseEvents = value;
            }
        }

        /// <summary>
        /// Stored in OptionHelper rather than in a field of this editor.
        /// </summary>
        internal bool KeyboardUsageActive
        {
            get { return OptionHelper.KeyboardUsageActive; }
            set { OptionHelper.KeyboardUsageActive = value; }
        }

        #region Input

        #region changed last
        /// <summary>
        /// Pins the scroll position on every call, even when bOpen is false or the control is null.
        /// When opening, it adds the pinned scroll offset to the control's location, adds the
        /// control as a child, then shows and focuses it and refreshes the property view and
        /// canvas.
        /// </summary>
        public void SetInputControl(Control editControl, bool bOpen)
        {
            _ptInputControlScrollPosition = _ptOldAutoScrollPosition;
            _bUseInputControlScrollPosition = true;
            if (bOpen)
            {
                if (editControl == null)
                    return;

                this.SuspendLayout();

                editControl.Location = new Point(
                    editControl.Location.X + _ptInputControlScrollPosition.X,
                    editControl.Location.Y + _ptInputControlScrollPosition.Y);
                editControl.Hide();
                this.Controls.Add(editControl);

                editControl.Show();
                editControl.Focus();

                this.ResumeLayout();

                editControl.Show();
                UpdatePropertyView();
                this.Invalidate();
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Used to set through the plugin agent the new font assignments for
        /// the element properties
        /// </summary>
        /// <param name="renderer">renderer to be used</param>
        private void SetTargetFonts(IVisualEditorRenderer renderer)
        {
            // Target fonts are applied only when the renderer's state implements IVisuState2, the
            // provider implements IAvailableTargetConstraintsProvider2, and the provider returns
            // at least one font. The state is then cast to the concrete VisuState to receive them.
            if (renderer != null &&
                renderer.VisuState is IVisuState2 &&
                _targetConstraintsProvider != null &&
                _targetConstraintsProvider is IAvailableTargetConstraintsProvider2)
            {
                IVisualTargetFonts targetFonts = ((IAvailableTargetConstraintsProvider2)_targetConstraintsProvider).TargetFonts;

                if (targetFonts != null && targetFonts.TargetFonts != null
                    && targetFonts.TargetFonts.Length > 0)

                    ((VisuState)renderer.VisuState).TargetFonts = targetFonts;
            }
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            // Runs base scrolling first, then raises Scrolled with the same arguments.
            base.OnScroll (se);
            OnScrolled(se);
        }
    }
}
