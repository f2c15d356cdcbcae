using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.IECTextEditor
{
  [TypeGuid("{CAA263F7-7301-49c4-8777-36D1300AFBB5}")]
  public class SingleLineIECTextEditor : AbstractIECTextEditorBase, ISingleLineIECTextEditor10
  {
    //################################################################
    // UI only
    //################################################################

    /// <summary>
    /// Leitet eine Benutzereingabe an den Tokenmarker weiter.
    /// </summary>
    /// <param name="key"></param>
    public void InvokeAfterUserInput(char key)
    { _tokenMarker.AfterUserInput(_synEdControl, key);}

    public override bool EnableCoolIntelliSense { get {
      return !_bConsiderIntelliSenseOptions || SmartCodingOptionsHelper.EnableCoolIntelliSense; } }

    public override bool EnableIntelliSense     { get {
      return !_bConsiderIntelliSenseOptions || SmartCodingOptionsHelper.EnableIntelliSense;     } }

    public System.Windows.Forms.Control Control { get { return this; } }

    /// <summary>
    /// Text.
    /// </summary>
    public override string Text { 
      get { return _synEdControl.Text;  } 
      set { _synEdControl.Text = value; }}

    /// <summary>
    /// Markiert eine Text-Auswahl.
    /// </summary>
    /// <param name="nStart"></param>
    /// <param name="nLength"></param>
    public void Select(int nStart, int nLength)
    {
      _synEdControl.SetSelection(new RangeSelection(nStart, nStart + nLength));
      _synEdControl.MoveCaretPosition(nStart + nLength);
    }

    /// <summary>
    /// Markiert den gesamten Text.
    /// </summary>
    public void SelectAll() { _synEdControl.SelectAll(); }

    /// <summary>
    /// Speichert den Index, beim ersten nicht leeren Ausschnitt.
    /// </summary>
    public int SelectionStart { get {
      return _synEdControl.SelectionCount> 0 ? _synEdControl.Selection[0].Start : -1; } }

    /// <summary>
    /// Speichert die Anzahl der Textzeichen, beim ersten nicht leeren Ausschnitt.
    /// </summary>
    public int SelectionLength  { get {
      return _synEdControl.SelectionCount> 0 ? _synEdControl.Selection[0].End - _synEdControl.Selection[0].Start : 0; } }

    /// <summary>
    /// BackColor.
    /// </summary>
    public override Color BackColor { 
      get { return base.BackColor; }
      set {
        base.BackColor = value;
        _synEdControl.BackColor = value; }}

    /// <summary>
    /// ForeColor.
    /// </summary>
    public override Color ForeColor {
      get { return base.ForeColor; }
      set {
        base.ForeColor = value;
        _synEdControl.ForeColor = value; }}

    /// <summary>
    /// Schriftart.
    /// </summary>
    public override Font Font     { 
      get { return base.Font; }
      set {
        base.Font = value;
        _synEdControl.Properties.Font     = value.Name;
        _synEdControl.Properties.FontSize = value.SizeInPoints; }}

    #region InputAssistant

    /// <summary>
    /// Gibt die Eingabehilfe-Kategorie dieser Steuerung an oder legt diese fest.
    /// </summary>
    public IInputAssistantCategory[] InputAssistantCategories
    {
      get { return _inputAssistantCategories; }
      set { _inputAssistantCategories = value; }
    }

    public override IInputAssistantCategory[] GetInputAssistantCategories()
    {
      return _inputAssistantCategories ?? new IInputAssistantCategory[0];
    }

    public override void InputAssistantCompleted(string stText)
    {
      _synEdControl.SelectedText = stText;
    }

    public override void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category)
    {
      _synEdControl.SelectedText = stItem + stArguments;
    }

    public override void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category, IInputAssistantItem item)
    {
      _synEdControl.SelectedText = stItem + stArguments;
    }

    /// <summary>
    /// Gibt an, ob diese Eingabehilfesteuerung aktiviert ist.
    /// 
    /// Ist diese Eigenschaft auf <c>true</c> festgelegt, ist die Steuerung aktiviert. Andernfalls ist 
    /// sie deaktiviert.
    /// </summary>
    public override bool IsEnabled
    {
      get { return !_synEdControl.Buffer.ReadOnly; }
    }

    #endregion
	//################################################################
	// IIntelliSenseManager
	//################################################################
    
    public override IntelliSenseItem[] GetIntelliSenseItems(string stAccessPath, bool bParameter, out bool bIncludeKeywordsIfAppropriate)
    {
      if (null != _intelliSenseItemsCallback)
      {
        Icon[]  icons;
        string[] texts, descriptions;
        _intelliSenseItemsCallback(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate);

        if (null == icons)
        {
          if (texts == null && descriptions == null)
            return null;
          else
            throw new System.ArgumentException("All of icons, texts, and descriptions must have the same length or be null.");
        }

        if (icons.Length != texts.Length || icons.Length != descriptions.Length)
          throw new System.ArgumentException("All of icons, texts, and descriptions must have the same length or be null.");

        IntelliSenseItem[] items = new IntelliSenseItem[icons.Length];
        for (int i = 0; i < icons.Length; ++i)
          items[i] = new IntelliSenseItem(icons[i], texts[i], descriptions[i]);

        return items;
      }

      // else use default
      return base.GetIntelliSenseItems(stAccessPath,  bParameter, out bIncludeKeywordsIfAppropriate);
    }

    /// <summary> Setzt einen Call Back um für Zeichen die vom Benutzer eingegeben wurden weitere Objekte in eine Auswahlliste einzutragen . </summary>
    /// <param name="callback"> Call Back der bei der Referierung aufgerufen wird.</param>
    public void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback callback)
    {
      _intelliSenseItemsCallback = callback;
    }

    /// <summary> Setzt einen Call Back um für Zeichen die vom Benutzer eingegeben wurden Funktion durchzuführen. </summary>
    /// <param name="callback"> Call Back der bei der Referierung aufgerufen wird.</param>
    public void SetUserInputCallback(UserInputCallback callback)
    {
      _tokenMarker.SetUserInputCallback(callback);
    }

    public event System.Windows.Forms.KeyEventHandler KeyUp;

    public event System.Windows.Forms.KeyEventHandler KeyDown;

    public event System.Windows.Forms.KeyPressEventHandler KeyPress;

    #region standard implementation
    /// <summary>
    /// Called whenever the textControl losts the focus (LostFocus).
    /// </summary>
    public event EventHandler LostFocus;
    /// <summary>
    /// Called whenever the textControl has got the focus (GotFocus).
    /// </summary>
    public event EventHandler GotFocus;
    /// <summary>
    /// Called whenever the text control's text has changed.
    /// </summary>
    public event EventHandler TextChanged;
    #endregion

    #region ISingleLineIECTextEditor implementation
    public bool ReadOnly
    { get { return _synEdControl.Buffer.ReadOnly; } set { _synEdControl.Buffer.ReadOnly = value; } }
    #endregion

    public event CaretUpdateCallback CaretUpdated;

    #region private members

    private IInputAssistantArgumentsFormatter _programArgumentsFormatter       = null;
    private IInputAssistantArgumentsFormatter _functionBlockArgumentsFormatter = null;
    private IInputAssistantArgumentsFormatter _functionArgumentsFormatter      = null;
    private IInputAssistantArgumentsFormatter _actionArgumentsFormatter        = null;
    private IInputAssistantArgumentsFormatter _methodArgumentsFormatter        = null;
    private IntelliSenseItemsCallback         _intelliSenseItemsCallback       = null;
    private ISuppressStandardControlHandling  _suppressStandardControlHandling = null;
    private TokenMarker                       _tokenMarker    = null;
    private IInputAssistantCategory[]         _inputAssistantCategories = new IInputAssistantCategory[0];
    private bool                              _bConsiderIntelliSenseOptions;
    private Guid                              _inputAssistantGuid = Guid.Empty;
    private string                            _toolTip = string.Empty;
    private ToolTip                           _tt = new ToolTip();
    #endregion

    public SingleLineIECTextEditor()
      : base()
    {
      InitializeComponent();

      //---set tokenmarker
      _tokenMarker = new TokenMarker(this);
      _synEdControl.Buffer.TokenMarker = _tokenMarker;

      _synEdControl.TextArea.KeyDown += OnTextAreaKeyDown;
      _synEdControl.TextArea.KeyUp   += OnTextAreaKeyUp;
      _synEdControl.TextArea.KeyPress+= OnTextAreaKeyPress;

      _synEdControl.ContentInserted+= OnTextChanged;
      _synEdControl.ContentRemoved += OnTextChanged;

      _synEdControl.TextAreaContextMenu += OnTextAreaContextMenu;

      _synEdControl.ShowZoomButtons = false;

      _synEdControl.TextArea.GotFocus += On_GotFocus;
      _synEdControl.TextArea.LostFocus += On_LostFocus;

      _synEdControl.CaretUpdate += OnSynEdControl_CaretUpdate;

      _tt.SetToolTip(_synEdControl.TextArea, ToolTip);
    }


    #region Windows Form Designer generated code
	/// <summary>
	/// Bereinigen, alle verwendeten Ressourcen freigeben.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
	  if( disposing )
	    if( components != null )
		    components.Dispose();					
	  base.Dispose( disposing );
	}

	/// <summary>
	/// Erforderliche Designervariable.
	/// </summary>
        private SynEdControl _synEdControl;
	private System.ComponentModel.Container components = null;

	/// <summary>
	/// Erforderliche Methode für die Designerunterstützung. 
	/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
	/// </summary>
	private void InitializeComponent()
	{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SingleLineIECTextEditor));
            this._synEdControl = new PELTELOR.ElreVia.Controls.Controls.SynEdControl();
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
            this._synEdControl.SingleLine = true;
            this._synEdControl.SingleLineCueEvenIfFocused = true;
            this._synEdControl.SingleLineCueText = "";
            // 
            // SingleLineIECTextEditor
            // 
            this.Controls.Add(this._synEdControl);
            this.Name = "SingleLineIECTextEditor";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
	}
	#endregion

    #region member functions

    void OnTextAreaKeyDown(object sender, KeyEventArgs e)
    {
      if (null != KeyDown)
        KeyDown(this, e);
    }

    void OnTextAreaKeyUp(object sender, KeyEventArgs e)
    {
      if (null != KeyUp)
        KeyUp(this, e);
    }

    void OnTextAreaKeyPress(object sender, KeyPressEventArgs e)
    {
      if (null != KeyPress)
        KeyPress(this, e);
    }
 
    void OnTextChanged(object sender, EventArgs e)
    {
      if (null != TextChanged)
        TextChanged(this, e);
    }

    void On_GotFocus(object sender, EventArgs e)
    {
      if (null != GotFocus)
        GotFocus.Invoke(this, e);
    }

    void On_LostFocus(object sender, EventArgs e)
    {
      if (null != LostFocus)
        LostFocus.Invoke(this, e);
    }

    void OnSynEdControl_CaretUpdate(object sender, EventArgs e) {
      if (null != CaretUpdated)
        CaretUpdated(this, _synEdControl.CaretPosition);
    }

    void OnTextAreaContextMenu(object sender, EventArgs e)
    {
      Debug.Assert(APEnvironment.Engine.Frame != null);
      Point p = _synEdControl.TextArea.PointToClient(Cursor.Position);
      if (e is PELTELOR.ElreVia.Controls.Controls.ContextMenuEventArgs)
        if ((e as PELTELOR.ElreVia.Controls.Controls.ContextMenuEventArgs).InvokedByKeyboard)
          p = new Point(_synEdControl.TextArea.Width / 2, _synEdControl.TextArea.Height / 2);

      APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty,
                                                   (Guid[])null,
                                                   (ContextMenuFilterCallback)null,
                                                   _synEdControl.TextArea,
                                                   p);
    }
    
    #endregion

    /// <summary>
    /// Gibt die Kennung der Eingabehilfe dieser Steuerung an oder legt diese fest. Wird die Eigenschaft 
    /// Kennung festgelegt, so wählt ElreVia automatisch die Eingabehilfe aus, deren Kennung zur 
    /// Laufzeit benutzt wird.
    /// </summary>
    public override Guid InputAssistantGuid { get { return _inputAssistantGuid; } set { _inputAssistantGuid = value; } }

    public void SetInputAssistantArgumentsFormatters(IInputAssistantArgumentsFormatter programArgumentsFormatter,
                                                      IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter,
                                                      IInputAssistantArgumentsFormatter functionArgumentsFormatter,
                                                      IInputAssistantArgumentsFormatter actionArgumentsFormatter,
                                                      IInputAssistantArgumentsFormatter methodArgumentsFormatter)
    {
      _programArgumentsFormatter       = programArgumentsFormatter;
      _functionBlockArgumentsFormatter = functionBlockArgumentsFormatter;
      _functionArgumentsFormatter      = functionArgumentsFormatter;
      _actionArgumentsFormatter        = actionArgumentsFormatter;
      _methodArgumentsFormatter        = methodArgumentsFormatter;
    }

    public override IInputAssistantArgumentsFormatter ActionArgumentsFormatter
    {
      get { return _actionArgumentsFormatter ?? base.ActionArgumentsFormatter; }
    }

    public override IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
    {
      get { return _functionArgumentsFormatter ?? base.FunctionArgumentsFormatter; }
    }

    public override IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
    {
      get
      {
        return _functionBlockArgumentsFormatter ?? base.FunctionBlockArgumentsFormatter;
      }
    }

    public override IInputAssistantArgumentsFormatter MethodArgumentsFormatter
    {
      get
      {
        return _methodArgumentsFormatter ?? base.MethodArgumentsFormatter;
      }
    }

    public override IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
    {
      get
      {
        return _programArgumentsFormatter ?? base.ProgramArgumentsFormatter;
      }
    }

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
        nOffset = _synEdControl.CaretPosition;
        nLength = 0;
      }
    }

    public bool AcceptsTab
    {
      set { _synEdControl.AcceptsTab = value; }
      get { return _synEdControl.AcceptsTab; }
    }

    public bool AcceptsEnter
    {
      set { _synEdControl.AcceptsEnter = value; }
      get { return _synEdControl.AcceptsEnter; }
    }

    public bool AcceptsEscape
    {
      set { _synEdControl.AcceptsEscape = value; }
      get { return _synEdControl.AcceptsEscape ; }
    }

    public ISuppressStandardControlHandling SupppressStandardControlHandling
    {
      get { return _suppressStandardControlHandling; }
      set { _suppressStandardControlHandling = value; }
    }

    public string CueText
    {
      get { return _synEdControl.SingleLineCueText; }
      set { _synEdControl.SingleLineCueText = value; }
    }

    public bool CueEvenIfFocused
    {
      get { return _synEdControl.SingleLineCueEvenIfFocused; }
      set { _synEdControl.SingleLineCueEvenIfFocused = value; }
    }

    public bool HandleContextMenuKeysByView
    {
      get
      {
        ISuppressStandardControlHandling2 h2 = _suppressStandardControlHandling as ISuppressStandardControlHandling2;
        return h2 != null && h2.HandleContextMenuKeysByView;
      }
    }

    public bool HandleStandardCommandByView(Guid gdStandardCommand)
    {
      return _suppressStandardControlHandling != null && _suppressStandardControlHandling.HandleStandardCommandByView(gdStandardCommand);
    }

    /// <summary>
    /// Gibt an, ob die Eingabehilfe die Optionen für InputAssistant, LiveList oder IntelliSense berücksichtigt.
    /// </summary>
    public bool ConsiderIntelliSenseOptions
    {
      get { return _bConsiderIntelliSenseOptions; }
      set { _bConsiderIntelliSenseOptions = value; }
    }

    /// <summary> Legt die Größe und Position eines Steuerelements fest. </summary>
    Rectangle ISingleLineIECTextEditor.Bounds
    {
      set { Bounds = value; }
    }
    
    /// <summary>
    /// Zeigt einen Tootip an.
    /// </summary>
    public string ToolTip
    { 
      get { return _toolTip; }
      set 
      { 
        try
        {
          _toolTip = value;
          if(_tt != null)
            _tt.SetToolTip(_synEdControl.TextArea, _toolTip);
        }
        catch
        {}
      }
    }
  }

  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  [System.Diagnostics.DebuggerNonUserCodeAttribute()]
  internal class Strings
  {
    private static System.Resources.ResourceManager resourceMan;

    private static System.Globalization.CultureInfo resourceCulture;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Strings()
    {
    }

    /// <summary>
    ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static System.Resources.ResourceManager ResourceManager
    {
      get
      {
        if ((resourceMan == null))
        {
          System.Resources.ResourceManager temp = new System.Resources.ResourceManager("PELTELOR.ElreVia.IECTextEditor.Strings", typeof(Strings).Assembly);
          resourceMan = temp;
        }
        return resourceMan;
      }
    }

    /// <summary>
    ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen
    ///   Threads für alle Ressourcensuchen, die diese stark typisierte Ressourcenklasse verwenden.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture
    {
      get
      {
        return resourceCulture;
      }
      set
      {
        resourceCulture = value;
      }
    }

    internal static string EnableInlineMonitoring
    {
      get
      {
        return ResourceManager.GetString("EnableInlineMonitoring", resourceCulture);
      }
    }

    internal static string EnumValueRepresentsRawValue
    {
      get
      {
        return ResourceManager.GetString("EnumValueRepresentsRawValue", resourceCulture);
      }
    }

    internal static string ErrorBitAccessExpressions
    {
      get
      {
        return ResourceManager.GetString("ErrorBitAccessExpressions", resourceCulture);
      }
    }

    internal static string ErrorConstants
    {
      get
      {
        return ResourceManager.GetString("ErrorConstants", resourceCulture);
      }
    }

    internal static string ErrorFlows
    {
      get
      {
        return ResourceManager.GetString("ErrorFlows", resourceCulture);
      }
    }

    internal static string ErrorFunctions
    {
      get
      {
        return ResourceManager.GetString("ErrorFunctions", resourceCulture);
      }
    }

    internal static string ErrorProperties
    {
      get
      {
        return ResourceManager.GetString("ErrorProperties", resourceCulture);
      }
    }

    internal static string ExportableOption_SyntaxHighlightingAndTextEditor
    {
      get
      {
        return ResourceManager.GetString("ExportableOption_SyntaxHighlightingAndTextEditor", resourceCulture);
      }
    }

    internal static string FunctionBlocksInputAssistantCategorieName
    {
      get
      {
        return ResourceManager.GetString("FunctionBlocksInputAssistantCategorieName", resourceCulture);
      }
    }

    internal static string FunctionsInputAssistantCategorieName
    {
      get
      {
        return ResourceManager.GetString("FunctionsInputAssistantCategorieName", resourceCulture);
      }
    }

    internal static string LengthyOpCollectingVarRefs
    {
      get
      {
        return ResourceManager.GetString("LengthyOpCollectingVarRefs", resourceCulture);
      }
    }

    internal static string LengthyOpCreatingVarRefs
    {
      get
      {
        return ResourceManager.GetString("LengthyOpCreatingVarRefs", resourceCulture);
      }
    }

    internal static string LengthyOpReleasingVarRefs
    {
      get
      {
        return ResourceManager.GetString("LengthyOpReleasingVarRefs", resourceCulture);
      }
    }

    internal static string LengthyOpUnit
    {
      get
      {
        return ResourceManager.GetString("LengthyOpUnit", resourceCulture);
      }
    }

    internal static string LengthyOpVarRef
    {
      get
      {
        return ResourceManager.GetString("LengthyOpVarRef", resourceCulture);
      }
    }

    internal static string MethodsInputAssistantCategorieName
    {
      get
      {
        return ResourceManager.GetString("MethodsInputAssistantCategorieName", resourceCulture);
      }
    }

    internal static string OptionEditor_Description
    {
      get
      {
        return ResourceManager.GetString("OptionEditor_Description", resourceCulture);
      }
    }

    internal static string OptionEditor_Name
    {
      get
      {
        return ResourceManager.GetString("OptionEditor_Name", resourceCulture);
      }
    }

    internal static string SyntaxHighlightingOptionEditor_Description
    {
      get
      {
        return ResourceManager.GetString("SyntaxHighlightingOptionEditor_Description", resourceCulture);
      }
    }

    internal static string SyntaxHighlightingOptionEditor_Name
    {
      get
      {
        return ResourceManager.GetString("SyntaxHighlightingOptionEditor_Name", resourceCulture);
      }
    }

    internal static string WrongFont
    {
      get
      {
        return ResourceManager.GetString("WrongFont", resourceCulture);
      }
    }

    internal static string WrongValueType
    {
      get
      {
        return ResourceManager.GetString("WrongValueType", resourceCulture);
      }
    }
  }
}
