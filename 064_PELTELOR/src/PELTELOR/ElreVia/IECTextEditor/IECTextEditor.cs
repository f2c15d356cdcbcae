/*
 * Wraps a SynEdControl in an editor view whose text is read from, and written back to, an
 * ITextDocument. The document comes from the IEditor and ITextDocumentProvider given to
 * Initialize, which has to run before members that use the editor or the document. Buffer edits go
 * out through the content event handlers into the document, and Reload copies document text into
 * the buffer with those handlers detached. The OnlineState set from outside drives
 * AdaptOnlineMode, which shows the text offline, swaps in a read-only watch list, or attaches
 * inline monitoring that is refreshed for the lines on screen. Positions exchanged with callers
 * are combined line-id/offset values that PositionHelper splits and joins, and a 200 ms timer
 * drives hover tooltips.
 */
using System;
using System.Collections;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Xml;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using Token = PELTELOR.ElreVia.Controls.Controls.Token;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.WatchList;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
////////////////////////////////////////////////////////////////////////////////
// COMPONENT
////////////////////////////////////////////////////////////////////////////////

/// <summary>
/// <para>A text editor for structured text.</para>
/// </summary>
[TypeGuid("{92EABB95-1C9A-4b26-9012-3D9E8A470BE5}")]
public partial class IECTextEditor
	: AbstractIECTextEditorBase, IIECTextEditor7, IIECTextEditor6, IIECTextEditor5, IIECTextEditor4, IIECTextEditor3, IIECTextEditor2, IIECTextEditor,
	  IEditorView, IView, IEditor, IHasOnlineMode3, IHasOnlineMode2, IHasOnlineMode, IHasBookmarks, IPrintable,
	  IGenericInterfaceExtensionProvider, IEditorBasedFindReplace, INotifyOnVisibilityChanged, ILocalizableEditor, ISupportOnlineInstancePreselection
{
	/// <remarks>
	/// Raised when the text is changed.
	/// </remarks>
	public event EventHandler<EventArgs> TextChanged;
	
	/// <summary>
	/// Created in the constructor with this editor, initialized in OnHandleCreated and
	/// uninitialized in OnHandleDestroyed. Hover tooltips ask it for the message at an offset, and
	/// ExecuteStandardCommand resets its timeout on each command.
	/// </summary>
	public MessageIndicationController MessageIndicationController { get; private set; }

	/// <summary>
	/// Set together with the localized object by SetLocalizedObject. While it is true,
	/// GetTextDocument reads the localized object and refuses every request for a modifiable
	/// document, which makes OnContentModifying cancel edits.
	/// </summary>
	internal bool LocalizationActive { get; private set; }

	/// <summary>
	/// Set to true by DisableImplicitReturn when it removes the implicit-return extension from the
	/// text area.
	/// </summary>
	internal bool IsImplictReturnHiddden { get; private set; }

	#region fields
	////////////////////////////////////////////////////////////////////////////
	// fields
	////////////////////////////////////////////////////////////////////////////

	private static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
	/// <summary>
	/// These command ids, with the undo id above, are compared in CanExecuteStandardCommand and
	/// ExecuteStandardCommand to map the frame's standard edit commands onto SynEdControl
	/// operations when no watch list is shown.
	/// </summary>
	private static readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
	private static readonly Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
	private static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
	private static readonly Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
	private static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
	private static readonly Guid GUID_EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");
	/// <summary>
	/// Assigned as PersistenceGuid2 to watch lists that implement IWatchListView5 when online
	/// values are shown; the plain PersistenceGuid is reset to empty at the same time.
	/// </summary>
	private static readonly Guid GUID_WATCHLISTPERSISTENCEGUID2 = new Guid("{9B9B157E-14F1-47E2-9E75-0948F6C3A70B}");

	// initial properties
	private IEditor _editor = null;
	/// <summary>
	/// Icons, provider and monitoring settings are stored by Initialize; the icon getters throw
	/// until that has happened.
	/// </summary>
	private Icon _smallIcon = null;
	private Icon _largeIcon = null;
	/// <summary>
	/// Turns the object returned by the editor, or the localized object, into the ITextDocument
	/// that the buffer mirrors.
	/// </summary>
	private ITextDocumentProvider _textDocumentProvider = null;
	/// <summary>
	/// Guard read by Editor, the icon getters and GetTextDocument, which throw ApplicationException
	/// while it is false.
	/// </summary>
	private bool _bInitialized = false;

	// run-time properties
	private IWatchListView _watchListView = null;
	/// <summary>
	/// Created by AdaptOnlineMode when online in InlineMonitoring mode; it is disposed and cleared
	/// when going offline or when the window handle is destroyed.
	/// </summary>
	private InlineMonitoring _inlineMonitoring = null;
	/// <summary>
	/// Set by Initialize. It decides whether online display uses a watch list, inline watch boxes
	/// or just a read-only buffer, and whether IsDeclarationEditor reports true.
	/// </summary>
	private MonitoringMode _monitoringMode;
	/// <summary>
	/// Set through the OnlineState property. An empty application guid or a null instance path
	/// means offline to AdaptOnlineMode. It is also part of Equals and GetHashCode.
	/// </summary>
	private OnlineState _onlineState;
	private bool _bFlowControl = false;
	/// <summary>
	/// Enables the auto-declare pass in OnLineChangeCommitted and the bracket-after-select flag of
	/// the function-block category, in both cases only if the smart-coding auto-declare option is
	/// also on.
	/// </summary>
	private bool _bAutoDeclare = false;
	/// <summary>
	/// Re-entrancy flag for OnLineChangeCommitted. It is set while auto-format rewrites the buffer,
	/// so that nested calls skip both auto-declare and auto-format.
	/// </summary>
	private bool _bDuringAutoFormat = false;

	// window state
	private long _hoverStartTicks = 0;	// controlled by _timer
	/// <summary>
	/// True after HandleMouseHover ran for the current resting position and reset when the mouse
	/// moves, so each rest shows at most one tooltip attempt.
	/// </summary>
	private bool _bHovered = false;
	/// <summary>
	/// Set by mouse moves over the text area and cleared when the mouse leaves; the timer only
	/// starts a hover while it is true.
	/// </summary>
	private bool _bWindowInFront = false;
	/// <summary>
	/// Last value passed to OnVisibilityChanged. When visibility notifications are enabled and this
	/// is false, no lines are handed to inline monitoring.
	/// </summary>
	private bool _bVisible = false;
	/// <summary>
	/// Set by EnableVisibilityChangeNotification. Until then, visibility is ignored and the visible
	/// lines are monitored regardless of _bVisible.
	/// </summary>
	private bool _bVisibilityChangeNotificationEnabled = false;
	/// <summary>
	/// Platform-created provider that the IGenericInterfaceExtensionProvider event methods forward
	/// to; when it is null they throw NotSupportedException.
	/// </summary>
	private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
	
	// controls
	private SynEdControl _synEdControl;
	/// <summary>
	/// Hidden when content is about to change, when the mouse leaves the text area, or when the
	/// mouse moves outside _toolTipRectangle.
	/// </summary>
	private ToolTip _toolTip;
	/// <summary>
	/// Ticks every 200 ms from OnHandleCreated until OnHandleDestroyed, driving hover detection and
	/// the size-change refresh.
	/// </summary>
	private System.Windows.Forms.Timer _timer;

	// other
	private Hashtable _marks = new Hashtable();		// marks added via code, see Mark()
	/// <summary>
	/// Filled by OnVisiblePartChanged with the physical line numbers on screen and then handed to
	/// inline monitoring; it is cleared at the start of each use.
	/// </summary>
	private ArrayList _tempLineList = new ArrayList();	// for re-use
	/// <summary>
	/// The extension fields are created here and again in OnHandleCreated, which registers the new
	/// instances with the margin or text area and initializes them with this editor.
	/// </summary>
	private BookmarkExtension _bookmarkExtension = new BookmarkExtension();
	private BreakpointMarginExtension _breakpointMarginExtension = new BreakpointMarginExtension();
	private BreakpointTextAreaExtension _breakpointTextAreaExtension = new BreakpointTextAreaExtension();
	private CurrentStatementMarginExtension _currentStatementMarginExtension = new CurrentStatementMarginExtension();
	private CurrentStatementTextAreaExtension _currentStatementTextAreaExtension = new CurrentStatementTextAreaExtension();
	private ImplicitReturnExtension _implicitReturnExtension = new ImplicitReturnExtension();
	private MessageIndicationTextAreaExtension _messageIndicationTextAreaExtension = new MessageIndicationTextAreaExtension();
	/// <summary>
	/// Read-only state requested by the caller. AdaptOnlineMode restores the buffer to this value
	/// when going offline, because every online mode forces the buffer read-only.
	/// </summary>
	private bool _readOnly;
	/// <summary>
	/// Object whose text is shown while LocalizationActive is true; AdaptOnlineMode also passes it
	/// to watch lists that implement ILocalizableEditor.
	/// </summary>
	private IMetaObject _localizedObject;
	/// <summary>
	/// Combined with the buffer's read-only flag in IsEnabled, so the input assistant needs both.
	/// </summary>
	private bool _bInputAssistant = true;
	/// <summary>
	/// Stored and returned by ShowPrecompileErrors.
	/// </summary>
	private bool _bShowProcompileErrors = true;
	/// <summary>
	/// Text-area rectangle, one line high, that the current tooltip belongs to; empty when no
	/// tooltip is shown. Mouse positions inside it keep the tooltip open.
	/// </summary>
	private Rectangle _toolTipRectangle = Rectangle.Empty;
	/// <summary>
	/// Last mouse position in text-area coordinates, or Point.Empty after the mouse leaves; the
	/// timer compares it with _currentHoverPosition.
	/// </summary>
	private Point _currentMousePosition = Point.Empty;
	/// <summary>
	/// Position seen on the previous timer tick; when the mouse position differs from it, the hover
	/// timing restarts.
	/// </summary>
	private Point _currentHoverPosition = Point.Empty;
	/// <summary>
	/// Size at the last timer tick. A change triggers OnVisiblePartChanged, so the monitored lines
	/// follow resizing.
	/// </summary>
	private Size _currentSize = Size.Empty;
	#endregion

	#region construction & destruction'
	////////////////////////////////////////////////////////////////////////////
	// construction & destruction
	////////////////////////////////////////////////////////////////////////////

	public IECTextEditor()
	{
		// Creates the child SynEdControl, tooltip and timer, so the subscriptions below have
		// objects to attach to.
		this.InitializeComponent();

		// These subscriptions last for the control's lifetime. OnHandleDestroyed removes them
		// unless the handle is only being recreated, because the constructor does not run again.
		_synEdControl.TextAreaBeginDragDrop += OnTextAreaBeginDragDrop;
		_synEdControl.TextAreaQueryTextToDrop += OnTextAreaQueryTextToDrop;
		_synEdControl.TextArea.MouseMove += this.OnMouseMove;
		_synEdControl.TextArea.MouseLeave += this.OnMouseLeave;
		_synEdControl.TextArea.MouseDoubleClick += this.OnMouseDoubleClick;
		_synEdControl.TextArea.KeyDown += OnTextAreaKeyDown;
		_synEdControl.TextArea.KeyUp += OnTextAreaKeyUp;
		_synEdControl.ZoomFactorChanged += OnSynEdControlZoomFactorChanged;

		// InitializeComponent sets PaintReadOnlyState to true; it is switched back to false once
		// the designer code has run.
		_synEdControl.PaintReadOnlyState = false;

		// The provider may be null, in which case RaiseEvent, AttachToEvent and DetachFromEvent
		// throw NotSupportedException.
		_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
		this.MessageIndicationController = new MessageIndicationController(this);
	}
	#endregion

	#region OnlineUI options
	////////////////////////////////////////////////////////////////////////////
	// OnlineUI options
	////////////////////////////////////////////////////////////////////////////
	
	private bool UseZoomFactorOptions
	{
		get 
		{
			try
			{
				// Looks up an InterfaceEditorView property on the editor by reflection. If the
				// editor type has no such property, zoom options apply. If it has one, they apply
				// only when that view equals this instance under the overridden Equals. Any
				// exception, such as Editor throwing before Initialize, gives false.
				var piInterfaceView = Editor.GetType().GetProperty("InterfaceEditorView");
				if (piInterfaceView != null)
				{
					var ievInterfaceView = piInterfaceView.GetValue(Editor, null) as IEditorView;
					if (ievInterfaceView != null && ievInterfaceView.Equals(this))
					{
						return true;
					}
					return false;
				}
			}
			catch // keine Optionsunterstützung bei anderen Parametern
			{
				return false;
			}

			// Reached when the editor type has no InterfaceEditorView property.
			return true;
		}
	}
	#endregion

	#region Event handling
	////////////////////////////////////////////////////////////////////////////
	// Event handling
	////////////////////////////////////////////////////////////////////////////

	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);

		if (UseZoomFactorOptions)
		{
			// Restores the zoom stored for this object's guid when the control loads, but only for
			// editors that pass UseZoomFactorOptions.
			_synEdControl.ZoomFactor = OptionsEditorView.GetZoomFactor(this.ObjectGuid);
		}
	}
	
	/// <summary>
	/// Stores the new zoom under the object guid. It then removes stored entries whose objects no
	/// longer exist in the project, and finally runs AdaptOnlineMode again so the watch list or
	/// inline monitoring is refilled after the zoom change.
	/// </summary>
	private void OnSynEdControlZoomFactorChanged(object sender, EventArgs e)
	{
		if(UseZoomFactorOptions)
		{
			float zoom = _synEdControl.ZoomFactor;
			OptionsEditorView.SetZoomFactor(ObjectGuid, zoom);
			
			// Every stored editor-view guid is checked against the current project, so entries for
			// deleted objects are removed on the next zoom change.
			foreach (Guid editorGuid in OptionsEditorView.GetAllEditorViews)
			{
				if (!APEnvironment.ObjectMgr.ExistsObject(ProjectHandle, editorGuid))
				{
					OptionsEditorView.RemoveObject(editorGuid);
				}
			}
			
			AdaptOnlineMode();
		}
	}
	
	/// <summary>
	/// Re-raises the text area's key events from this editor, with this as the sender, for
	/// subscribers of KeyDown and KeyUp.
	/// </summary>
	private void OnTextAreaKeyDown(object sender, KeyEventArgs e)
	{
		if(KeyDown != null)
		{
			KeyDown(this, e);
		}
	}
	
	private void OnTextAreaKeyUp(object sender, KeyEventArgs e)
	{
		if(KeyUp != null)
		{
			KeyUp(this, e);
		}
	}
	
	/// <summary>
	/// Converts the control's drop query into this namespace's QueryTextToDropEventArgs and lets
	/// QueryTextToDrop subscribers change the text. The result is copied back so the control drops
	/// the adjusted text.
	/// </summary>
	private void OnTextAreaQueryTextToDrop(object sender, global::PELTELOR.ElreVia.Controls.Controls.QueryTextToDropEventArgs e)
	{
		QueryTextToDropEventArgs ourEvent = new QueryTextToDropEventArgs(e.TextToDrop, e.Offset);
		this.OnQueryTextToDrop(ourEvent);
		e.TextToDrop = ourEvent.TextToDrop;
	}

	#endregion

	#region WatchBox & WatchListView support
	////////////////////////////////////////////////////////////////////////////
	// WatchBox & WatchListView support
	////////////////////////////////////////////////////////////////////////////

	private static bool ChangeForceValueServiceInvoke(IChangeForceValueService cfs, string stExpression, ICompiledType cType, string stCurrentValue, ref object oPreparedValue, bool bForced, Guid application)
	{
		// Prefers the second service interface, which receives the compiled type and the
		// application guid. Services without it get only the type's text form and no application.
		IChangeForceValueService2 cfs2 = cfs as IChangeForceValueService2;
		if (cfs2 != null)
		{
			return cfs2.Invoke(stExpression, cType, stCurrentValue, ref oPreparedValue, bForced, application);
		}

		return cfs.Invoke(stExpression, cType.ToString(), stCurrentValue, ref oPreparedValue, bForced);
	}
	
	/// <summary>
	/// Finds the watch box drawn at a text-area point. The point is mapped to an offset and line,
	/// then the line's tokens are walked. A chunk token that carries a WatchBox is a hit when x
	/// lies within the box width that ends at the screen x of the token's end.
	/// </summary>
	private WatchBox GetWatchBox(int x, int y)
	{
		ITextDocument document = this.GetTextDocument(false);
		if (document == null)
		{
			return null;
		}
		int offset = _synEdControl.XYToOffset(x, y);
		// Points before the text, or at or past its end, hit nothing.
		if (offset < 0 || offset >= document.Length)
		{
			return null;
		}
	
		int line = document.FindLineByOffset(offset);
		if (line < 0)
		{
			return null;
		}
	
		int lineStart = document.GetLineStartOffset(line);
		int lineEnd = document.GetLineEndOffset(line);
	
		// Token offsets are relative to the line start, so once lineStart + t.Offset passes
		// lineEnd the walk has left the line.
		for (Token t = _synEdControl.GetToken(line, 0); t != null && lineStart + t.Offset <= lineEnd; t = t.Next)
		{
			WatchBox wb = t is Chunk ? (t as Chunk).InlineTextBox as WatchBox : null;
			if (wb == null)
			{
				continue;
			}
	
			using (Graphics g = _synEdControl.TextArea.CreateGraphics())
			{
				// The end of the token is the box's right edge, and the box reaches CalculateWidth
				// pixels to the left of it. Example: a token ending at x=300 with a 60-pixel box
				// accepts x from 240 to 300.
				object s = _synEdControl.OffsetToXY(line, t.Offset + t.Length);
				if(s == null || !(s is Point))
				{
					continue;
				}

				Point p = (Point)s;
				if (x < p.X - wb.CalculateWidth(g) || x > p.X)
				{
					continue;
				}
	
				return wb;
			}
		} // for
		
		return null;
	}
	#endregion

	#region InlineMonitoring support
	////////////////////////////////////////////////////////////////////////////
	// InlineMonitoring support
	////////////////////////////////////////////////////////////////////////////

	public override InlineMonitoring InlineMonitoring
	{
		get
		{
			return _inlineMonitoring;
		}
	}
	#endregion

	#region AbstractIECTextEditorBase implementations
	////////////////////////////////////////////////////////////////////////////
	// AbstractIECTextEditorBase implementations
	////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// <para>Initializes a new instance of this component.</para>
	/// </summary>
	/// <param name="editor">
	/// <para>The parent editor.</para>
	/// </param>
	/// <param name="smallIcon">
	/// <para>A small document icon for the editor window.</para>
	/// </param>
	/// <param name="largeIcon">
	/// <para>A large document icon for the editor window.</para>
	/// </param>
	/// <param name="textDocumentProvider">
	/// <para>The <see cref="ITextDocument"/> provider.</para>
	/// </param>
	/// <param name="monitoringMode">
	/// <para>The monitoring mode.</para>
	/// </param>
	/// <param name="bAutoDeclare">
	/// <para>Indicates if the Autodeclare feature is enabled.</para>
	/// </param>
	/// <exception cref="ArgumentNullException">
	/// <para><paramref name="editor"/> is <see langword="null"/>.</para>
	/// <para>-or-</para>
	/// <para><paramref name="textDocumentProvider"/> is <see langword="null"/>.</para>
	/// </exception>
	public void Initialize(IEditor editor, Icon smallIcon, Icon largeIcon, ITextDocumentProvider textDocumentProvider, MonitoringMode monitoringMode, bool bAutoDeclare)
	{
		// Stores the collaborators and sets _bInitialized. Editor, ObjectGuid, ProjectHandle, the
		// icons and GetTextDocument throw ApplicationException until this has run.
		if (editor == null) { throw new ArgumentNullException("editor"); }
		if (textDocumentProvider == null) { throw new ArgumentNullException("textDocumentProvider"); }

		_editor = editor;
		_smallIcon = smallIcon;
		_largeIcon = largeIcon;
		_textDocumentProvider = textDocumentProvider;
		_monitoringMode = monitoringMode;
		_bAutoDeclare = bAutoDeclare;

		_bInitialized = true;
	}

	/// <summary>
	/// Any mode other than InlineMonitoring counts as a declaration editor. This choice selects the
	/// input-assistant categories and the argument formatter layout.
	/// </summary>
	public override bool IsDeclarationEditor()
	{
		return _monitoringMode != MonitoringMode.InlineMonitoring;
	}
	
	/// <summary>
	/// Two editors are equal when they show the same object of the same project in the same online
	/// state. The same object opened for two online instances therefore gives unequal views, and
	/// any object that is not an IECTextEditor is unequal.
	/// </summary>
	public override bool Equals(object obj)
	{
		IECTextEditor te = obj as IECTextEditor;
		return te != null &&
			_editor.ProjectHandle == te._editor.ProjectHandle &&
			_editor.ObjectGuid == te._editor.ObjectGuid &&
			_onlineState.Equals(te._onlineState);
	}
	
	/// <summary>
	/// XORs the hashes of the same three values that Equals compares, so equal editors get equal
	/// hashes.
	/// </summary>
	public override int GetHashCode()
	{
		return _editor.ProjectHandle.GetHashCode() ^
			_editor.ObjectGuid.GetHashCode() ^
			_onlineState.GetHashCode();
	}

	#endregion
	
	internal SynEdControl SynEdControl
	{
		get
		{
			return _synEdControl;
		}
	}

	#region IDisposable implementation
	////////////////////////////////////////////////////////////////////////////
	// IDisposable implementation
	////////////////////////////////////////////////////////////////////////////

	protected override void Dispose(bool disposing)
	{
		// Disposes the designer container and the timer and tooltip that were created with it. The
		// fields are set to null so the null check in OnHandleDestroyed skips the timer.
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
			if (_timer != null)
			{
				_timer.Dispose();
				_timer = null;
			}
			if (_toolTip != null)
			{
				_toolTip.Dispose();
				_toolTip = null;
			}
		}

		base.Dispose(disposing);
	}
	#endregion

	#region private methods
	////////////////////////////////////////////////////////////////////////////
	// private methods
	////////////////////////////////////////////////////////////////////////////

	private void UpdateProperties()
	{
		// Copies every editor option from OptionsHelper into the control's properties, including
		// one SyntaxStyle per token class. It does nothing without a window handle;
		// OnHandleCreated calls it, and OnOptionChanged calls it again when editor options change.
		if (!this.IsHandleCreated)
		{
			return;
		}

		_synEdControl.Properties.TabSize = OptionsHelper.TabSize;
		_synEdControl.Properties.IndentSize = OptionsHelper.IndentSize;
		_synEdControl.Properties.NoTabs = OptionsHelper.NoTabs;
		_synEdControl.Properties.UndoCount = OptionsHelper.UndoCount;
		_synEdControl.Properties.Wrap = OptionsHelper.Wrap;
		_synEdControl.Properties.MaxLineLength = OptionsHelper.MaxLineLength;
		_synEdControl.Properties.Folding = OptionsHelper.Folding;
		_synEdControl.Properties.Font = OptionsHelper.Font;
		_synEdControl.Properties.FontSize = OptionsHelper.FontSize;
		_synEdControl.Properties.LineHighlight = OptionsHelper.LineHighlight;
		_synEdControl.Properties.LineHighlightColor = OptionsHelper.LineHighlightColor;
		_synEdControl.Properties.BracketHighlight = OptionsHelper.BracketHighlight;
		_synEdControl.Properties.BracketHighlightColor = OptionsHelper.BracketHighlightColor;
		_synEdControl.Properties.EolMarkers = OptionsHelper.EolMarkers;
		_synEdControl.Properties.EolMarkerColor = OptionsHelper.EolMarkerColor;
		_synEdControl.Properties.WrapGuide = OptionsHelper.WrapGuide;
		_synEdControl.Properties.WrapGuideColor = OptionsHelper.WrapGuideColor;
		_synEdControl.Properties.CaretColor = OptionsHelper.CaretColor;
		_synEdControl.Properties.SelectionColor = OptionsHelper.SelectionColor;
		_synEdControl.Properties.InactiveSelectionColor = OptionsHelper.InactiveSelectionColor;
		_synEdControl.Properties.MarginBackgroundColor = OptionsHelper.MarginBackgroundColor;
		_synEdControl.Properties.MarginForegroundColor = OptionsHelper.MarginForegroundColor;
		_synEdControl.Properties.MarginHighlightColor = OptionsHelper.MarginHighlightColor;
		_synEdControl.Properties.MarginBracketHighlight = OptionsHelper.MarginBracketHighlight;
		_synEdControl.Properties.MarginBracketHighlightColor = OptionsHelper.MarginBracketHighlightColor;
		_synEdControl.Properties.MarginFocusBorderColor = OptionsHelper.MarginFocusBorderColor;
		_synEdControl.Properties.MarginNoFocusBorderColor = OptionsHelper.MarginNoFocusBorderColor;
		_synEdControl.Properties.MarginFont = OptionsHelper.MarginFont;
		_synEdControl.Properties.MarginFontSize = OptionsHelper.MarginFontSize;
		_synEdControl.Properties.MarginFontStyle = OptionsHelper.MarginFontStyle;
		_synEdControl.Properties.MarginLineNumbers = OptionsHelper.MarginLineNumbers;
		_synEdControl.Properties.MarginHighlightCurrentLine = OptionsHelper.MarginHighlightCurrentLine;
		_synEdControl.Properties.MarginClickAction = OptionsHelper.MarginClickAction;
		_synEdControl.Properties.MarginShiftClickAction = OptionsHelper.MarginShiftClickAction;
		_synEdControl.Properties.MarginControlClickAction = OptionsHelper.MarginControlClickAction;
		_synEdControl.Properties.MarginAltClickAction = OptionsHelper.MarginAltClickAction;
		// Each SyntaxStyle is built from the foreground color, background color and font style
		// options of one token class, indexed by the same AbstractTokenMarker ids that auto-format
		// inspects.
		_synEdControl.Properties.FoldLineStyle =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.FoldLineForegroundColor, OptionsHelper.FoldLineBackgroundColor, OptionsHelper.FoldLineFontStyle);
		_synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.BOOLEAN] =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.BooleanForegroundColor, OptionsHelper.BooleanBackgroundColor, OptionsHelper.BooleanFontStyle);
		_synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.DATE] =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.DateForegroundColor, OptionsHelper.DateBackgroundColor, OptionsHelper.DateFontStyle);
		_synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.DATE_AND_TIME] =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.DateAndTimeForegroundColor, OptionsHelper.DateAndTimeBackgroundColor, OptionsHelper.DateAndTimeFontStyle);
		_synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.DURATION] =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.DurationForegroundColor, OptionsHelper.DurationBackgroundColor, OptionsHelper.DurationFontStyle);
		_synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.TIME_OF_DAY] =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.TimeOfDayForegroundColor, OptionsHelper.TimeOfDayBackgroundColor, OptionsHelper.TimeOfDayFontStyle);
		_synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.DOUBLE_BYTE_STRING] =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.DoubleByteStringForegroundColor, OptionsHelper.DoubleByteStringBackgroundColor, OptionsHelper.DoubleByteStringFontStyle);
		_synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.SINGLE_BYTE_STRING] =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.SingleByteStringForegroundColor, OptionsHelper.SingleByteStringBackgroundColor, OptionsHelper.SingleByteStringFontStyle);
		_synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.INTEGER] =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.IntegerForegroundColor, OptionsHelper.IntegerBackgroundColor, OptionsHelper.IntegerFontStyle);
		_synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.REAL] =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.RealForegroundColor, OptionsHelper.RealBackgroundColor, OptionsHelper.RealFontStyle);
		_synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.COMMENT] =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.CommentForegroundColor, OptionsHelper.CommentBackgroundColor, OptionsHelper.CommentFontStyle);
		_synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.DOC_COMMENT] =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.DocCommentForegroundColor, OptionsHelper.DocCommentBackgroundColor, OptionsHelper.DocCommentFontStyle);
		_synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.PRAGMA] =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.PragmaForegroundColor, OptionsHelper.PragmaBackgroundColor, OptionsHelper.PragmaFontStyle);
		_synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.REGION_PRAGMA] =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.RegionPragmaForegroundColor, OptionsHelper.RegionPragmaBackgroundColor, OptionsHelper.RegionPragmaFontStyle);
		_synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.DIRECT_VARIABLE] =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.DirectVariableForegroundColor, OptionsHelper.DirectVariableBackgroundColor, OptionsHelper.DirectVariableFontStyle);
		_synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.IDENTIFIER] =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.IdentifierForegroundColor, OptionsHelper.IdentifierBackgroundColor, OptionsHelper.IdentifierFontStyle);
		_synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.OPERATOR] =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.OperatorForegroundColor, OptionsHelper.OperatorBackgroundColor, OptionsHelper.OperatorFontStyle);
		_synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.KEYWORD] =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.KeywordForegroundColor, OptionsHelper.KeywordBackgroundColor, OptionsHelper.KeywordFontStyle);
		_synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.ERROR] =
			new SyntaxStyle(_synEdControl.Properties, OptionsHelper.ErrorForegroundColor, OptionsHelper.ErrorBackgroundColor, OptionsHelper.ErrorFontStyle);
		_synEdControl.Properties.ViewWhitespace = OptionsHelper.ViewWhitespace;
		_synEdControl.Properties.ViewIndentationGuides = OptionsHelper.ViewIndentationGuides;
	}

	/// <summary>
	/// Handles online-option changes. When inline monitoring exists, it refills it for the current
	/// object, online state and document, invalidates all tokens and sends the visible lines again;
	/// otherwise nothing happens.
	/// </summary>
	private void AdaptGlobalDisplayMode()
	{
		if (!this.IsHandleCreated)
		{
			return;
		}

		if (_inlineMonitoring != null)
		{
			_inlineMonitoring.Refill(this.ObjectGuid, _onlineState, GetTextDocument(false), true);
			_synEdControl.InvalidateTokens();
			this.OnVisiblePartChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Sets up everything that needs a window: the token marker, visible-part tracking, option
	/// notifications and the extensions. The extensions are recreated on each handle creation,
	/// added to the margin or text area, and then initialized with this editor; OnHandleDestroyed
	/// uninitializes them.
	/// </summary>
	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated(e);

		_synEdControl.Buffer.TokenMarker = new TokenMarker(this);

		_synEdControl.VisiblePartChanged += this.OnVisiblePartChanged;
		UpdateProperties();
		APEnvironment.OptionStorage.OptionChanged += this.OnOptionChanged;

		_bookmarkExtension = new BookmarkExtension();
		_breakpointMarginExtension = new BreakpointMarginExtension();
		_breakpointTextAreaExtension = new BreakpointTextAreaExtension();
		_currentStatementMarginExtension = new CurrentStatementMarginExtension();
		_currentStatementTextAreaExtension = new CurrentStatementTextAreaExtension();
		_implicitReturnExtension = new ImplicitReturnExtension();
		_messageIndicationTextAreaExtension = new MessageIndicationTextAreaExtension();

		_synEdControl.MarginArea.AddExtension(_bookmarkExtension);
		_synEdControl.MarginArea.AddExtension(_breakpointMarginExtension);
		_synEdControl.MarginArea.AddExtension(_currentStatementMarginExtension);
		// Text-area extensions are registered with explicit keys: breakpoints get -40, the current
		// statement -39 and the implicit return -38, while message indication gets int.MaxValue,
		// above all the others.
		_synEdControl.TextArea.AddExtension(-40, _breakpointTextAreaExtension);
		_synEdControl.TextArea.AddExtension(-39, _currentStatementTextAreaExtension);
		_synEdControl.TextArea.AddExtension(-38, _implicitReturnExtension);
		_synEdControl.TextArea.AddExtension(int.MaxValue, _messageIndicationTextAreaExtension);

		_bookmarkExtension.Initialize(this);
		_breakpointMarginExtension.Initialize(this);
		_breakpointTextAreaExtension.Initialize(this);
		_currentStatementMarginExtension.Initialize(this);
		_currentStatementTextAreaExtension.Initialize(this);
		_implicitReturnExtension.Initialize(this);
		_messageIndicationTextAreaExtension.Initialize(this);

		MessageIndicationController.Initialize();

		// Hover and resize polling start only once the handle exists; OnHandleDestroyed stops the
		// timer again.
		_timer.Start();

		// Applies the current online state now that IsHandleCreated is true; calls made before the
		// handle existed returned without doing anything.
		AdaptOnlineMode();
	}

	/// <summary>
	/// Reverses OnHandleCreated. It stops option notifications and visible-part tracking, disposes
	/// inline monitoring, uninitializes the extensions and the message controller, and stops the
	/// timer.
	/// </summary>
	protected override void OnHandleDestroyed(EventArgs e)
	{
		base.OnHandleDestroyed(e);

		APEnvironment.OptionStorage.OptionChanged -= this.OnOptionChanged;

		if (_synEdControl != null)
		{
			_synEdControl.VisiblePartChanged -= this.OnVisiblePartChanged;

			// During handle recreation the constructor's subscriptions are kept, because nothing
			// subscribes them again afterwards.
			if (!this.RecreatingHandle)
			{
				_synEdControl.TextAreaBeginDragDrop -= OnTextAreaBeginDragDrop;
				_synEdControl.TextAreaQueryTextToDrop -= OnTextAreaQueryTextToDrop;

				if (_synEdControl.TextArea != null)
				{
					_synEdControl.TextArea.MouseMove -= this.OnMouseMove;
					_synEdControl.TextArea.MouseLeave -= this.OnMouseLeave;
					_synEdControl.TextArea.MouseDoubleClick -= this.OnMouseDoubleClick;
					_synEdControl.TextArea.KeyDown -= OnTextAreaKeyDown;
					_synEdControl.TextArea.KeyUp -= OnTextAreaKeyUp;
					_synEdControl.ZoomFactorChanged -= OnSynEdControlZoomFactorChanged;
				}
			}
		}
		// Inline monitoring is disposed together with the handle; the next AdaptOnlineMode with a
		// new handle creates a fresh instance.
		if (_inlineMonitoring != null)
		{
			_inlineMonitoring.Changed -= this.OnInlineMonitoringChanged;
			_inlineMonitoring.Dispose();
			_inlineMonitoring = null;
		}

		if (_bookmarkExtension != null)
		{
			_bookmarkExtension.Uninitialize();
		}
		if (_breakpointMarginExtension != null)
		{
			_breakpointMarginExtension.Uninitialize();
		}
		if (_breakpointTextAreaExtension != null)
		{
			_breakpointTextAreaExtension.Uninitialize();
		}
		if (_currentStatementMarginExtension != null)
		{
			_currentStatementMarginExtension.Uninitialize();
		}
		if (_currentStatementTextAreaExtension != null)
		{
			_currentStatementTextAreaExtension.Uninitialize();
		}
		if (_implicitReturnExtension != null)
		{
			_implicitReturnExtension.Uninitialize();
		}
		if (_messageIndicationTextAreaExtension != null)
		{
			_messageIndicationTextAreaExtension.Uninitialize();
		}

		if (MessageIndicationController != null)
		{
			MessageIndicationController.Uninitialize();
		}

		if (_timer != null)
		{
			_timer.Stop();
		}
	}

	/// <summary>
	/// Designer container that owns the tooltip and the timer; Dispose releases it.
	/// </summary>
	private System.ComponentModel.IContainer components;

	/// <summary>
	/// Creates the text control, tooltip and timer, sets the control's input behavior and
	/// resource-driven layout, wires the context-menu events and sets the 200 ms timer interval.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IECTextEditor));
		this._synEdControl = new PELTELOR.ElreVia.Controls.Controls.SynEdControl();
		this._toolTip = new System.Windows.Forms.ToolTip(this.components);
		this._timer = new System.Windows.Forms.Timer(this.components);
		this.SuspendLayout();
		// 
		// _synEdControl
		// 
		this._synEdControl.AcceptsEnter = true;
		this._synEdControl.AcceptsEscape = true;
		this._synEdControl.AcceptsTab = true;
		this._synEdControl.CaretPosition = 0;
		this._synEdControl.ControlReturnForNewline = false;
		resources.ApplyResources(this._synEdControl, "_synEdControl");
		this._synEdControl.FirstLine = 0;
		this._synEdControl.HorizontalOffset = 0;
		this._synEdControl.MultiSelect = false;
		this._synEdControl.Name = "_synEdControl";
		this._synEdControl.Overwrite = false;
		this._synEdControl.PaintReadOnlyState = true;
		this._synEdControl.SelectedText = null;
		this._synEdControl.Selection = new PELTELOR.ElreVia.Controls.Controls.Selection[0];
		this._synEdControl.SingleLine = false;
		this._synEdControl.SingleLineCueEvenIfFocused = true;
		this._synEdControl.SingleLineCueText = "";
		this._synEdControl.MarginContextMenu += OnMarginContextMenu;
		this._synEdControl.TextAreaContextMenu += this.OnTextAreaContextMenu;
		// 
		// _timer
		// 
		this._timer.Interval = 200;
		this._timer.Tick += new System.EventHandler(this._timer_Tick);
		// 
		// IECTextEditor
		// 
		this.Controls.Add(this._synEdControl);
		resources.ApplyResources(this, "$this");
		this.Name = "IECTextEditor";
		this.ResumeLayout(false);
	}
	#endregion

	#region ISelectionProvider implementation

	/// <summary>
	/// Selects a range given as a combined position (line id plus offset in line) and a signed
	/// length, then focuses the editor. A positive length extends to the right of the position and
	/// a negative one to the left, with the caret at the position in both cases. Example: offset 10
	/// with length -3 selects 7 to 10 and puts the caret at 10. A zero length passes a null
	/// selection.
	/// </summary>
	public void Select(long nPosition, int nLength)
	{
		long lineId;
		short offsetInLine;
		PositionHelper.SplitPosition(nPosition, out lineId, out offsetInLine);

		ITextDocument td = GetTextDocument(false);
		Debug.Assert(td != null);

		int line = td.FindLineById(lineId);
		if (line >= 0)
		{
			try
			{
				// Both ends and the caret are clamped into the document by LimitOffset, so an
				// offset past the text lands at its end.
				int offset = td.GetLineStartOffset(line) + offsetInLine;
				Selection s = null;
				if (nLength > 0)
				{
					s = new RangeSelection(LimitOffset(offset, td), LimitOffset(offset + nLength, td));
				}
				else if (nLength < 0)
				{
					s = new RangeSelection(LimitOffset(offset + nLength, td), LimitOffset(offset, td));
				}

				_synEdControl.SetSelection(s);
				_synEdControl.MoveCaretPosition(LimitOffset(offset, td));
				// With a watch list shown, the first identifier on the line is also selected
				// there. Leading whitespace is skipped, then letters, digits and underscores are
				// collected; for example '  counter := 1;' yields 'counter'. If nothing is
				// collected, or the identifier runs to the end of the line, an empty string is
				// passed.
				if (_watchListView is IWatchListView4)
				{
					string stLine = td.GetLineText(line);
					int l = 0;
					for (; l < stLine.Length; l++)
					{
						if (!char.IsWhiteSpace(stLine[l]))
						{
							break;
						}
					}
					int q = l;
					for (; q < stLine.Length; q++)
					{
						if (!char.IsLetterOrDigit(stLine[q]) && stLine[q] != '_')
						{
							break;
						}
					}
					int length = q - l;
					string text = (length > 0 && q < stLine.Length) ? stLine.Substring(l, length) : string.Empty;
					(_watchListView as IWatchListView4).SelectExpression(text);
				}
				Focus();
			}
			catch
			{
				// ignore errors here
			}
		}
		else
		{
			// the given position does not occur in the code view
			// we can currently deal with the following cases:
			// - no selection
			// - before download: cursor behind PROGRAM
			// - after download: cursor behind the next statement after the return of the program
			if (OnlineState.OnlineApplication != Guid.Empty)
			{
				// during online and after program return, the cursor is after the last statement
				long lineIdRet;
				int length;

				// Only an exact match with the implicit return position selects the empty range at
				// the end of the text. This matches GetSelection, which reports that position when
				// the caret is at the end of the text while online.
				if (APEnvironment.BPMgr.GetImplicitReturnPosition(
					this.ProjectHandle,
					this.ObjectGuid,
					out lineIdRet,
					out length)
					&& nPosition == lineIdRet)
				{
					_synEdControl.SetSelection(new RangeSelection(td.Length, td.Length));
					_synEdControl.MoveCaretPosition(td.Length);
					Focus();
					return;
				}

				// unknown position -> unselect all
				_synEdControl.Selection = null;
			}
			else
			{
				// offline the position does not occur any more (because it has no corresponding code)
				_synEdControl.Selection = null;
			}
		}
	}

	/// <summary>
	/// Clamps an offset into 0..Length of the document; for example -5 becomes 0 and Length+2
	/// becomes Length.
	/// </summary>
	private static int LimitOffset(int nOffset, ITextDocument textDocument)
	{
		Debug.Assert(textDocument != null);

		if (nOffset < 0) { nOffset = 0; }
		if (nOffset > textDocument.Length) { nOffset = textDocument.Length; }
		return nOffset;
	}

	/// <summary>
	/// Removes from the buffer each mark that Mark registered with a tag equal to the given one.
	/// The comparison uses object.Equals, so a null tag matches marks added with a null tag.
	/// </summary>
	public void UnmarkAll(object tag)
	{
		foreach (DictionaryEntry de in _marks)
		{
			MarkRange mr = (MarkRange)de.Key;
			if (object.Equals(de.Value, tag))
			{
				// unmark mr
				_synEdControl.Buffer.RemoveMark(mr.Offset, mr.Length);
			}
		}
	}
	#endregion

	#region IPositionProvider implementation

	/// <summary>
	/// Returns the IEditor given to Initialize. ObjectGuid, ProjectHandle and the object getters go
	/// through it, so they throw the same ApplicationException before initialization.
	/// </summary>
	public IEditor Editor
	{
		get
		{
			if (!_bInitialized)
			{
				throw new ApplicationException("This instance has not been initialized yet.");
			}

			return _editor;
		}
	}
	#endregion
	
	#region IMarkProvider implementation

	/// <summary>
	/// Adds a highlight mark at a combined position, remembered with its tag so UnmarkAll can find
	/// it. A Brush tag also becomes the mark's brush. Any exception, for example from an unknown
	/// line id, is swallowed.
	/// </summary>
	public void Mark(long nPosition, int nLength, object tag)
	{
		long lineId;
		short offsetInLine;
		PositionHelper.SplitPosition(nPosition, out lineId, out offsetInLine);

		ITextDocument td = GetTextDocument(false);
		Debug.Assert(td != null);

		int line = td.FindLineById(lineId);
		try
		{
			int offset = td.GetLineStartOffset(line) + offsetInLine;
			// A length below 1 is raised to 1, so an empty or negative range still marks one
			// character.
			nLength = Math.Max(nLength, 1);
			MarkRange mr = _synEdControl.Buffer.AddMark(offset, nLength);

			if (tag is Brush)
			{
				mr.Brush = tag as Brush;
			}

			if (mr != null)
			{
				_marks[mr] = tag;
			}
		}
		catch
		{
			// ignore errors, there is no turning back
		}
	}
	#endregion

	#region ICreateObjectProvider Member

	/// <summary>
	/// Reports the caret-anchored selection as a combined position and a signed length, the inverse
	/// of Select. It first copies the watch list's selected expression into the buffer. While
	/// online with the caret at or past the end of the text, the implicit return position and
	/// length are returned instead.
	/// </summary>
	public void GetSelection(out long nPosition, out int nLength)
	{
		TakeSelectionFromWatchList();

		ITextDocument textDocument = GetTextDocument(false);
		Debug.Assert(textDocument != null);

		int line = _synEdControl.CaretLine;
		int offset = _synEdControl.CaretPosition - _synEdControl.Buffer.GetLineStartOffset(line);

		long lineIdRet;
		int lengthRet;

		if (OnlineState.OnlineApplication != Guid.Empty
			&& _synEdControl.CaretPosition >= _synEdControl.Buffer.Length
			&& APEnvironment.BPMgr.GetImplicitReturnPosition(
			this.ProjectHandle,
			this.ObjectGuid,
			out lineIdRet,
			out lengthRet))
		{
			// nothing selected and cursor after the last statement during online
			// -> retrieve the implicit return position
			nPosition = lineIdRet;
			nLength = lengthRet;
			return;
		}

		// A single selection is reported from the end the caret is on: at the start the length is
		// positive, at the end it is negative. Example: selection 5 to 9 with the caret at 9 gives
		// the position of offset 9 and length -4, which Select turns back into 5 to 9.
		if (_synEdControl.CaretPosition <= _synEdControl.Buffer.Length &&
			_synEdControl.SelectionCount == 1)
		{
			Selection selection = _synEdControl.Selection[0];

			// are the selection ends within the document text (may occur after a cut operation)?
			int startLine = selection.StartLine;
			int startOffset = selection.Start - _synEdControl.Buffer.GetLineStartOffset(startLine);
			int endLine = selection.EndLine;
			int endOffset = selection.End - _synEdControl.Buffer.GetLineStartOffset(endLine);

			if (startLine == line && startOffset == offset)
			{
				nPosition = PositionHelper.CombinePosition(textDocument.GetLineId(startLine), (short)startOffset);
				nLength = selection.End - selection.Start;
				return;
			}
			else if (endLine == line && endOffset == offset)
			{
				nPosition = PositionHelper.CombinePosition(textDocument.GetLineId(endLine), (short)endOffset);
				nLength = selection.Start - selection.End;
				return;
			}
		}

		// Without a matching single selection, the caret alone is reported with length 0. The
		// offset within the line is cast to short, the width PositionHelper takes for it.
		nPosition = PositionHelper.CombinePosition(textDocument.GetLineId(line), (short)offset);
		nLength = 0;
	}

	/// <summary>
	/// Put selected expression from watch list into code editor, since 
	/// CodeEditor doesn't get key down event from watch list.
	/// </summary>
	private void TakeSelectionFromWatchList()
	{
		// Only watch lists that implement IWatchListView4 can supply a selected expression.
		if (!(_watchListView is IWatchListView4))
		{
			return;
		}

		try
		{
			bool bHadError;
			string stExpr = (_watchListView as IWatchListView4).GetSelectedExpression(true, out bHadError);

			if (!string.IsNullOrEmpty(stExpr))
			{
				// scan editor text, find the expression
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(SynEdControl.Text, false, false, false, false);
				IToken tkn = default(IToken);
				while (scanner.GetNext(out tkn) != TokenType.Null)
				{
					if (tkn.Type == TokenType.IDENTIFIER && string.Equals(scanner.GetTokenText(tkn), stExpr, StringComparison.OrdinalIgnoreCase))
					{
						ITextDocument td = GetTextDocument(false);
						Debug.Assert(td != null);

						// select the expression
						_synEdControl.SetSelection(new RangeSelection(LimitOffset(tkn.SourceOffset, td), LimitOffset(tkn.SourceOffset + tkn.Length, td)));
						_synEdControl.MoveCaretPosition(LimitOffset(tkn.SourceOffset, td));
						return;
					}
				}
			}

			// not found, reset the selection to the start
			_synEdControl.SetSelection(new RangeSelection(0, 0));
			_synEdControl.MoveCaretPosition(0);
		}
		catch
		{
			// Ignore
		}
	}
	#endregion
	
	#region IPositionComparer implementation
	/// <summary>
	/// Compares two text positions.
	/// </summary>
	/// <param name="nPosition1">
	/// <para>Position 1.</para>
	/// </param>
	/// <param name="nPosition2">
	/// <para>Position 2.</para>
	/// </param>
	/// <returns>
	/// A negative value if nPosition1 &lt; nPosition2, zero if nPosition1 == nPosition2
	/// and a positive value if nPosition1 &gt; nPosition2.
	/// </returns>
	/// <remarks>
	/// The result is undefined if one position points to a line that no longer exists.
	/// </remarks>
	public int ComparePositions(long nPosition1, long nPosition2)
	{
		// Both positions are resolved to current line numbers through their line ids; each call
		// reads the document again.
		long lineId1;
		short offsetInLine1;
		PositionHelper.SplitPosition(nPosition1, out lineId1, out offsetInLine1);

		long lineId2;
		short offsetInLine2;
		PositionHelper.SplitPosition(nPosition2, out lineId2, out offsetInLine2);

		ITextDocument textDocument = GetTextDocument(false);
		Debug.Assert(textDocument != null);

		int line1 = textDocument.FindLineById(lineId1);
		int line2 = textDocument.FindLineById(lineId2);

		if (line1 != line2)
		{
			// Different lines compare by line number; on the same line the offsets are subtracted,
			// so offsets 4 and 9 give -5.
			return line1 - line2;
		}
		else
		{
			return offsetInLine1 - offsetInLine2;
		}
	}
	#endregion

	#region IStandardCommandExtensionProvider implementation

	/// <summary>
	/// While a watch list is shown, command availability comes entirely from the watch list.
	/// Otherwise each known edit command maps to the control's matching Can property, and unknown
	/// commands are unavailable.
	/// </summary>
	public bool CanExecuteStandardCommand(Guid commandGuid)
	{
		if (_watchListView != null)
		{
			return _watchListView.CanExecuteStandardCommand(commandGuid);
		}
		else
		{
			if (commandGuid == GUID_EDITUNDO) { return _synEdControl.CanUndo; }
			if (commandGuid == GUID_EDITREDO) { return _synEdControl.CanRedo; }
			if (commandGuid == GUID_EDITCUT) { return _synEdControl.CanCut; }
			if (commandGuid == GUID_EDITCOPY) { return _synEdControl.CanCopy; }
			if (commandGuid == GUID_EDITPASTE) { return _synEdControl.CanPaste; }
			if (commandGuid == GUID_EDITDELETE) { return _synEdControl.CanDelete; }
			if (commandGuid == GUID_EDITSELECTALL) { return _synEdControl.CanSelectAll; }

			return false;
		}
	}
	#endregion

	#region IEditorView implementation

	public Control Control
	{
		get
		{
			return this;
		}
	}
	
	/// <summary>
	/// The pane list holds the text control even while a watch list has replaced it on screen.
	/// </summary>
	public Control[] Panes
	{
		get
		{
			return new Control[] { _synEdControl };
		}
	}

	public Icon LargeIcon
	{
		get
		{
			if (!_bInitialized)
			{
				throw new ApplicationException("This instance has not been initialized yet.");
			}

			return _largeIcon;
		}
	}

	public string Caption
	{
		get
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Caption is empty, so the description is a line break followed by the online-state text for
	/// the current application and instance path.
	/// </summary>
	public string Description
	{
		get
		{
			return string.Format("{0}\r\n{1}", Caption, StringHelper.GetOnlineStateString(_onlineState.OnlineApplication, _onlineState.InstancePath));
		}
	}

	public DockingPosition DefaultDockingPosition
	{
		get
		{
			return DockingPosition.Bottom;
		}
	}

	/// <summary>
	/// Resetting the message-indication timeout first counts every command as user activity.
	/// Routing follows CanExecuteStandardCommand, and unknown guids do nothing.
	/// </summary>
	public void ExecuteStandardCommand(Guid commandGuid)
	{
		//acknowledge activity for editor message indication
		MessageIndicationController.ResetTimeout();

		if (_watchListView != null)
		{
			_watchListView.ExecuteStandardCommand(commandGuid);
		}
		else
		{
			if (commandGuid == GUID_EDITUNDO) { _synEdControl.Undo(); }
			else if (commandGuid == GUID_EDITREDO) { _synEdControl.Redo(); }
			else if (commandGuid == GUID_EDITCUT) { _synEdControl.Cut(); }
			else if (commandGuid == GUID_EDITCOPY) { _synEdControl.Copy(); }
			else if (commandGuid == GUID_EDITPASTE) { _synEdControl.Paste(); }
			else if (commandGuid == GUID_EDITDELETE) { _synEdControl.Delete(); }
			else if (commandGuid == GUID_EDITSELECTALL) { _synEdControl.SelectAll(); }
		} // else
	}

	public Icon SmallIcon
	{
		get
		{
			if (!_bInitialized)
			{
				throw new ApplicationException("This instance has not been initialized yet.");
			}

			return _smallIcon;
		}
	}

	/// <summary>
	/// Every side and floating are allowed; DefaultDockingPosition picks Bottom.
	/// </summary>
	public DockingPosition PossibleDockingPositions
	{
		get
		{
			return
				DockingPosition.Left |
				DockingPosition.Right |
				DockingPosition.Top |
				DockingPosition.Bottom |
				DockingPosition.Floating;
		}
	}
	#endregion
	
	#region IEditor implementation

	/// <summary>
	/// Delegates to the editor, so it throws before Initialize like Editor does.
	/// </summary>
	public IMetaObject GetObjectToRead()
	{
		return Editor.GetObjectToRead();
	}

	/// <summary>
	/// Copies the document text into the buffer without echoing it back. The content handlers are
	/// detached and the read-only flag is lifted while Text is set, and both are restored in the
	/// finally block. Text is replaced only when it differs, which also clears the dirty flag and
	/// undo history; a missing document empties the buffer.
	/// </summary>
	public void Reload()
	{
		Debug.Assert(_synEdControl != null);

		bool bReadOnly = _synEdControl.Buffer.ReadOnly;
		try
		{
			_synEdControl.Buffer.ReadOnly = false;
			// Removing the handlers before the finally block adds them keeps repeated Reload calls
			// from stacking subscriptions. It also means that setting Text here is not written
			// back into the document.
			_synEdControl.ContentInserted -= OnContentInserted;
			_synEdControl.ContentRemoved -= OnContentRemoved;
			_synEdControl.ContentModifying -= OnContentModifying;
			_synEdControl.LineChangeCommitted -= OnLineChangeCommitted;
			ITextDocument textDocument = this.GetTextDocument(false);
			if (textDocument == null)
			{
				ClearContent();
				return;
			}

			if (_synEdControl.Text != textDocument.Text)
			{
				_synEdControl.Text = textDocument.Text;
				_synEdControl.Buffer.Dirty = false;
				_synEdControl.Buffer.ClearUndoHistory();
			}
		}
		finally
		{
			_synEdControl.ContentInserted += OnContentInserted;
			_synEdControl.ContentRemoved += OnContentRemoved;
			_synEdControl.ContentModifying += OnContentModifying;
			_synEdControl.LineChangeCommitted += OnLineChangeCommitted;
			_synEdControl.Buffer.ReadOnly = bReadOnly;
		}

		// Runs after the handlers and the read-only flag are restored, so online mode can lock the
		// buffer again and refill monitoring for the reloaded text.
		AdaptOnlineMode();
	}
	
	public Guid ObjectGuid
	{
		get
		{
			return Editor.ObjectGuid;
		}
	}

	public void SetObject(int nProjectHandle, Guid objectGuid)
	{
	}

	public int ProjectHandle
	{
		get
		{
			return Editor.ProjectHandle;
		}
	}
	#endregion

	#region IFileSave implementation

	public void Save(bool bCommit)
	{
	}
	#endregion

	#region IProvidesEditableObject Members

	public IMetaObject GetObjectToModify()
	{
		return Editor.GetObjectToModify();
	}
	#endregion
	
	#region OnlineUI support
	////////////////////////////////////////////////////////////////////////////
	// OnlineUI support
	////////////////////////////////////////////////////////////////////////////

	private void SetControl(Control control)
	{
		// Swaps the single visible child between the text control and the watch list control. It
		// returns early when the control is already the only child, so it is not removed and added
		// again.
		if (this.Controls.Count == 1 && this.Controls[0] == control)
		{
			return;
		}

		this.Controls.Clear();
		this.Controls.Add(control);
	}
	
	/// <summary>
	/// Switches the view to match _onlineState and _monitoringMode. Offline means no application or
	/// no instance path: the buffer is shown with the caller's read-only state, and the watch list
	/// and inline monitoring are torn down. Online, ShowOnlineValues shows a read-only watch list
	/// instead, InlineMonitoring keeps the buffer read-only and fills watch boxes, and other modes
	/// only lock the buffer.
	/// </summary>
	private void AdaptOnlineMode()
	{
		Debug.Assert(_synEdControl != null);

		if (!this.IsHandleCreated)
		{
			return;
		}

		if (_onlineState.OnlineApplication == Guid.Empty ||	// not logged in
			_onlineState.InstancePath == null)	// logged in, but this editor is currently not monitored (wrong mode?)
		{
			// offline
			SetControl(_synEdControl);
			_synEdControl.Buffer.ReadOnly = _readOnly;

			if (_watchListView != null)
			{
				_watchListView.Dispose();
				_watchListView = null;
			}
			if (_inlineMonitoring != null)
			{
				_inlineMonitoring.Refill(ObjectGuid, new OnlineState { InstancePath = null, OnlineApplication = Guid.Empty }, null, true);
				_inlineMonitoring.Changed -= this.OnInlineMonitoringChanged;
				_inlineMonitoring.Dispose();
				_inlineMonitoring = null;
			}
		}
		else
		{
			// online
			switch (_monitoringMode)
			{
				case MonitoringMode.ShowOnlineValues:
					// The watch list is reused while it exists, so each call reconfigures and
					// refills the same instance.
					if (_watchListView == null)
					{
						_watchListView = APEnvironment.CreateWatchListView();
					}
					Debug.Assert(_watchListView != null);
					Debug.Assert(_watchListView.Control != null);

					_watchListView.PersistenceGuid = Guid.Empty;
					if (_watchListView is IWatchListView5)
					{
						(_watchListView as IWatchListView5).PersistenceGuid2 = GUID_WATCHLISTPERSISTENCEGUID2; // initialize with GUID from interface watch list
					}
					
					_watchListView.ReadOnly = true;
					_watchListView.Control.Dock = DockStyle.Fill;
					_watchListView.InstancePath = _onlineState.InstancePath;
					if (_watchListView is IWatchListView6)
					{
						(_watchListView as IWatchListView6).SetObject(this.ProjectHandle, this.ObjectGuid);
					}
					// Visibility notification is passed on only if this editor had it enabled, and
					// the watch list is told at once that it is visible.
					if (_watchListView is INotifyOnVisibilityChanged && _bVisibilityChangeNotificationEnabled)
					{
						(_watchListView as INotifyOnVisibilityChanged).EnableVisibilityChangeNotification();
						(_watchListView as INotifyOnVisibilityChanged).OnVisibilityChanged(true);
					}
					if (_watchListView is IWatchListView7 wlv7)
					{
						wlv7.ApplicationGuid = _onlineState.OnlineApplication;
					}

					if (_watchListView is ILocalizableEditor wlLocalizable)
					{
						wlLocalizable.SetLocalizedObject(_localizedObject, LocalizationActive);
					}

					// The watch list is refilled after all settings are applied and then put on
					// screen; the buffer behind it is set read-only.
					_watchListView.Refill();
					SetControl(_watchListView.Control);
					_synEdControl.Buffer.ReadOnly = true;
					break;
				// Inline monitoring is created and subscribed to Changed once. Each call updates
				// its localization flag, refills it from the current document, invalidates the
				// tokens and sends the visible lines.
				case MonitoringMode.InlineMonitoring:
					_synEdControl.Buffer.ReadOnly = true;

					if (_inlineMonitoring == null)
					{
						_inlineMonitoring = new InlineMonitoring();
						_inlineMonitoring.Changed += this.OnInlineMonitoringChanged;
					}
					
					_inlineMonitoring.LocalizationActive = LocalizationActive;

					_inlineMonitoring.Refill(this.ObjectGuid, _onlineState, GetTextDocument(false), true);
					_synEdControl.InvalidateTokens();
					this.OnVisiblePartChanged(this, EventArgs.Empty);
					break;
				default:
					_synEdControl.Buffer.ReadOnly = true;
					break;
			}
		}

		// invalidate here to update the markers outside the visible part
		if (_breakpointMarginExtension != null)
		{
			_breakpointMarginExtension.Invalidate(true, true);
		}
		if (_breakpointTextAreaExtension != null)
		{
			_breakpointTextAreaExtension.Invalidate(true, true);
		}
		if (_currentStatementMarginExtension != null)
		{
			_currentStatementMarginExtension.Invalidate();
		}
		if (_currentStatementTextAreaExtension != null)
		{
			_currentStatementTextAreaExtension.Invalidate();
		}
		if (_implicitReturnExtension != null)
		{
			_implicitReturnExtension.Invalidate();
		}
	}
	#endregion

	#region AbstractIECTextEditorBase support
	////////////////////////////////////////////////////////////////////////////
	// AbstractIECTextEditorBase support
	////////////////////////////////////////////////////////////////////////////

	public override ITextDocument GetTextDocument(bool bToModify)
	{
		// Resolves the document for reading or for writing. With localization active, it reads the
		// localized object and returns null for any write request or when no localized object is
		// set. Otherwise it asks the editor for the object to read or to modify and returns null
		// when there is none; a null result for writes makes OnContentModifying cancel the edit.
		if (!_bInitialized)
		{
			throw new ApplicationException("This instance has not been initialized yet.");
		}
	
		if (LocalizationActive)
		{
			if (bToModify || _localizedObject == null)
			{
				return null;
			}

			return _textDocumentProvider.GetTextDocument(_localizedObject.Object);
		}

		IMetaObject imo = null;
		if (bToModify)
		{
			imo = Editor.GetObjectToModify();
		}
		else
		{
			imo = Editor.GetObjectToRead();
		}

		if (imo == null)
		{
			return null;
		}

		return _textDocumentProvider.GetTextDocument(imo.Object);
	}

	/// <summary>
	/// Walks from this object up the parent chain and returns the first stub whose object type
	/// implements IGVLObject, or null once an empty parent guid is reached. BuildIntellisenseItems
	/// uses it to leave out the qualifier of the editor's own GVL.
	/// </summary>
	private IMetaObjectStub GetGVL()
	{
		Guid parent = ObjectGuid;
		while (parent != Guid.Empty)
		{
			IMetaObjectStub ims = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, parent);
			if (typeof(GVLObject.IGVLObject).IsAssignableFrom(ims.ObjectType))
			{
				return ims;
			}
			else
			{
				parent = ims.ParentObjectGuid;
			}
		}

		return null;
	}

	/// <summary>
	/// Converts input-assistant items into IntelliSense entries with a namespace and an insert
	/// text. A GVL qualifier is appended to the item's namespace; for example, namespace 'Lib' and
	/// prefix 'G' give 'Lib.G' and the insert text 'Lib.G.x' for item 'x'. Without a namespace, a
	/// prefix that matches the editor's own GVL name, ignoring case, is dropped. Plain namespaces
	/// are prepended only when the namespace option is on.
	/// </summary>
	internal IntelliSenseItem[] BuildIntellisenseItems(IInputAssistantItem[] items)
	{
		bool bUseNamespace = SmartCodingOptionsHelper.EnableIntelliSenseWithNamespace;

		List<IntelliSenseItem> l = new List<IntelliSenseItem>();
		IMetaObjectStub ims = GetGVL();
		for (int i = 0; i < items.Length; i++)
		{
			IInputAssistantItem2 item = items[i] as IInputAssistantItem2;
			string nsp = null;
			bool bGVLAdjusted = false;
			if (item is IInputAssistantItem5)
			{
				IInputAssistantItem5 item5 = item as IInputAssistantItem5;
				if (!string.IsNullOrEmpty(item5.Namespace))
				{
					nsp = item5.Namespace;
				}
				if (item5.GetFlag(ItemFlags.UseGVLQualifier) &&
					item5.GetFlag(ItemFlags.OwnerOfGVLQualifier))
				{
					bGVLAdjusted = true;
					if (!string.IsNullOrEmpty(nsp))
						nsp += "." + item5.GVLPrefix;
					else
					{
						nsp = item5.GVLPrefix;
						if (ims != null && ims.Name.ToUpperInvariant() == nsp.ToUpperInvariant())
						{
							// the item belongs to the GVL the editor is located in -> no qualifier needed
							nsp = string.Empty;
						}
					}
				}
			}
			string name = item.Name;
			if ((bUseNamespace || bGVLAdjusted) && !string.IsNullOrEmpty(nsp))
			{
				name = nsp + "." + name;
			}
			l.Add(new IntelliSenseItem(item.Icon, item.Name, nsp, name, item.Comment));
		}

		return l.ToArray();
	}


	/// <summary>
	/// An empty or '.' access path outside parameter lists lists everything in the IntelliSense
	/// categories. Any other path, or a parameter request, asks the precompile context for the
	/// sub-elements of the path; parameter requests include methods and actions and leave out
	/// enumeration values. The out flag is set to false on every path.
	/// </summary>
	public override IntelliSenseItem[] GetIntelliSenseItems(string stAccessPath, bool bParameter, out bool bIncludeKeywordsIfAppropriate)
	{
		bIncludeKeywordsIfAppropriate = false;

		if (!bParameter && (stAccessPath == null || stAccessPath.Trim().Length == 0 || stAccessPath == "."))
		{
			IInputAssistantCategory[] cats = GetInputAssistantCategories(true);

			IIntelliSenseBuilder isb = APEnvironment.CreateIntelliSenseBuilder();
			isb.Categories = cats;

			IInputAssistantItem[] items = isb.GetItems(string.Empty, this.ProjectHandle, this.ObjectGuid);
			return BuildIntellisenseItems(items);
		}
		else
		{
			IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
			FindSubelementsFlags fFlags = 0;
			if (bParameter)
			{
				fFlags = FindSubelementsFlags.IncludeMethodsAndActions
					| FindSubelementsFlags.ExcludeEnumerationValues;
			}

			bool bRecoveredFromErrors;
			IIdentifierInfo[] iis = pcc.FindSubelements(this.ObjectGuid, stAccessPath, fFlags, out bRecoveredFromErrors);
			if (iis == null)
			{
				// No sub-element info gives null rather than an empty array.
				return null;
			}

			IntelliSenseItem[] items = new IntelliSenseItem[iis.Length];

			for (int i = 0; i < iis.Length; i++)
			{
				items[i] = new IntelliSenseItem(Common.GetIcon(iis[i]), iis[i].Name, iis[i].Comment);
			}

			return items;
		}
	}

	/// <summary>
	/// Builds the quick tip for the signature containing the first identifier found at accessPath.
	/// The header has the POU kind, optional parent, name and return type, then the library path
	/// and the cleaned comment. After that come one row per input, output or in-out parameter and a
	/// [return] row. Returns null when no signature is found.
	/// </summary>
	public override QuickTipData GetQuickTipData(string accessPath)
	{
		IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
		FindSubelementsFlags fFlags = FindSubelementsFlags.IncludeMethodsAndActions
			| FindSubelementsFlags.ExcludeEnumerationValues;
		bool bRecoveredFromErrors;
		IIdentifierInfo[] iis = pcc.FindSubelements(this.ObjectGuid, accessPath, fFlags, out bRecoveredFromErrors);

		ISignature sign = null;
		if (iis != null && iis.Length > 0 && iis[0] is IIdentifierInfo2)
		{
			sign = (iis[0] as IIdentifierInfo2).ContainingSignature;
		}

		if(sign == null)
		{
			return null;
		}

		// "FUNCTION_BLOCK Timer_Off_LTIME (implicit)"
		// "  TON_LTIME    IEC61131-3: Closing off-delay timer."
		// "VAR_INPUT" "PT" "LTIME" "timer duration"
		// "VAR_INPUT" "IN" "BOOL" "start time"
		// "VAR_OUTPUT" "Q" "BOOL" "conditions fulfilled"
		// "VAR_OUTPUT" "ET" "LTIME" "elapsed time"
		QuickTipData qtd = new QuickTipData();
		
		LStringBuilder sb = new LStringBuilder();
		// POU kinds not listed add no keyword, but the name is still written.
		switch (sign.POUType)
		{
			case Operator.TYPEDECL: sb.Append("TYPE "); break;
			case Operator.FBDECL: sb.Append("FUNCTION_BLOCK "); break;
			case Operator.PROGDECL: sb.Append("PROGRAM "); break;
			case Operator.FUNDECL: sb.Append("FUNCTION "); break;
			case Operator.GVLDECL: sb.Append("VAR_GLOBAL "); break;
			case Operator.VARACCDECL: sb.Append("VAR_ACCESS "); break;
			case Operator.VARCFGDECL: sb.Append("VAR_CONFIG "); break;
			case Operator.METHODDECL: sb.Append("METHOD "); break;
			case Operator.ACTIONDECL: sb.Append("ACTION "); break;
			case Operator.PROPERTYDECL: sb.Append("PROPERTY "); break;
		}
		
		// A signature with a parent is shown as Parent.Name when the parent signature can be
		// found.
		if (sign.ParentObjectGuid != Guid.Empty)
		{
			ISignature sParent = pcc.GetSignature(sign.ParentObjectGuid);
			if (sParent != null)
			{
				sb.Append(sParent.OrgName + ".");
			}
		}
		sb.Append(sign.OrgName);
		
		IType typ = null;
		// The variable named like the signature itself holds the result type, as with an IEC
		// function's return value; its type follows the name after a colon.
		foreach (IVariable v in sign.All)
		{
			if (string.Equals(v.Name, sign.Name, StringComparison.OrdinalIgnoreCase))
			{
				typ = v.Type;
				break;
			}
		}
		if (typ != null)
		{
			sb.Append(": ");
			sb.Append(typ.ToString());
		}

		QuickTipHeaderLine qthl = new QuickTipHeaderLine(sb.ToString(), FontStyle.Regular);
		qtd.AddHeaderLine(qthl);

		if(!string.IsNullOrEmpty(sign.LibraryPath))
		{
			QuickTipHeaderLine libLine = new QuickTipHeaderLine(sign.LibraryPath, FontStyle.Regular);
			qtd.AddHeaderLine(libLine);
		}

		// When both attributes exist, the documentation comment is used instead of the normal
		// comment.
		if (sign.HasAttribute("''DOCU__COMMENT") ||
			sign.HasAttribute("''NORMAL__COMMENT"))
		{
			string comment;
			if (sign.HasAttribute("''DOCU__COMMENT"))
			{
				comment = sign.GetAttributeValue("''DOCU__COMMENT");
			}
			else
			{
				comment = sign.GetAttributeValue("''NORMAL__COMMENT");
			}

			if(!string.IsNullOrEmpty(comment))
			{
				// Summary tags are removed, line breaks and tabs become spaces, and double spaces
				// are collapsed until none are left, then the text is trimmed. For example, a
				// summary-tagged text with a line break and the words 'Start  timer' ends up as
				// 'Start timer'.
				comment = comment.Replace("<summary>", string.Empty).Replace("</summary>", string.Empty).Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ');
				while(comment.IndexOf("  ") >= 0)
				{
					comment = comment.Replace("  ", " ");
				}
				comment = comment.Trim();
			
				QuickTipHeaderLine commentLine = new QuickTipHeaderLine(comment, FontStyle.Italic);
				qtd.AddHeaderLine(commentLine);
			}
		}
		
		// Parameters are listed in declaration order by sorting the variables found at the path by
		// their index in sign.All. A variable missing from sign.All gets index -1 and is listed
		// first.
		foreach(IVariable v in from ii in iis select ii.Variable into vars orderby Array.IndexOf<IVariable>(sign.All, vars) select vars)
		{
			if (v != null && !string.Equals(v.Name, sign.Name, StringComparison.OrdinalIgnoreCase))
			{
				bool bFlagIn = v.GetFlag(VarFlag.Input);
				bool bFlagOut = v.GetFlag(VarFlag.Output);
				bool bFlagInOut = v.GetFlag(VarFlag.InOut);

				if (bFlagIn || bFlagOut || bFlagInOut)
				{
					QuickTipParameterLine qtpl = new QuickTipParameterLine();
					qtd.AddParameterLine(qtpl);
					string kind;
					// When several flags are set, in-out takes precedence over input, and input
					// over output.
					if (bFlagInOut)
					{
						kind = "VAR_IN_OUT";
					}
					else if (bFlagIn)
					{
						kind = "VAR_INPUT";
					}
					else
					{
						kind = "VAR_OUTPUT";
					}
					
					string comment = string.Empty;

					if(v.Comment != null)
					{
						comment = v.Comment;
						comment = comment.Replace("<summary>", string.Empty).Replace("</summary>", string.Empty).Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ');
						while(comment.IndexOf("  ") >= 0)
						{
							comment = comment.Replace("  ", " ");
						}
						comment = comment.Trim();
					}

					qtpl.AddParameterCell(new QuickTipParameterCell(kind, FontStyle.Regular));
					qtpl.AddParameterCell(new QuickTipParameterCell(v.OrgName, FontStyle.Bold));
					qtpl.AddParameterCell(new QuickTipParameterCell(v.Type != null ? v.Type.ToString() : string.Empty, FontStyle.Regular));
					qtpl.AddParameterCell(new QuickTipParameterCell(comment, FontStyle.Italic));
				}
			}
		}
		
		// A [return] row appears only when the return variable has a non-blank comment, and its
		// name cell is left empty.
		foreach(IVariable rv in sign.All)
		{
			if (rv != null && string.Equals(rv.Name, sign.Name, StringComparison.OrdinalIgnoreCase))
			{
				string comment = string.Empty;
				
				if(rv.Comment != null)
				{
					comment = rv.Comment;
					comment = comment.Replace("<summary>", string.Empty).Replace("</summary>", string.Empty).Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ');
					while(comment.IndexOf("  ") >= 0)
					{
						comment = comment.Replace("  ", " ");
					}
					comment = comment.Trim();
				}
				
				if(!string.IsNullOrWhiteSpace(comment))
				{
					QuickTipParameterLine qtpl = new QuickTipParameterLine();
					qtd.AddParameterLine(qtpl);
					
					qtpl.AddParameterCell(new QuickTipParameterCell("[return]", FontStyle.Regular));
					qtpl.AddParameterCell(new QuickTipParameterCell("", FontStyle.Bold));
					qtpl.AddParameterCell(new QuickTipParameterCell(rv.Type != null ? rv.Type.ToString() : string.Empty, FontStyle.Regular));
					qtpl.AddParameterCell(new QuickTipParameterCell(comment, FontStyle.Italic));
				}
			}
		}
		
		return qtd;
	}

	public override AutoIndent AutoIndent
	{
		get { return OptionsHelper.AutoIndent; }
	}

	public override int IndentSize
	{
		get { return OptionsHelper.IndentSize; }
	}

	public override bool EnableIntelliSense
	{
		get { return SmartCodingOptionsHelper.EnableIntelliSense; }
	}

	public override bool EnableCoolIntelliSense
	{
		get { return SmartCodingOptionsHelper.EnableCoolIntelliSense; }
	}

	/// <summary>
	/// Declaration-line transformation is turned off for inline-monitoring editors, the same
	/// condition that IsDeclarationEditor uses.
	/// </summary>
	public override bool EnableAutoTransformDeclLine
	{
		get { return _monitoringMode != MonitoringMode.InlineMonitoring; }
	}

	#endregion
	
	#region InputAssistant support
	////////////////////////////////////////////////////////////////////////////
	// InputAssistant support
	////////////////////////////////////////////////////////////////////////////

	internal bool IsRValuePos()
	{
		// Reports whether the caret is to the right of the first ':=' on its line. In 'x := 5' the
		// operator starts at column 2, so columns 4 and beyond count, while column 3, between ':'
		// and '=', does not.
		int iLine = _synEdControl.CaretLine;
		int iCol = _synEdControl.CaretPosition - _synEdControl.Buffer.GetLineStartOffset(iLine);

		string txt = GetTextDocument(false).GetLineText(iLine);
		
		int index = txt.IndexOf(":=");
		if (index >= 0 && iCol > index + 1)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Callback for the declaration editor's functions category: only function declarations are
	/// offered.
	/// </summary>
	internal bool OnDeclarationInputAssistantFunctionCallsAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent, ISignature signCurrent)
	{
		if (sign.POUType == Operator.FUNDECL)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Callback for declaration instance calls: actions and members with the property attribute are
	/// left out.
	/// </summary>
	internal bool OnDeclarationInputAssistantInstanceCallsAcceptSubSignature(IPreCompileContext pcc, ISignature signature, ISignature signSub)
	{
		if (signSub.POUType == Operator.ACTIONDECL)
		{
			return false;
		}
		if (signSub.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
		{
			return false;
		}

		return true;
	}

	public override IInputAssistantCategory[] GetInputAssistantCategories()
	{
		return GetInputAssistantCategories(false);
	}

	/// <summary>
	/// Declaration editors offer variables, functions, methods and conversions only to the right of
	/// ':=', and standard types, structured types and declaration keywords everywhere.
	/// Implementation editors offer variables, POUs, instance calls, ST keywords and conversions.
	/// Outside IntelliSense they also get a function-block category limited to FB, interface,
	/// method and action declarations.
	/// </summary>
	private IInputAssistantCategory[] GetInputAssistantCategories(bool bIntellisense)
	{
		List<IInputAssistantCategory> l = new List<IInputAssistantCategory>();

		if (IsDeclarationEditor())
		{
			if ( IsRValuePos() )
			{
				l.Add(APEnvironment.CreateVariablesInputAssistantCategory());
			
				IPOUsInputAssistantCategory pou = APEnvironment.CreatePOUsInputAssistantCategory();
				pou.Name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FunctionsInputAssistantCategorieName");
				pou.CallbackSignature = new AcceptSignatureEventHandler(OnDeclarationInputAssistantFunctionCallsAccept);
				l.Add(pou);
			
				IInstanceCallsInputAssistantCategory instanceCalls = APEnvironment.CreateInstanceCallsInputAssistantCategory();
				instanceCalls.Name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MethodsInputAssistantCategorieName");
				instanceCalls.SetFlag(CategoryFlags.GenerateTopLevel, true);
				instanceCalls.CallbackSubSignature = new AcceptSubSignatureEventHandler(OnDeclarationInputAssistantInstanceCallsAcceptSubSignature);
				l.Add(instanceCalls);
			
				l.Add(APEnvironment.CreateConversionOperatorsInputAssistantCategory());
			}
			l.Add(APEnvironment.CreateStandardTypesInputAssistantCategory());
			
			IStructuredTypesInputAssistantCategory sscat = APEnvironment.CreateStructuredTypesInputAssistantCategory();
			sscat.SetFlag(CategoryFlags.EditableSignatures, true);
			l.Add(sscat);
			
			l.Add(APEnvironment.CreateDeclarationKeywordsInputAssistantCategory());
		}
		else
		{
			l.Add(APEnvironment.CreateVariablesInputAssistantCategory());
			l.Add(APEnvironment.CreatePOUsInputAssistantCategory());
			l.Add(APEnvironment.CreateInstanceCallsInputAssistantCategory());
			
			// NOTE: cause intellisense only accepts if one item, which is element of category, is matched.
			//			different category can't work together for intellisense.
			//			so we have to specific one 
			if(!bIntellisense)
			{
				IStructuredTypesInputAssistantCategory ss = APEnvironment.CreateStructuredTypesInputAssistantCategory();
				ss.Name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FunctionBlocksInputAssistantCategorieName");
				ss.SetFlag(CategoryFlags.EditableSignatures, true);
				ss.SetFlag(CategoryFlags.GenerateTopLevel, false);
				// With auto-declare allowed by both this editor and the option, choosing a
				// function block sets the bracket flag, which routes the choice through
				// auto-declare in InputAssistantCompleted.
				if(_bAutoDeclare && 
					SmartCodingOptionsHelper.EnableAutoDeclare)
				{
					ss.SetFlag(CategoryFlags.BracketAfterSelect, true);
				}
				ss.POUTypes = new Operator[] { Operator.FBDECL, Operator.INTERFACEDECL, Operator.METHODDECL, Operator.ACTIONDECL };
				l.Add(ss);
			}
			
			l.Add(APEnvironment.CreateSTImplementationKeywordsInputAssistantCategory());
			l.Add(APEnvironment.CreateConversionOperatorsInputAssistantCategory());
		}
		
		IInputAssistantCategory[] cats = new IInputAssistantCategory[l.Count];
		l.CopyTo(cats);
		return cats;
	}

	#region Category Accept Events

	// general
	
	public bool OnProgramsAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
	{
		// Accepts programs, and actions whose parent is a program.
		if (signParent != null && signParent.POUType == Operator.PROGDECL && sign.POUType == Operator.ACTIONDECL)
		{
			return true;
		}
		if (sign.POUType == Operator.PROGDECL)
		{
			return true;
		}

		return false;
	}

	public bool OnFunctionBlocksAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
	{
		// Only top-level function blocks pass; any parent signature excludes the item. The next
		// filters apply the same rule to functions, types and interfaces.
		if (signParent == null && sign.POUType == Operator.FBDECL)
		{
			return true;
		}

		return false;
	}

	public bool OnFunctionsAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
	{
		if (signParent == null && sign.POUType == Operator.FUNDECL)
		{
			return true;
		}

		return false;
	}

	public bool OnStructuresAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
	{
		if (signParent == null && sign.POUType == Operator.TYPEDECL)
		{
			return true;
		}

		return false;
	}

	public bool OnInterfacesAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
	{
		if (signParent == null && sign.POUType == Operator.INTERFACEDECL)
		{
			return true;
		}

		return false;
	}

	public bool OnLocalActionsAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
	{
		// Local actions are actions whose parent is the object this editor reads; GetObjectToRead
		// is called on every check.
		if (signParent == null)
		{
			return false;
		}

		if (sign.POUType == Operator.ACTIONDECL && signParent.ObjectGuid == GetObjectToRead().ObjectGuid)
		{
			return true;
		}

		return false;
	}

	public bool OnLocalTransitionsAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
	{
		if (signParent == null)
		{
			return false;
		}

		// Local transitions are methods of the edited object that carry the transition attribute.
		if(sign.POUType == Operator.METHODDECL && 
			signParent.ObjectGuid == GetObjectToRead().ObjectGuid && 
			sign.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
		{
			return true;
		}
		
		return false;
	}

	// ST only

	public bool OnModuleCallsSTAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
	{
		// Module calls accept methods and actions of programs, plus programs and functions
		// themselves; the graphic variant below uses the same rule.
		if (signParent != null && signParent.POUType == Operator.PROGDECL)
		{
			if (sign.POUType == Operator.ACTIONDECL || sign.POUType == Operator.METHODDECL)
			{
				return true;
			}
		}

		if (sign.POUType == Operator.PROGDECL ||
			sign.POUType == Operator.FUNDECL)
		{
			return true;
		}

		return false;
	}

	// FBD only

	public bool OnModuleCallsGraphicAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
	{
		if (signParent != null && signParent.POUType == Operator.PROGDECL)
		{
			if (sign.POUType == Operator.ACTIONDECL || sign.POUType == Operator.METHODDECL)
			{
				return true;
			}
		}

		if (sign.POUType == Operator.PROGDECL ||
			sign.POUType == Operator.FUNDECL)
		{
			return true;
		}

		return false;
	}

	// LD only

	public bool OnDataTypeCallsAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
	{
		// Only top-level type and function block declarations pass.
		if (signParent == null)
		{
			if (sign.POUType == Operator.TYPEDECL ||
				sign.POUType == Operator.FBDECL)
			{
				return true;
			}
		}

		return false;
	}

	// declaration part only
	
	public bool OnNewStandardDataTypesAccept(Operator op, string stOperator)
	{
		// This and the following callbacks accept everything, except the BOOL variable filter.
		return true;
	}

	public bool OnVariableInputAssistantCategorySignatureAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
	{
		return true;
	}

	public bool OnVariableInputAssistantCategoryVariableAccept(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
	{
		return true;
	}

	public bool OnBoolVariableInputAssistantCategorySignatureAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
	{
		return true;
	}

	public bool OnBoolVariableInputAssistantCategoryVariableAccept(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
	{
		// Only variables whose type class is Bits pass; variables without a type are rejected.
		if (variable.Type != null && variable.Type.Class == TypeClass.Bits)
		{
			return true;
		}

		return false;
	}

	public bool OnWatchVariableInputAssistantCategorySignatureAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
	{
		return true;
	}

	public bool OnWatchVariableInputAssistantCategoryVariableAccept(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
	{
		return true;
	}

	public bool OnInstanceCallsInputAssistantCategorySignatureAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
	{
		return true;
	}

	public bool OnInstanceCallsInputAssistantCategoryVariableAccept(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
	{
		return true;
	}

	public bool OnDeclarationKeywordsInputAssistantCategoryAccept(Operator op, string stOperator)
	{
		return true;
	}

	// implementation part only

	public bool OnSTImplementationKeywordsInputAssistantCategoryAccept(Operator op, string stOperator)
	{
		return true;
	}

	public bool OnFBDImplementationKeywordsInputAssistantCategoryAccept(Operator op, string stOperator)
	{
		return true;
	}

	public bool OnILImplementationKeywordsInputAssistantCategoryAccept(Operator op, string stOperator)
	{
		return true;
	}

	public bool OnConversionsAssistantCategoryAccept(string stConversionOperator)
	{
		return true;
	}

	public bool OnLabelsAssistantCategoryAccept(ILabelStatement labelStmt)
	{
		return true;
	}

	#endregion

	/// <summary>
	/// Replaces the current selection with the completed text; the other overloads end up here.
	/// </summary>
	public override void InputAssistantCompleted(string stText)
	{
		_synEdControl.SelectedText = stText;
	}

	/// <summary>
	/// With BracketAfterSelect set, the item goes to the auto-declare service first. If it returns
	/// a declaration, its name replaces the item text; otherwise the item is inserted as chosen.
	/// The arguments follow in both cases.
	/// </summary>
	public override void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category)
	{
		if (category.GetFlag(CategoryFlags.BracketAfterSelect))
		{
			System.Diagnostics.Debug.Assert(GetTextDocument(false) != null );

			IAutoDeclareService3 ads = APEnvironment.CreateAutoDeclareService();
			System.Diagnostics.Debug.Assert(ads != null);

			IAutoDeclare ad = ads.Invoke(this, stItem, string.Empty);
			if (ad != null)
			{
				InputAssistantCompleted(ad.Name + stArguments);
			}
			else
			{
				InputAssistantCompleted(stItem + stArguments);
			}
		}
		else
		{
			InputAssistantCompleted(stItem + stArguments);
		}
	}

	public override void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category, IInputAssistantItem item)
	{
		// For dotted signature items that are not function blocks, the member name moves from the
		// item to the front of the arguments. Example: item 'Prog.Act' for signature 'Act' becomes
		// item 'Prog' with arguments '.Act' plus the original ones, so auto-declare gets only
		// 'Prog'.
		if (item is ISignatureInputAssistantItem && stItem.Contains("."))
		{
			ISignatureInputAssistantItem sig = item as ISignatureInputAssistantItem;
			if (sig.Signature != null && sig.Signature.POUType != Operator.FBDECL)
			{
				stItem = stItem.Replace("." + sig.Signature.OrgName, "");
				stArguments = stArguments.Insert(0,"." + sig.Signature.OrgName);
				InputAssistantCompleted(stItem, stArguments, category);
			}
			else
			{
				InputAssistantCompleted(stItem, stArguments, category);
			}
		}
		else
		{
			InputAssistantCompleted(stItem, stArguments, category);
		}
	}

	/// <summary>
	/// <para>Specifies if the input assistant is enabled.</para>
	/// </summary>
	public override bool IsEnabled
	{
		get
		{
			// The input assistant is off whenever the buffer is read-only, which includes every
			// online mode because AdaptOnlineMode locks the buffer there.
			return _bInputAssistant && !_synEdControl.Buffer.ReadOnly;
		}
	}

	public override IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
	{
		get
		{
			IInputAssistantArgumentsFormatter2 f = APEnvironment.CreateSTFunctionBlockArgumentsFormatter();
			// A new formatter is created on each access; declaration editors get arguments
			// surrounded by new lines.
			f.SetFlag(FormatterFlags.SurroundWithNewLines, IsDeclarationEditor());
			return f;
		}
	}

	#endregion

	#region TextEvent handling
	////////////////////////////////////////////////////////////////////////////
	// TextEvent handling
	////////////////////////////////////////////////////////////////////////////

	private void ClearContent()
	{
		// Empties the buffer, marks it clean and clears its undo history.
		_synEdControl.Text = string.Empty;
		_synEdControl.Buffer.Dirty = false;
		_synEdControl.Buffer.ClearUndoHistory();
	}

	/// <summary>
	/// Mirrors an insertion into the document at the same offset, reading the inserted text back
	/// from the buffer, and then raises TextChanged. Buffer and document offsets have to match for
	/// this to work, which Reload sets up by copying the document text.
	/// </summary>
	private void OnContentInserted(object sender, ContentChangedEventArgs e)
	{
		SynEdControl sec = sender as SynEdControl;
		if (sec != null && e != null)
		{
			ITextDocument td = this.GetTextDocument(true);
			Debug.Assert(td != null);

			td.Insert(e.Offset, sec.Buffer.GetText(e.Offset, e.Length));
		}

		if (TextChanged != null)
		{
			TextChanged(this, e);
		}
	}

	/// <summary>
	/// Deletes the same range from the document that was removed from the buffer, then raises
	/// TextChanged.
	/// </summary>
	private void OnContentRemoved(object sender, ContentChangedEventArgs e)
	{
		SynEdControl sec = sender as SynEdControl;
		if (sec != null && e != null)
		{
			ITextDocument td = this.GetTextDocument(true);
			Debug.Assert(td != null);

			td.Remove(e.Offset, e.Length);
		}

		if (TextChanged != null)
		{
			TextChanged(this, e);
		}
	}

	/// <summary>
	/// Cancels a pending buffer change when no modifiable document is available, for example while
	/// localization is active. Otherwise it hides the tooltip before the text under it changes.
	/// </summary>
	private void OnContentModifying(PELTELOR.ElreVia.Controls.Controls.Buffer buffer, ref bool bCancel)
	{
		ITextDocument td = this.GetTextDocument(true);
		if (td != null)
		{
			_toolTip.Hide(_synEdControl.TextArea);
			_toolTipRectangle = Rectangle.Empty;
		}
		else
		{
			bCancel = true;
		}
	}

	/// <summary>
	/// Same check for the CancelEventArgs form of the event; other senders and null arguments are
	/// ignored.
	/// </summary>
	private void OnContentModifying(object sender, CancelEventArgs e)
	{
		if (!(sender is SynEdControl) || e == null)
		{
			return;
		}

		ITextDocument td = this.GetTextDocument(true);
		if (td != null)
		{
			_toolTip.Hide(_synEdControl.TextArea);
			_toolTipRectangle = Rectangle.Empty;
		}
		else
		{
			e.Cancel = true;
		}
	}

	/// <summary>
	/// After a line change is committed, runs auto-declare and then auto-format. Each needs its
	/// option, and neither runs while auto-format is already rewriting the buffer; auto-declare
	/// also needs _bAutoDeclare.
	/// </summary>
	private void OnLineChangeCommitted(object sender, LineChangeCommittedEventArgs e)
	{
		SynEdControl synEdControl = sender as SynEdControl;
		if (_bAutoDeclare && synEdControl != null && e != null && SmartCodingOptionsHelper.EnableAutoDeclare && !_bDuringAutoFormat)
		{
			IAutoDeclareService4 ads = APEnvironment.CreateAutoDeclareService() as IAutoDeclareService4;
			Debug.Assert(ads != null);
			int numOfLines = 1;

			// - AutoDeclare for content inserted
			//		if one line is inserted -> do autodeclare for this line
			//		if more than one line -> autodeclare for all lines
			if (e is ContentInsertedEventArgs)
			{
				// Insert events may cover several lines; every other event counts as one line.
				numOfLines = (e as ContentInsertedEventArgs).LineCount;
			}
	
			ITextDocument document = this.GetTextDocument(false);
			Debug.Assert(document != null);

			if (numOfLines == 1)
			{
				long lineIdStart = document.GetLineId(e.Line);
				int lineLength = document.GetLineLength(e.Line);
				string line = document.GetLineText(e.Line);
				// Auto-declare gets the trimmed line: the start skips leading whitespace and the
				// length drops both ends. Example: '  x := 1;  ' has length 11 with 2 leading and
				// 2 trailing spaces, so the range starts at offset 2 with length 7.
				int offsetStart = TextUtilities.GetLeadingWhitespace(line);
				int offsetEnd = TextUtilities.GetTrailingWhitespace(line);
				long positionStart = PositionHelper.CombinePosition(lineIdStart, (short)offsetStart);
				ads.Invoke2(this, positionStart, lineLength - offsetStart - offsetEnd, false, null, null);
			}
			else
			{
				string fullText = string.Empty;
				// The upper bound is exclusive, so numOfLines lines are joined, each preceded
				// by a newline.
				for (int i = e.Line; i < e.Line + numOfLines; i++)
				{
					fullText += Environment.NewLine + document.GetLineText(i);
				}

				// For several lines, the joined text goes to the service with the project and
				// object instead of a position.
				ads.Invoke2(this._editor.ProjectHandle, this._editor.ObjectGuid, fullText, false, null, null);
			}
		}
		
		
		// - SmartFormat for content removed/inserted
		if(synEdControl != null && e != null && SmartCodingOptionsHelper.EnableAutoFormat && !_bDuringAutoFormat)
		{
			try
			{
				// Set before any buffer edit, so LineChangeCommitted events raised by these edits
				// skip both passes; the finally block clears it again even after an exception.
				_bDuringAutoFormat = true;
				
				// only the line where the change took place is formatted
				int lineStart = synEdControl.Buffer.GetLineStartOffset(e.Line);
				
				//Get tokens of current line
				for (Token token = synEdControl.GetToken(e.Line, 0); token != null; token = token.Next) 
				{	
					// Operators, keywords and literal tokens are upper-cased in place, for example
					// 'true' becomes 'TRUE'. Invariant upper-casing keeps the string length, so
					// the offsets of later tokens on the line stay valid.
					if (token.Id == AbstractTokenMarker.OPERATOR ||
					    token.Id == AbstractTokenMarker.KEYWORD ||
					    token.Id == AbstractTokenMarker.DIRECT_VARIABLE ||
					    token.Id == AbstractTokenMarker.BOOLEAN ||
					    token.Id == AbstractTokenMarker.DATE ||
					    token.Id == AbstractTokenMarker.DATE_AND_TIME ||
					    token.Id == AbstractTokenMarker.DURATION ||
					    token.Id == AbstractTokenMarker.TIME_OF_DAY ||
					    token.Id == AbstractTokenMarker.INTEGER ||
					    token.Id == AbstractTokenMarker.REAL ) 
					{
						string text = synEdControl.Buffer.GetText(lineStart + token.Offset, token.Length);
						string txtUpper = text.ToUpperInvariant();
						if(text != txtUpper)
						{
							try
							{
								// Removal and insertion are grouped into one compound action of
								// the buffer.
								synEdControl.Buffer.BeginCompoundAction();
								synEdControl.Buffer.Remove(lineStart + token.Offset, token.Length);
								synEdControl.Buffer.Insert(lineStart + token.Offset, txtUpper);
							}
							finally 
							{
								synEdControl.Buffer.EndCompoundAction();
							}
						}
					}
					else if (token.Id == AbstractTokenMarker.PRAGMA)
					{
						string pragmaString = synEdControl.Buffer.GetText(lineStart + token.Offset, token.Length);
						int tokenStart = token.Offset;
					
						// case: pragma is last token of the line
						bool endFound = pragmaString.EndsWith("}");
						// case: pragma is NOT last token.
						while (token.Next != null &&
								(token.Next.Id == AbstractTokenMarker.PRAGMA ||
								 token.Next.Id == Token.WHITESPACE) && !endFound)
						{
							token = token.Next;
							string nextText = synEdControl.Buffer.GetText(lineStart + token.Offset, token.Length);
							endFound = nextText == "}";
							pragmaString += nextText;
						}
						
						// an empty pragma is left untouched
						string strippedPragmaString = pragmaString.Trim(new char[]{'{','}'});
						if(!string.IsNullOrEmpty(strippedPragmaString))
						{
						    // standardize the pragma and format the final string
						    StringBuilder sb = new StringBuilder();
						    sb.Append('{');
						
						    // Scan pragma
						    IScanner sc = APEnvironment.LanguageModelMgr.CreateScanner(strippedPragmaString, true, true, true, true);
						    IToken nextToken = default(IToken);
						    // The scanner signals the end of input by returning a Null token.
						    while (sc.GetNext(out nextToken) != TokenType.Null)
						    {
						    	string txt = sc.GetTokenText(nextToken);
						    	switch (nextToken.Type)
						    	{
						    	    case TokenType.MEMBER_TOKEN:
						    	    case TokenType.NUMERIC:
						    	    // hex integers (e.g. 16#32FF) and bit addresses (e.g. %IX4.9) are written in capitals, too
						    	    case TokenType.BITADDRESS:
						    	    case TokenType.SEMICOLON:
						    	    case TokenType.LBRACE:
						    	    case TokenType.RBRACE:
						    	    case TokenType.LPAR:
						    	    case TokenType.RPAR:
						    	        sb.Append(txt.ToUpperInvariant());
						    	        break;
						    	    case TokenType.IDENTIFIER:
						    	        if( TokenMarker.IsPragmaKeyword(txt) )
						    	        {
						    	            sb.Append(txt.ToLowerInvariant());
						    	        }
						    	        else
						    	        {
						    	            sb.Append(txt);
						    	        }
						    	        break;
						    	    default:
						    	        sb.Append(txt);
						    	        break;
						    	}
						    }
						    sb.Append('}');
						    string standardizedString = sb.ToString();
						
						    if( pragmaString != (standardizedString).ToString() )
						    {
						        try
						        {
						            synEdControl.Buffer.BeginCompoundAction();
						            synEdControl.Buffer.Remove(lineStart + tokenStart, pragmaString.Length);
						            synEdControl.Buffer.Insert(lineStart + tokenStart, standardizedString);
						        }
						        finally
						        {
						            synEdControl.Buffer.EndCompoundAction();
						        }
						    }
						}
					}
				}//for
			}//try
			catch
			{
				// ignore
			}
			finally
			{
				_bDuringAutoFormat = false;
			}
		}
	}
	#endregion

	#region event handlers
	////////////////////////////////////////////////////////////////////////////
	// event handlers
	////////////////////////////////////////////////////////////////////////////
	private void OnOptionChanged(object sender, OptionEventArgs e)
	{
		// Editor option changes reapply the control properties and the online mode; online option
		// changes only refresh inline monitoring.
		if (e.OptionKey != null)
		{
			if (e.OptionKey.Name == OptionsHelper.SUB_KEY)
			{
				this.UpdateProperties();
				AdaptOnlineMode();
			}

			if (e.OptionKey.Name == OnlineOptionsHelper.SUB_KEY)
			{
				this.AdaptGlobalDisplayMode();
			}
		}
	}

	/// <summary>
	/// A watch box size change invalidates all tokens; other changes redraw only the reported line.
	/// </summary>
	private void OnInlineMonitoringChanged(object sender, InlineMonitoringEventArgs e)
	{
		if (e.NeedWatchBoxSizeChange)
			_synEdControl.InvalidateTokens();
		else
			_synEdControl.InvalidateLine(e.InvalidLine);
	}

	private void OnVisiblePartChanged(object sender, EventArgs e)
	{
		if (_inlineMonitoring != null)
		{
			_tempLineList.Clear();
			if (_bVisible || !_bVisibilityChangeNotificationEnabled)
			{
				for (int i = 0; i <= _synEdControl.VisibleLineCount; i++)
				{
					try
					{
						int line = _synEdControl.FindPhysicalLineByScreenLine(i);
						_tempLineList.Add(line);
					}
					catch
					{
						// probably outside the visible text area,
						// don't add this line then
					}
				}
			}

			_inlineMonitoring.SetMonitoringLines(_tempLineList);
		}
	}
	#endregion

	#region ISelectOnlineState Member

	/// <summary>
	/// Lets the UI services pick an online state for this editor's object; the chosen state is only
	/// returned, not applied.
	/// </summary>
	public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
	{
		if (uiServices == null) { throw new ArgumentNullException("uiServices"); }

		return uiServices.SelectOnlineState(Editor.ProjectHandle, Editor.ObjectGuid, out onlineState);
	}
	#endregion

	#region Members for Context menu
	/// <summary>
	/// Menus opened from the keyboard appear in the middle of the text area, menus opened with the
	/// mouse at the pointer.
	/// </summary>
	private void OnTextAreaContextMenu(object sender, EventArgs e)
	{
		Debug.Assert(APEnvironment.Engine.Frame != null);

		Point showPosition = _synEdControl.TextArea.PointToClient(Control.MousePosition);
		if (e is ContextMenuEventArgs)
		{
			if ((e as ContextMenuEventArgs).InvokedByKeyboard)
			{
				showPosition = new Point(_synEdControl.TextArea.Width / 2, _synEdControl.TextArea.Height / 2);
			}
		}

		APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, _synEdControl.TextArea, showPosition);
	}

	/// <summary>
	/// A keyboard-opened margin menu also appears centered on the text area; a mouse-opened one
	/// appears on the margin at the pointer.
	/// </summary>
	private void OnMarginContextMenu(object sender, EventArgs e)
	{
		Debug.Assert(APEnvironment.Engine.Frame != null);

		if (e is ContextMenuEventArgs)
		{
			if ((e as ContextMenuEventArgs).InvokedByKeyboard)
			{
				Point showPosition = new Point(_synEdControl.TextArea.Width / 2, _synEdControl.TextArea.Height / 2);
				APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, _synEdControl.TextArea, showPosition);
				return;
			}
		}

		Point showPositio = _synEdControl.MarginArea.PointToClient(Control.MousePosition);
		APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, _synEdControl.MarginArea, showPositio);
	}
	#endregion

	#region ISupportedOnlineState Member
	/// <summary>
	/// Setting the state adapts the view at once, so assigning the same value again still refills
	/// the watch list or inline monitoring.
	/// </summary>
	public OnlineState OnlineState
	{
		get { return this._onlineState; }
		set 
		{ 
			this._onlineState = value;
			AdaptOnlineMode();
		}
	}
	#endregion

	#region IBookmarkProvider Member

	/// <summary>
	/// Bookmarks refer to whole lines, so the offset in line is dropped; a position at offset 7 on
	/// a line becomes offset 0 on the same line id.
	/// </summary>
	public long ModifyPositionForBookmark(long nPosition)
	{
		long lineId;
		short offsetInLine;
		PositionHelper.SplitPosition(nPosition, out lineId, out offsetInLine);
		
		return PositionHelper.CombinePosition(lineId, 0);
	}
	#endregion
	
	#region IPrintable implementation

	/// <summary>
	/// Prints from the document opened for reading, starting at the given combined position and
	/// length.
	/// </summary>
	public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
	{
		return new TextPrintPainter(GetTextDocument(false), nPosition, nLength);
	}
	#endregion

	#region Toolip with Variable Infomation (symbol info, watchbox and message indication tool tip)
	[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "WindowFromPoint")]
	private static extern IntPtr WindowFromPoint(POINT point);

	/// <summary>
	/// Called by the timer once per resting mouse position. It maps the pointer to an offset and
	/// tries a watch box, then a message indication, then symbol info; the first that succeeds
	/// supplies the tooltip text and rectangle. The finally block shows the tooltip, or hides it
	/// when nothing applied or an exception occurred, unless the pointer is still inside the
	/// current tooltip.
	/// </summary>
	private void HandleMouseHover()
	{
		bool bValid = false;
		bool bMouseInside = false;
		int xLeft = 0;
		int xRight = 0;
		int yLocation = 0;
		string txtToDisplay = string.Empty;
		try
		{
			ITextDocument textDocument = GetTextDocument(false);
			if (textDocument == null)
			{
				return;
			}

			Point point = _synEdControl.TextArea.PointToClient(Control.MousePosition);

			// mouse is inside the existing tooltip -> keep it
			if (!_toolTipRectangle.IsEmpty
				&& _toolTipRectangle.Contains(point))
			{
				bMouseInside = true;
				return;
			}

			IInlineTextBox inlineTextBox;
			int left;
			int width;
			int offset = _synEdControl.XYToOffset(point.X, point.Y, true, out inlineTextBox, out left, out width);
			// Offsets outside 0..Length mean the pointer is not over text.
			if (offset < 0 || offset > textDocument.Length)
			{
				return;
			}

			if (!bValid)
			{
				bValid = ShowWatchBoxToolTip(textDocument, offset, inlineTextBox, left, width, out xLeft, out xRight, out yLocation, out txtToDisplay);
			}
			if (!bValid)
			{
				bValid = ShowMessageIndicationToolTip(textDocument, offset, out xLeft, out xRight, out yLocation, out txtToDisplay);
			}
			if (!bValid)
			{
				bValid = ShowSymbolInfoToolTip(textDocument, offset, out xLeft, out xRight, out yLocation, out txtToDisplay);
			}
		}
		catch
		{
			// forget it
			bValid = false;
		}
		finally
		{
			// tooltip is displayed for the same rectangle - mouse is moved inside the WatchBox
			// -> re-show tooltip not needed
			if (!bMouseInside)
			{
				if (bValid)
				{
					// The rectangle is one line high across the hovered item, and the tooltip
					// opens one line below its top. Example: x from 100 to 160 at y 40 with a line
					// height of 16 gives rectangle 100,40,60,16 and the tooltip at 100,56.
					_toolTipRectangle = new Rectangle(xLeft, yLocation, xRight - xLeft, _synEdControl.TextArea.LineHeight);
					_toolTip.Show(txtToDisplay, _synEdControl.TextArea, xLeft, yLocation + _synEdControl.TextArea.LineHeight);
				}
				else
				{
					_toolTip.Hide(_synEdControl.TextArea);
					_toolTipRectangle = Rectangle.Empty;
				}
			}
		}
	}

	/// <summary>
	/// Uses the box that XYToOffset reported. The horizontal extent comes from the box, and y from
	/// the start of the line holding the offset. The value string is passed only when the box
	/// reports that it is shortened.
	/// </summary>
	private bool ShowWatchBoxToolTip(ITextDocument document, int offset, IInlineTextBox watchBox, int watchBoxLeft, int watchBoxWidth, out int startX, out int endX, out int y, out string text)
	{
		startX = 0;
		endX = 0;
		y = 0;
		text = string.Empty;

		WatchBox wb = watchBox as WatchBox;
		if (wb == null)
		{
			return false;
		}

		IToolTipService toolTipService = APEnvironment.CreateToolTipService();
		string tt = toolTipService.CreateWatchBoxToolTip(wb.OnlineVarRef, wb.VarRef, wb.IsShortened() ? wb.GetValueString() : null);

		int line = document.FindLineByOffset(offset);
		if (line < 0)
		{
			return false;
		}

		int lineStart = document.GetLineStartOffset(line);
		object po1 = _synEdControl.OffsetToXY(lineStart);

		if (po1 == null)
		{
			return false;
		}

		startX = watchBoxLeft;
		endX = startX + watchBoxWidth;
		y = ((Point)po1).Y;
		text = tt;

		return true;
	}

	/// <summary>
	/// Turns the offset into a combined position, asks the language model for the identifier
	/// expression there, and builds a symbol-info tooltip from the first identifier info. The
	/// rectangle spans the expression's screen x range, using its offset within the line.
	/// </summary>
	private bool ShowSymbolInfoToolTip(ITextDocument document, int offset, out int startX, out int endX, out int y, out string text)
	{
		startX = 0;
		endX = 0;
		y = 0;
		text = string.Empty;

		int line = document.FindLineByOffset(offset);
		if (line < 0)
		{
			return false;
		}

		long lineId = document.GetLineId(line);
		// The offset in the line is cast to short, as for every combined position.
		short offsetInLine = (short)(offset - document.GetLineStartOffset(line));
		long combined = PositionHelper.CombinePosition(lineId, offsetInLine);

		ISourcePosition sp = new MySourcePosition(this.ProjectHandle, this.ObjectGuid, combined, 0);
		IPreCompileContext pcc;
		IExprement exprement = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(sp, WhatToFind.Identifier, out pcc);
		if (exprement == null || pcc == null)
		{
			return false;
		}

		string id = exprement.ToString();
		IIdentifierInfo[] iis = pcc.GetIdentifierInfo(this.ObjectGuid, id);

		if (iis == null || iis.Length == 0)
		{
			return false;
		}

		IToolTipService toolTipService = APEnvironment.CreateToolTipService();
		string tt = toolTipService.CreateSymbolInfoToolTip(pcc, iis[0].Signature, iis[0].Variable);

		int lineStart = document.GetLineStartOffset(line);
		int beg = lineStart + exprement.Position.PositionOffset;
		int end = beg + exprement.Position.Length;
		object po1 = _synEdControl.OffsetToXY(beg);
		object po2 = _synEdControl.OffsetToXY(end);

		if (po1 == null || po2 == null)
		{
			return false;
		}

		startX = ((Point)po1).X;
		endX = ((Point)po2).X;
		y = ((Point)po1).Y;
		text = tt;

		return true;
	}

	/// <summary>
	/// Shows the message at the offset, with its range limited to the current line. Example: a
	/// message over offsets 10 to 50 on a line covering 20 to 40 spans 20 to 40. Ranges narrower
	/// than one line height are widened to that width.
	/// </summary>
	private bool ShowMessageIndicationToolTip(ITextDocument document, int offset, out int startX, out int endX, out int y, out string text)
	{
		startX = 0;
		endX = 0;
		y = 0;
		text = string.Empty;

		MessageIndication message = MessageIndicationController.GetMessageIndication(offset);
		if (message == null)
		{
			return false;
		}

		int line = document.FindLineByOffset(offset);
		if (line < 0)
		{
			return false;
		}

		int nMessageIndicationOffset = message.Offset;
		int nMessageIndicationEnd = message.Offset + message.Length;
		int nLineOffset = document.GetLineStartOffset(line);
		int nLineEnd = document.GetLineStartOffset(line) + document.GetLineLength(line);
		int nStart = Math.Max(nMessageIndicationOffset, nLineOffset);
		int nEnd = Math.Min(nMessageIndicationEnd, nLineEnd);

		object po1 = _synEdControl.OffsetToXY(nStart);
		object po2 = _synEdControl.OffsetToXY(nEnd);
		if (po1 == null || po2 == null)
		{
			return false;
		}

		startX = ((Point)po1).X;
		endX = ((Point)po2).X;
		if (endX - startX < _synEdControl.TextArea.LineHeight)
		{
			endX = startX + _synEdControl.TextArea.LineHeight;
		}
		y = ((Point)po1).Y;
		text = message.Text;

		return true;
	}

	/// <summary>
	/// Appends the kind keyword, the original name and the library path in parentheses. For POU
	/// kinds not listed, nothing at all is written.
	/// </summary>
	private static void PutSignatureString(StringBuilder sb, ISignature signature)
	{
		Debug.Assert(sb != null);
		Debug.Assert(signature != null);

		switch (signature.POUType)
		{
			case Operator.TYPEDECL: sb.Append("TYPE "); break;
			case Operator.FBDECL: sb.Append("FUNCTION_BLOCK "); break;
			case Operator.PROGDECL: sb.Append("PROGRAM "); break;
			case Operator.FUNDECL: sb.Append("FUNCTION "); break;
			case Operator.GVLDECL: sb.Append("VAR_GLOBAL "); break;
			case Operator.VARACCDECL: sb.Append("VAR_ACCESS "); break;
			case Operator.VARCFGDECL: sb.Append("VAR_CONFIG "); break;
			default: return;
		}

		sb.Append(signature.OrgName);

		if (signature.LibraryPath != null)
		{
			sb.Append(" (");
			sb.Append(signature.LibraryPath);
			sb.Append(")");
		}
	}


	/// <summary>
	/// Needs an online variable with an expression and an available change/force service. The
	/// current value text is passed as a starting point, and a value the dialog accepts becomes the
	/// box's prepared value.
	/// </summary>
	private void OnMouseDoubleClick(object sender, MouseEventArgs e)
	{
		// A double click on a watch box opens the dialog that prepares a new value for it.
		WatchBox wb = GetWatchBox(e.X, e.Y);
		if (wb == null || wb.OnlineVarRef.Expression == null)
		{
			return;
		}

		IChangeForceValueService cfs = APEnvironment.TryCreateChangeForceValueService();
		if (cfs == null)
		{
			return;
		}

		object oPreparedValue = wb.OnlineVarRef.PreparedValue;
		object oValue = wb.OnlineVarRef.Value;
		if (ChangeForceValueServiceInvoke(cfs, wb.OnlineVarRef.Expression.ToString(), wb.OnlineVarRef.Expression.Type,
			oValue != null ? oValue.ToString() : string.Empty, ref oPreparedValue, wb.OnlineVarRef.Forced, _onlineState.OnlineApplication))
		{
			wb.OnlineVarRef.PreparedValue = oPreparedValue;
		}
	}

	/// <summary>
	/// Leaving the text area hides the tooltip and stops hover detection until the next move.
	/// </summary>
	private void OnMouseLeave(object sender, EventArgs e)
	{
		_toolTip.Hide(_synEdControl.TextArea);
		_toolTipRectangle = Rectangle.Empty;
		_currentMousePosition = Point.Empty;
		_bWindowInFront = false;
	}

	/// <summary>
	/// A move outside the shown tooltip's rectangle hides it, and every move records the position
	/// for the timer.
	/// </summary>
	private void OnMouseMove(object sender, MouseEventArgs e)
	{
		if ((!_toolTipRectangle.IsEmpty) && (!_toolTipRectangle.Contains(e.X, e.Y)))
		{
			_toolTip.Hide(_synEdControl.TextArea);
			_toolTipRectangle = Rectangle.Empty;
		}

		_currentMousePosition = new Point(e.X, e.Y);
		_bWindowInFront = true;

		if (GetWatchBox(e.X, e.Y) != null)
		{
			// display the watch box with an arrow cursor
			this.Cursor = Cursors.Arrow;
		}
	}

	/// <summary>
	/// Polls every 200 ms. A position unchanged since the last tick counts as resting, and the
	/// hover runs once 2500000 ticks have passed since the rest began. Because this is checked per
	/// tick, the hover comes on the second tick after the one that first saw the new position,
	/// about 400 ms later.
	/// </summary>
	private void _timer_Tick(object sender, EventArgs e)
	{
		if (_currentHoverPosition == _currentMousePosition)
		{
			if (!_bHovered && _bWindowInFront)
			{
				// hover behaviour: wait 250ms before popup
				if (DateTime.Now.Ticks - _hoverStartTicks >= 2500000)
				{
					HandleMouseHover();
					_bHovered = true;
				}
			}
		}
		else
		{
			_currentHoverPosition = _currentMousePosition;
			_hoverStartTicks = DateTime.Now.Ticks;
			_bHovered = false;
		}

		// Resizing is detected by this polling, which refreshes the monitored lines.
		if (Size != _currentSize)
		{
			OnVisiblePartChanged(this, EventArgs.Empty);
			_currentSize = Size;
		}
	}
	#endregion

	#region IGenericInterfaceExtensionProvider Member

	/// <summary>
	/// Generic events are forwarded to the platform provider; without one, each event method throws
	/// NotSupportedException.
	/// </summary>
	public void RaiseEvent(string stEvent, XmlDocument eventData)
	{
		if (_baseGenericInterfaceExtensionProvider != null)
		{
			_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
		}
		else
		{
			throw new NotSupportedException();
		}
	}

	public void AttachToEvent(string stEvent, GenericEventDelegate callback)
	{
		if (_baseGenericInterfaceExtensionProvider != null)
		{
			_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
		}
		else
		{
			throw new NotSupportedException();
		}
	}

	public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
	{
		if (_baseGenericInterfaceExtensionProvider != null)
		{
			_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
		}
		else
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// UndoableReplace is the only function this editor reports; a null name throws.
	/// </summary>
	public bool IsFunctionAvailable(string stFunction)
	{
		if (stFunction == null) { throw new ArgumentNullException("stFunction"); }
		if (stFunction == "UndoableReplace")
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs a generic function described in XML. For UndoableReplace the document element must hold
	/// nPosition, nLength and stReplacement child elements, and the output is an Output element
	/// containing 'true' or 'false'. Other names return an empty Output element, and unparsable
	/// numbers make Parse throw.
	/// </summary>
	public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
	{
		if (stFunction == null) { throw new ArgumentNullException("stFunction"); }
		if (functionData == null) { throw new ArgumentNullException("functionData"); }

		XmlDocument xmlOutput = new XmlDocument();
		xmlOutput.AppendChild(xmlOutput.CreateElement("Output"));

		if (stFunction == "UndoableReplace")
		{
			// extract 
			long nPosition = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
			int nLength = int.Parse(functionData.DocumentElement["nLength"].InnerText);
			string stReplacement = functionData.DocumentElement["stReplacement"].InnerText;

			// replace and write back result
			bool bResult = UndoableReplace(nPosition, nLength, stReplacement);
			xmlOutput.DocumentElement.InnerText = XmlConvert.ToString(bResult);
		}

		return xmlOutput;
	}

	/// <summary>
	/// Replaces a range, given as a combined position and a length, through the buffer as one
	/// compound action, so the content handlers mirror the change into the document. Returns false
	/// when there is no document or the line id is not found.
	/// </summary>
	public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
	{
		long lineId;
		short offsetInLine;
		PositionHelper.SplitPosition(nPosition, out lineId, out offsetInLine);

		ITextDocument td = GetTextDocument(false);
		if (td == null)
		{
			return false;
		}

		int line = td.FindLineById(lineId);
		if (line < 0)
		{
			return false;
		}

		int offset = td.GetLineStartOffset(line) + offsetInLine;

		try
		{
			_synEdControl.Buffer.BeginCompoundAction();
			_synEdControl.Buffer.Remove(offset, nLength);
			_synEdControl.Buffer.Insert(offset, stReplacement);
		}
		finally
		{
			_synEdControl.Buffer.EndCompoundAction();
		}

		return true;
	}

	/// <summary>
	/// Offset-based variant: a range selection gives its start and length, anything else gives the
	/// caret with length 0. GetOnlineHelpKeyword uses this one, while the drag handler calls the
	/// combined-position overload.
	/// </summary>
	public override void GetSelection(out int nOffset, out int nLength)
	{
		nOffset = -1;
		nLength = 0;

		Selection[] selections = _synEdControl.Selection;
		if (selections != null && selections.Length > 0 && selections[0] is RangeSelection)
		{
			nOffset = ((RangeSelection)selections[0]).Start;
			nLength = ((RangeSelection)selections[0]).End - ((RangeSelection)selections[0]).Start;
		}
		else
		{
			// line highlight -> no selection -> return caret position
			nOffset = _synEdControl.CaretPosition;
			nLength = 0;
		}
	}
	#endregion

	#region IVisibilityChangeNotification Member

	/// <summary>
	/// Forwards visibility to the watch list, then recomputes the monitored lines, which become
	/// empty while hidden if notifications are enabled.
	/// </summary>
	public void OnVisibilityChanged(bool bVisible)
	{
		if (_watchListView is INotifyOnVisibilityChanged)
			(_watchListView as INotifyOnVisibilityChanged).OnVisibilityChanged(bVisible);

		_bVisible = bVisible;
		OnVisiblePartChanged(this, EventArgs.Empty);
	}

	/// <summary>
	/// Visibility only affects monitoring after this call. The flag is also kept so that a watch
	/// list created later by AdaptOnlineMode gets notifications enabled.
	/// </summary>
	public void EnableVisibilityChangeNotification()
	{
		_bVisibilityChangeNotificationEnabled = true;

		if (_watchListView is INotifyOnVisibilityChanged)
			(_watchListView as INotifyOnVisibilityChanged).EnableVisibilityChangeNotification();

	}
	#endregion

	#region IReadOneTimeProxyProvider Member

	/// <summary>
	/// Stores the requested state and applies it at once; online modes override the buffer flag
	/// until the view goes offline again.
	/// </summary>
	public bool ReadOnly
	{
		set
		{
			_readOnly = value;
			_synEdControl.Buffer.ReadOnly = value;
		}
		get { return _readOnly; }
	}

	public bool FlowControlEnabled
	{
		get
		{
			return _bFlowControl;
		}
		set
		{
			// AdaptOnlineMode runs only when the value actually changes.
			if (_bFlowControl != value)
			{
				_bFlowControl = value;
				AdaptOnlineMode();
			}
		}
	}

	public bool NotifyOnly()
	{
		return false;
	}
	#endregion
	
	#region IInputAssistantSettable Member
	public bool EnableInputAssistant
	{
		get
		{
			return _bInputAssistant;
		}
		set
		{
			this._bInputAssistant = value;
		}
	}
	#endregion

	#region IIECTextEditor2 Member

	public bool ControlReturnForNewline
	{
		get
		{
			return _synEdControl.ControlReturnForNewline;
		}
		set
		{
			_synEdControl.ControlReturnForNewline = value;
		}
	}

	#endregion
	
	#region IOnlineHelpProvider
	/// <summary>
	/// Derives the help keyword from the data type of the identifier at the selection start or
	/// caret. Array, pointer, reference and subrange types are unwrapped to their base, string
	/// types give 'STRING', and any other type gives the last dotted segment of its name. Example:
	/// ARRAY OF POINTER TO Lib.MyType yields 'MyType'. Whenever something cannot be resolved, the
	/// base class keyword is used.
	/// </summary>
	public override string GetOnlineHelpKeyword()
	{
		int nOffset;
		int nLength;
		this.GetSelection(out nOffset, out nLength);

		if (nOffset < 0)
		{
			// no selection available -> provide fallback (Editor topic)
			return base.GetOnlineHelpKeyword();
		}

		ITextDocument td = this.GetTextDocument(false);
		if (td == null)
		{
			return base.GetOnlineHelpKeyword();
		}

		int line = td.FindLineByOffset(nOffset);
		if (line < 0)
		{
			return base.GetOnlineHelpKeyword();
		}

		long lineId = td.GetLineId(line);
		short offsetInLine = (short)(nOffset - td.GetLineStartOffset(line));
		long combined = PositionHelper.CombinePosition(lineId, offsetInLine);

		ISourcePosition sp = new MySourcePosition(this.ProjectHandle, this.ObjectGuid, combined, 0);
		IPreCompileContext pcc;
		IExprement exprement = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(sp, WhatToFind.Identifier, out pcc);
		if (exprement == null || pcc == null)
		{
			return base.GetOnlineHelpKeyword();
		}

		string id = exprement.ToString();
		IIdentifierInfo[] iis = pcc.GetIdentifierInfo(this.ObjectGuid, id);

		if (iis == null || iis.Length == 0)
		{
			return base.GetOnlineHelpKeyword();
		}

		// Since we don't know how to handle "VariableFlags.MultipleContexts" since an onlinehelp
		// only supports one dataType - exit.
		if (iis[0].Variable == null || iis[0].Type == null)
		{
			return base.GetOnlineHelpKeyword();
		}

		IType type = iis[0].Type;
		while (type != null)
		{
			switch (type.Class)
			{
				case TypeClass.Array:
					IArrayType arrayType = type as IArrayType;
					if (arrayType != null && arrayType.Base != null)
					{
						type = arrayType.Base;
					}
					else
					{
						return GetUnqualifiedTypeName(type);
					}
					break;

				case TypeClass.Pointer:
					IPointerType pointerType = type as IPointerType;
					if (pointerType != null && pointerType.Base != null)
					{
						type = pointerType.Base;
					}
					else
					{
						return GetUnqualifiedTypeName(type);
					}
					break;

				case TypeClass.Reference:
					IReferenceType referenceType = type as IReferenceType;
					if (referenceType != null && referenceType.Base != null)
					{
						type = referenceType.Base;
					}
					else
					{
						return GetUnqualifiedTypeName(type);
					}
					break;

				case TypeClass.String:
					return "STRING";

				case TypeClass.Subrange:
					ISubrangeType2 subrangeType = type as ISubrangeType2;
					if (subrangeType != null && subrangeType.BaseType != null)
					{
						type = subrangeType.BaseType;
					}
					else
					{
						return GetUnqualifiedTypeName(type);
					}
					break;

				default:
					return GetUnqualifiedTypeName(type);
			}
		}

		return base.GetOnlineHelpKeyword();
	}

	/// <summary>
	/// Extracts an unqualified variable name, e.g. for "ElreVia.LW_Types.T_DummyEnum" it
	/// returns only "T_DummyEnum".
	/// </summary>
	/// <param name="type">Cpmplete name.</param>
	/// <returns>Unqualified name.</returns>
	private static string GetUnqualifiedTypeName(IType type)
	{
		// A name without dots is returned whole.
		string s = type.ToString();

		string[] items = s.Split(new char[] { '.' });
		return items[items.Length - 1];
	}
	#endregion

	#region IDragDropDataProvider Members

	/// <summary>
	/// Puts the selection into the drag data as semicolon-separated text: project handle, object
	/// guid, combined position, signed length, online application and instance path, with '(null)'
	/// when there is no path.
	/// </summary>
	private void OnTextAreaBeginDragDrop(object sender, BeginDragDropEventArgs e)
	{
		long x;
		int y;
		this.GetSelection(out x, out y);
		string selection = string.Format("{0};{1};{2};{3};{4};{5}", this._editor.ProjectHandle, this._editor.ObjectGuid, x, y, this._onlineState.OnlineApplication, this._onlineState.InstancePath ?? "(null)");
		e.DataObject.SetData("AP_EditorSelectionData", selection);
	}
	#endregion

	#region IQueryTextDropEvent Member

	public event EventHandler<QueryTextToDropEventArgs> QueryTextToDrop;
	#endregion

	#region UndoRedoHistory Members

	public void ClearUndoRedoHistory()
	{
		_synEdControl.Buffer.ClearUndoHistory();
	}
	#endregion

	#region IProcompileErrorSupporter Members

	//see InterfaceEditorView Member

	public bool ShowPrecompileErrors
	{
		set
		{
			_bShowProcompileErrors = value;
		}
		get
		{
			return _bShowProcompileErrors;
		}
	}
	#endregion

	#region IIECTextEditor3 Members

	public event EventHandler<KeyEventArgs> KeyUp;
	
	public event EventHandler<KeyEventArgs> KeyDown;

	/// <summary>
	/// Raises QueryTextToDrop; the handler for the control's drop query reads TextToDrop back
	/// afterwards.
	/// </summary>
	protected virtual void OnQueryTextToDrop(QueryTextToDropEventArgs e)
	{
		if (QueryTextToDrop != null)
		{
			QueryTextToDrop(this, e);
		}
	}
	#endregion

	#region IIECTextEditor4 Members
	/// <summary>
	/// Removes the implicit-return extension from the text area and records that through
	/// IsImplictReturnHiddden.
	/// </summary>
	public void DisableImplicitReturn()
	{
		_synEdControl.TextArea.RemoveExtension(_implicitReturnExtension);
		IsImplictReturnHiddden = true;
	}

	/// <summary>
	/// Only stores the values; the next GetTextDocument and AdaptOnlineMode calls use them.
	/// </summary>
	public void SetLocalizedObject(IMetaObject obj, bool bLocalizationActive)
	{
		_localizedObject = obj;
		LocalizationActive = bLocalizationActive;
	}
	#endregion
	
	#region IIECTextEditor6 Members
	
	/// <summary>
	/// Reports false for every position and text.
	/// </summary>
	public bool IsComment(long nPositionCombined, string stText)
	{
		return false;
	}
	
	#endregion

	#region ISupportOnlineInstancePreselection Members

	/// <summary>
	/// GetPreselectedType and GetInstancePath both run the full lookup and each keeps one of its
	/// two results.
	/// </summary>
	public string GetPreselectedType(long nPosition)
	{
		string preselectedType, instancePath;
		GetOnlinePreselection(nPosition, out preselectedType, out instancePath);
		return preselectedType;
	}

	/// <summary>
	/// Works only while an instance path is set; otherwise both outputs stay empty. It finds the
	/// identifier expression at the position, takes its type name, and then builds the symbol's
	/// instance path from the editor's path. An exception leaves whatever had already been
	/// assigned.
	/// </summary>
	private void GetOnlinePreselection(long nPosition, out string stPreselectedType, out string stInstancePath)
	{
		stPreselectedType = stInstancePath = string.Empty;

		if (string.IsNullOrEmpty(OnlineState.InstancePath))
		{
			//no online
			return;
		}

		try
		{
			ISourcePosition sp = new MySourcePosition(ProjectHandle, ObjectGuid, nPosition, 0);
			IPreCompileContext pcc;
			IExprement exprement = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(sp, WhatToFind.Identifier, out pcc);

			if (pcc == null || exprement == null)
			{
				return;
			}

			IIdentifierInfo[] idis = pcc.GetIdentifierInfo(ObjectGuid, exprement.ToString());

			if (idis == null || idis.Length == 0)
			{
				return;
			}

			IIdentifierInfo idi = idis[0];

			stPreselectedType = idi.Type.ToString();

			// Enum.HasFlag with this combined value requires both the type-call bit and the
			// instance-call bit.
			const IdentifierInfoFlag f_instanceReferenceCall = IdentifierInfoFlag.FunctionBlockTypeCall | IdentifierInfoFlag.FunctionBlockInstanceCall;

			if (idi.Flags.HasFlag(f_instanceReferenceCall))
			{
				// For such calls, the part of the identifier name after its first dot is appended.
				// Example: editor path 'App.Prog' and name 'fb.Run' give 'App.Prog.Run'; a name
				// 'fb' gives 'App.Prog.fb'.
				int i = idi.Name.IndexOf('.');
				if (i < 0)
				{
					stInstancePath = string.Format("{0}.{1}", OnlineState.InstancePath, idi.Name);

				}
				else
				{
					stInstancePath = string.Format("{0}.{1}", OnlineState.InstancePath, idi.Name.Substring(i + 1));
				}
			}
			else
			{
				// i is the last dot in the editor's instance path, so Substring(0, i) is that path
				// without its last segment; for example 'App.Prog' gives 'App'.
				int i = OnlineState.InstancePath.LastIndexOf('.');
				// if it is a POU -> it is a call on a parameter of the POU (Inline monitoring) -> use parent name
				if (exprement.ToString().IndexOf('.') < 0)
				{
					// it is a simple access to a variable 
					//    -> don't use the editor instance for symbol calls (variable assignment or method call inside a FB)
					// -> else: the parent instance is ok

					bool cond = false;
					if (exprement is IExpression6 &&
						(exprement as IExpression6).IdentifierInfo != null &&
						(exprement as IExpression6).IdentifierInfo.ContainingSignature != null)
					{
						Operator pouType = (exprement as IExpression6).IdentifierInfo.ContainingSignature.POUType;
						cond = (pouType == Operator.METHODDECL || pouType == Operator.ACTIONDECL);
					}

					// Inside methods and actions, the simple name is appended to the editor's own
					// path. Otherwise the parent path, the signature's name and the name are
					// joined; for example 'App.Prog' with variable 'x' of signature 'Prog' gives
					// 'App.Prog.x'.
					if (cond)
					{
						stInstancePath = string.Format("{0}.{1}", OnlineState.InstancePath, exprement.ToString());
					}
					else
					{
						stInstancePath = string.Format("{0}.{1}.{2}", OnlineState.InstancePath.Substring(0, i), idi.Signature.OrgName, exprement.ToString());
					}
				}
				else
				{
					// it is a POU or POU.VAR -> we must remove it, 
					// because the OnlineConfigurator already added the Instancename in this pou editor
					stInstancePath = string.Format("{0}.{1}", OnlineState.InstancePath.Substring(0, i), exprement.ToString());
				}
			}
		}
		catch
		{
			// Ignore
		}
	}

	/// <summary>
	/// Gets the instance path of the symbol at the given position.
	/// </summary>
	/// <param name="nPosition"></param>
	/// <returns></returns>
	public string GetInstancePath(long nPosition)
	{
		string preselectedType, instancePath;
		GetOnlinePreselection(nPosition, out preselectedType, out instancePath);
		return instancePath;
	}

	#endregion
}
}
