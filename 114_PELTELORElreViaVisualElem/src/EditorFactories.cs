/*
 * Builds property-view editors for text and expression values that come with input-assistant help,
 * plus a serializable name/guid pair. Each factory creates one editor in its constructor and
 * returns that same instance from every CreatePropertyViewEditor call. Just before returning it,
 * the factory copies its placeholder flag or callback type onto the editor. In BeginEdit the
 * editors build a Panel whose first child is a single-line IEC text editor, followed by "..." and
 * other buttons. The panel's Tag holds the value being edited and the button Tags point back to
 * the panel or text editor, so click handlers and AcceptEdit can find both. AcceptEdit turns the
 * edited text back into a plain string or a VariableWithConversion.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.TextList;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.UnitConversionObject;
using TypeGuidAttribute=PELTELOR.ElreVia.Core.Components.TypeGuidAttribute;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElem
{
  #region Factories aus Kategorien von Top-Input-Assistant erzeugen

  /// <summary>
  /// Factory fuer den Editor von Schriftgroessen-Variablen mit Input-Assistant und Auswahlliste
  /// </summary>
  public class FontSizeVariableTreeTableViewEditorFactory : IPropertyViewEditorFactory
  {
    /// <summary>
    /// Created once in the constructor; every call to CreatePropertyViewEditor hands out this same
    /// instance, so state on it is shared between requests.
    /// </summary>
    private FontSizeVariableTreeTableViewEditor _editor = null;

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="nProjectHandle">Handle des Projekts</param>
    /// <param name="owningObjectGuid">Guid des Objektes, dessen Eigenschaft gerade betrachtet wird</param>
    /// <param name="category">Die Haupt-Kategorien, deren Sub-Kategorien in einem Dialog angezeigt werden sollen</param>
    /// <param name="comboBoxItems">Eintraege der Auswahlliste</param>
    public FontSizeVariableTreeTableViewEditorFactory(int nProjectHandle, Guid owningObjectGuid, IInputAssistantCategory[] category, System.Collections.ICollection comboBoxItems)
    {
      _editor = new FontSizeVariableTreeTableViewEditor(nProjectHandle, owningObjectGuid, category, comboBoxItems);
    }

    /// <summary>
    /// Spezial-Treetableview-Editor fuer Variablenfelder. Der Editor stellt durch Klick auf einen Button eine Intellisense-Liste zur verfuegung und erlaubt das Einfuegen des Symbolnamens. Die Intellisense-Liste bietet alle methoden des Input-Assistant an.
    /// </summary>
    /// <param name="guid">die Guid der Eigenschaft</param>
    /// <returns>Instance des Editors</returns>
    public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
    {
      // The flag is copied on every request, so the shared editor always carries the value the
      // property had at the most recent call.
      _editor.SupportIndexPlaceholder = SupportIndexPlaceholder;

      return _editor;
    }

    /// <summary>
    /// Place holders are only supported for SingleControlTableCellFactory used for VisualizationProperty.Index,
    /// which is saved as string attribute at destionation 
    /// </summary>
    internal bool SupportIndexPlaceholder
    {
      get;
      set;
    }
  }

  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
  public class InputAssistantTextBoxEditorFactory : IPropertyViewEditorFactory
  {
    /// <summary>
    /// Created once in the constructor and returned by every CreatePropertyViewEditor call.
    /// </summary>
    private InputAssistantTextBoxTreeTableViewEditor _editor = null;
    /// <summary>
    /// Written only through the write-only SupportIndexPlaceholder setter and passed on to the
    /// editor in CreatePropertyViewEditor.
    /// </summary>
    private bool _bSupportIndexPlaceholder = false;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="nProjectHandle">Handle of the project</param>
    /// <param name="owningObjectGuid">Guid of the object whose property is shown</param>
    /// <param name="category">Heading category whose sub-categories are to be shown in the dialog</param>
    public InputAssistantTextBoxEditorFactory(int nProjectHandle, Guid owningObjectGuid, IInputAssistantCategory[] category)
    {
      _editor = new InputAssistantTextBoxTreeTableViewEditor(nProjectHandle, owningObjectGuid, category);
    }

    /// <summary>
    /// works the same as Input-Assistant of TreeTableView, but paints a triangle as warning
    /// </summary>
    /// <param name="guid">Guid of the property</param>
    /// <returns>The instance of the editor</returns>
    public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
    {
      _editor.SupportIndexPlaceholder = _bSupportIndexPlaceholder;

      return _editor;
    }

    /// <summary>
    /// Place holders are only supported for SymbolicAccessControl.ExpressionVisualizationProperty,
    /// because the resulting strings are used for evaluating symbolic expressions.
    /// </summary>
    internal bool SupportIndexPlaceholder
    {
      // Setting this does not touch the editor directly; the value reaches it at the next
      // CreatePropertyViewEditor call.
      set 
      { 
        _bSupportIndexPlaceholder = value; 
      }
    }
  }

  #endregion

  #region InputAssistantTextBoxAndUnitConversionEditorTreeTableViewEditor

  //!
  public class InputAssistantTextBoxAndUnitConversionEditorTreeTableViewEditor : InputAssistantTextBoxTreeTableViewEditor
  {
    /// <summary>
    /// Kept so the conversion category and input-assistant context can be rebuilt for the same
    /// project and object at edit time.
    /// </summary>
    private Guid _gdObject;
    private int _nProjectHandle;
    /// <summary>
    /// Reset and refilled in each BeginEdit and read later by PerformConversionButtonClick, so the
    /// conversion dialog uses the category of the edit most recently begun.
    /// </summary>
    private IInputAssistantCategory[] _ConvCategory = null;

    //!
    public InputAssistantTextBoxAndUnitConversionEditorTreeTableViewEditor(int nProjectHandle, Guid objectGuid, IInputAssistantCategory[] TextBoxCategory)
      :base(nProjectHandle, objectGuid, TextBoxCategory)
    {
      _gdObject = objectGuid;
      _nProjectHandle = nProjectHandle;

    }

    //!
    public override object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
    {
      // The panel's Tag is the VariableWithConversion set in BeginEdit, and Controls[0] is the
      // text editor, because it was added to the panel first.
      VariableWithConversion vwCvar = control.Tag as VariableWithConversion;
      VariableWithConversion vwClone = (VariableWithConversion)vwCvar.Clone();
      ISingleLineIECTextEditor textEditor = control.Controls[0] as ISingleLineIECTextEditor;

      if (vwClone != null && textEditor != null)
      {
        // The edited text goes into the clone, not into the object stored in the panel's Tag.
        vwClone.Variable = textEditor.Text;

        // Result rules: empty text gives string.Empty; text with no conversion gives the plain
        // string; otherwise the whole object. For example, "gVar" with Conversion "" returns
        // "gVar", and "gVar" with a conversion set returns the clone.
        if (string.IsNullOrEmpty(vwClone.Variable))
          return string.Empty;
        if(string.IsNullOrEmpty(vwClone.Conversion))
          return vwClone.Variable;

        return vwClone;
      }
      else
        return null;
    }

    //! Erzeugt den Control fuer den Editor inkl. Conversion-Button
    public override Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
    {
      if (nodeDescription == null)
        throw new ArgumentNullException("nodeDescription");

      object o = nodeDescription.Value;
      string sCurrentValue = null;
      VariableWithConversion vwAttribute = null;
      // Reserves 24 pixels on the right for the conversion button; the width drops to 0 when that
      // button is hidden, so the other controls fill the space.
      int ConvButtonWidth = 24;
      bool bShowConvButton = true;
      // Cleared first so a category from an earlier edit cannot leak into this one.
      _ConvCategory = null;

      // An existing value object is edited as is; any other value is wrapped in a new
      // VariableWithConversion. Text-list entries contribute their Name, strings contribute
      // themselves, and anything else gives an empty Variable.
      if (o is IVariableWithConversion)
        vwAttribute = (VariableWithConversion)o;
      else
      {
        vwAttribute = new VariableWithConversion();
        ITextListEnumerationInfo ti = o as ITextListEnumerationInfo;
        if (ti != null) // TextList value type
          vwAttribute.Variable = ti.Name;
        else
          vwAttribute.Variable = o as string ?? string.Empty;
      }

      _ConvCategory = InputAssistantUtilities.FillConversionCategory(_nProjectHandle, _gdObject);
      // The conversion button appears only when no conversion is set yet and a conversion category
      // exists for this project and object.
      if (!string.IsNullOrEmpty (vwAttribute.Conversion) || _ConvCategory == null)
      {
        ConvButtonWidth = 0;
        bShowConvButton = false;
      }

      sCurrentValue = vwAttribute.Variable;
      // controls

      Panel panel = new Panel();
      // Layout example with a panel 200 wide and the conversion button shown: "..." button at x =
      // 200-24-24-4 = 148, conversion button at x = 200-24-2 = 174, text editor 148 wide. With the
      // button hidden, "..." sits at x = 172 and the editor is 172 wide.
      panel.Bounds = nodeDescription.Bounds;
      // Clicking on the panel passes focus on to the text editor, through
      // OnConversionPanelGotFocus.
      panel.GotFocus += new EventHandler(OnConversionPanelGotFocus);

      Button button = new Button();

      button.FlatStyle = FlatStyle.Standard;
      button.Text = "...";
      button.Size = new Size(24, panel.Bounds.Height);
      button.Location = new Point(panel.Bounds.Width - button.Size.Width - ConvButtonWidth - 4, 0);
      button.Font = nodeDescription.Font;
      // OnButtonClick is inherited from the base editor and finds the text editor through this
      // button's Tag.
      button.Click += new EventHandler(OnButtonClick);

      Button convButton = null;
      if (bShowConvButton)
      {
        convButton = new Button();
        convButton.FlatStyle = FlatStyle.Standard;
        convButton.BackgroundImage = APEnvironment.Engine.ResourceManager.GetBitmap(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.UnitConversion_Editor.ico");
        convButton.BackgroundImageLayout = ImageLayout.Stretch;
        convButton.Size = new Size(24, panel.Bounds.Height);
        convButton.Location = new Point(panel.Bounds.Width - button.Size.Width - 2, 0);
        convButton.Font = nodeDescription.Font;
        convButton.Click += new EventHandler(ConversionButton_Click);
      }

      // editorControl
      ISingleLineIECTextEditor editorControl = APEnvironment.CreateSingleLineIECTextEditor();

      // The text editor gets the common expression categories for this project and object, not the
      // category array passed to the constructor.
      editorControl.InputAssistantCategories = CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);
      
      editorControl.BackColor = nodeDescription.BackColor;
      editorControl.Bounds = new Rectangle(0, 0, panel.Bounds.Width - button.Bounds.Width - ConvButtonWidth - 4, panel.Bounds.Height);
      editorControl.Font = nodeDescription.Font;
      editorControl.ForeColor = nodeDescription.ForeColor;
      // A zero cImmediate means editing began without a keystroke, so the current variable text is
      // shown. Otherwise the typed character replaces it; typing 'x' starts the text as "x" with
      // the caret after it.
      editorControl.Text = cImmediate == (char)0 ? sCurrentValue != null ? sCurrentValue : string.Empty : cImmediate.ToString();
      // The placeholder flag chooses the index-aware IntelliSense callback over the general one;
      // both are inherited from the base editor.
      if (_bSupportIndexPlaceholder)
      {
        editorControl.SetIntelliSenseItemsCallback(new IntelliSenseItemsCallback(EditorIntelliSenseItemsCallbackIndex));
      }
      else
      {
        editorControl.SetIntelliSenseItemsCallback(new IntelliSenseItemsCallback(EditorIntelliSenseItemsCallback));
      }

      // Stored in the inherited field, which makes this text editor the current one for the base
      // class's members.
      _editor = editorControl;

      if (cImmediate == (char)0)
        editorControl.SelectAll();
      else
      {
        editorControl.Select(1, 0);
      }

      // register controls for recognition
      panel.Tag = vwAttribute;

      button.Tag = editorControl;
      
      if (convButton != null)
        convButton.Tag = panel;

      // Add order matters: the text editor's control must be first, because every handler reads it
      // back as Controls[0].
      panel.Controls.Add(editorControl.Control);
      panel.Controls.Add(button);

      if (convButton != null)
        panel.Controls.Add(convButton);

      return panel;
    }

    //! Event-Handler, setzt der Focus aufs Editor-Control, wenn auf das Panel geklickt wird
    internal void OnConversionPanelGotFocus(object sender, EventArgs e)
    {
      // Handles only a Panel sender whose first child is the text editor; other senders are
      // ignored.
      Panel panel = sender as Panel;

      if (panel != null)
      {
        ISingleLineIECTextEditor editorControl = panel.Controls[0] as ISingleLineIECTextEditor;
        if (editorControl != null)
          editorControl.Control.Focus();
      }
    }

    //!
    public void ConversionButton_Click(object sender, EventArgs e)
    {
      // The clicked button serves both as the owner window for the dialog and as the control whose
      // Tag leads to the panel.
      PerformConversionButtonClick(sender as Control, sender as Control);
    }
    public Control PerformConversionButtonClick(IWin32Window owner, Control control)
    {
      if (control == null)
        return null;

      // The button's Tag is the panel; from it come the text editor (first child) and the value
      // object (panel's Tag). If either is missing, nothing is done.
      Panel panel = control.Tag as Panel;

      ISingleLineIECTextEditor editorControl = panel.Controls[0] as ISingleLineIECTextEditor;
      VariableWithConversion vwAttribute = panel.Tag as VariableWithConversion;

      if (editorControl == null || vwAttribute == null)
        return null;

      // Without a primary project there is no fallback handle for the dialog, so the click is
      // ignored.
      if (APEnvironment.Engine.Projects.PrimaryProject == null)
        return null;

      // Any exception from resolving the context or running the dialog is swallowed, leaving the
      // value as it was.
      try
      {
        int nFormResultProjectHandle;
        Guid gdActiveApplication;
        // The context may provide a project handle; a negative handle means none, and the primary
        // project's handle is used instead.
        InputAssistantUtilities.GetIntellisenseContext(_nProjectHandle, _gdObject, out nFormResultProjectHandle, out gdActiveApplication);

        IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();
        int nSourceProjectHandle = nFormResultProjectHandle >= 0 ? nFormResultProjectHandle : APEnvironment.Engine.Projects.PrimaryProject.Handle;
        Debug.Assert(inputAssistantService != null);
        // A non-null path stores the chosen conversion and also captures the current text as
        // Variable, so typing done before the click is not lost. A null result leaves everything
        // unchanged.
        string sPath = inputAssistantService.Invoke(_ConvCategory, null, null, null, null, null, nSourceProjectHandle, gdActiveApplication, owner);

        if (sPath != null)
        {
          vwAttribute.Conversion = sPath;
          vwAttribute.Variable = editorControl.Text;
        }
      }
      catch
      {
      }
      
      // Once a conversion is set, focus moves to the panel's parent, which takes it off the text
      // editor.
      if (!string.IsNullOrEmpty(vwAttribute.Conversion))
        if (control.Parent.Parent != null)
          control.Parent.Parent.Focus();

      // Returns null in every case; the result is applied to the panel's value object.
      return null;
    }
  }
  #endregion

  #region InputAssistantTextBoxDateTimeEditorFactory

  //!
  public class InputAssistantTextBoxDateTimeCategoryEditorFactory : IPropertyViewEditorFactory
  {
    /// <summary>
    /// Created once and returned by every CreatePropertyViewEditor call.
    /// </summary>
    private InputAssistantTextBoxTreeTableViewEditor _editor = null;

    //!
    public InputAssistantTextBoxDateTimeCategoryEditorFactory(int nProjectHandle, Guid owningObjectGuid)
    {
      // The editor's categories are the date-time categories, not ones supplied by the caller.
      _editor = new InputAssistantTextBoxTreeTableViewEditor(nProjectHandle, owningObjectGuid, InputAssistantUtilities.FillDateTimeCategory());
    }

    /// <summary>
    /// works the same as Input-Assistant of TreeTableView, but paints a triangle as warning
    /// </summary>
    /// <param name="guid">Guid of the property</param>
    /// <returns>The instance of the editor</returns>
    public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
    {
      // Set on every request, so the shared editor uses the date-time IntelliSense callback type.
      _editor.IntellisenseCallbackType = EIntelliSenseItemsCallbackType.CallbackTypeDateTime;

      return _editor;
    }
  }
  #endregion

  #region InputAssistantTextBoxAndUnitConversionEditorTreeTableViewEditor

  //!
  public class InputAssistantTextBoxAndUnitConversionEditorFactory : IPropertyViewEditorFactory
  {
    /// <summary>
    /// Typed as the base editor but holds the unit-conversion editor, so the inherited
    /// SupportIndexPlaceholder can be set on it.
    /// </summary>
    private InputAssistantTextBoxTreeTableViewEditor _editor = null;
    private bool _bSupportIndexPlaceholder = false;

    //!
    public InputAssistantTextBoxAndUnitConversionEditorFactory(int nProjectHandle, Guid owningObjectGuid, IInputAssistantCategory[] TextBoxcategory)
    {
      _editor = new InputAssistantTextBoxAndUnitConversionEditorTreeTableViewEditor(nProjectHandle, owningObjectGuid, TextBoxcategory);
    }

    //!
    public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
    {
      // The flag is copied at each request, so the editor's choice of IntelliSense callback in
      // BeginEdit follows the latest value set on this factory.
      _editor.SupportIndexPlaceholder = _bSupportIndexPlaceholder;

      return _editor;
    }

    /// <summary>
    /// Place holders are only supported for SymbolicAccessControl.ExpressionVisualizationProperty,
    /// because the resulting strings are used for evaluating symbolic expressions.
    /// </summary>
    internal bool SupportIndexPlaceholder
    {
      set
      {
        _bSupportIndexPlaceholder = value;
      }
    }
  }
  #endregion

  #region ConversionForVariableEditorTreeTableViewEditor -- implementation of ConversionForVariableEditorTreeTableViewEditorFactory.CreatePropertyViewEditor

  /// <summary>
  /// Implementation
  /// </summary>
  public class ConversionForVariableEditorTreeTableViewEditor : IPropertyViewEditor, IPropertyViewEditor2
  {
    /// <summary>
    /// Used to rebuild the conversion category for the input-assistant dialog, the text editor and
    /// the IntelliSense callback.
    /// </summary>
    private Guid _gdObject;
    private int _nProjectHandle;


    //!
    public ConversionForVariableEditorTreeTableViewEditor(int nProjectHandle, Guid objectGuid)
    {
      _gdObject = objectGuid;
      _nProjectHandle = nProjectHandle;
    }
    #region IPropertyViewEditor Members

    //!
    public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
    {
      // Unlike the variable editor, this writes the text straight into the Tag object's
      // Conversion, without a clone. Empty text drops the wrapper and returns only Variable. A Tag
      // that is not a VariableWithConversion returns null.
      VariableWithConversion vwCvar = control.Tag as VariableWithConversion;
      ISingleLineIECTextEditor textEditor = control.Controls[0] as ISingleLineIECTextEditor;

      if (vwCvar != null && textEditor != null)
      {
        vwCvar.Conversion = textEditor.Text;
        if (vwCvar.Conversion == string.Empty)
          return vwCvar.Variable;

        return vwCvar;
      }
      else
        return null;
    }


    //! Erzeugt den Control fuer den Editor inkl. Buttons
    public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
    {
      if (nodeDescription == null)
        throw new ArgumentNullException("nodeDescription");

      object o = nodeDescription.Value;
      string sCurrentValue = null;
      VariableWithConversion vwAttribute = null;

      // Only IVariableWithConversion values open with their Conversion as text; any other value
      // opens empty, and since it is not a VariableWithConversion, later button clicks and
      // AcceptEdit do nothing with it.
      if (o is IVariableWithConversion)
      {
        vwAttribute = (VariableWithConversion)o;
        sCurrentValue = vwAttribute.Conversion;
      }

      Panel panel = new Panel();
      panel.Bounds = nodeDescription.Bounds;
      // Shrinks the cell by one pixel on each side; for example, bounds (10,20,200,18) become
      // (11,21,199,17).
      panel.Bounds = new Rectangle(panel.Bounds.X + 1, panel.Bounds.Y + 1, panel.Bounds.Width - 1, panel.Bounds.Height - 1);
      
      Button button = new Button();
      button.FlatStyle = FlatStyle.Standard;
      button.Text = "...";
      button.Size = new Size(24, panel.Bounds.Height);
      // Layout example with a width of 199: "..." at x = 199-48-4 = 147, delete button at x =
      // 199-24-2 = 173, text editor 199-24-24-4 = 147 wide.
      button.Location = new Point(panel.Bounds.Width - 2*button.Size.Width - 4, 0);
      button.Font = nodeDescription.Font;
      button.Click += new EventHandler(OnButtonClick);

      Button DeleteButton = new Button();
      DeleteButton.FlatStyle = FlatStyle.Standard;
      DeleteButton.Image = APEnvironment.Engine.ResourceManager.GetBitmap(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.DeleteDynamicArrayNode.ico");
      DeleteButton.Size = new Size(24, panel.Bounds.Height);
      DeleteButton.Location = new Point(panel.Bounds.Width - DeleteButton.Size.Width - 2, 0);
      DeleteButton.Font = nodeDescription.Font;
      DeleteButton.Click += new EventHandler(DeleteButton_Click);

      // editorControl
      ISingleLineIECTextEditor editorControl = APEnvironment.CreateSingleLineIECTextEditor();

      // The text editor, its IntelliSense callback and the insert dialog all draw on the
      // conversion category only.
      editorControl.InputAssistantCategories = InputAssistantUtilities.FillConversionCategory(_nProjectHandle, _gdObject);
      editorControl.BackColor = nodeDescription.BackColor;
      editorControl.Bounds = new Rectangle(0, 0, panel.Bounds.Width - button.Bounds.Width - DeleteButton.Bounds.Width - 4, panel.Bounds.Height);
      editorControl.Font = nodeDescription.Font;
      editorControl.ForeColor = nodeDescription.ForeColor;
      editorControl.Text = cImmediate == (char)0 ? sCurrentValue != null ? sCurrentValue : string.Empty : cImmediate.ToString();
      editorControl.SetIntelliSenseItemsCallback(new IntelliSenseItemsCallback(EditorIntelliSenseItemsCallback));

      if (cImmediate == (char)0)
        editorControl.SelectAll();
      else
      {
        editorControl.Select(1, 0);
      }

      // register controls for recognition
      panel.Tag = o;

      // Both buttons point at the panel, where the handlers find the text editor (Controls[0]) and
      // the value object.
      DeleteButton.Tag = panel;
      button.Tag = panel;

      panel.Controls.Add(editorControl.Control);
      panel.Controls.Add(button);
      panel.Controls.Add(DeleteButton);

      return panel;
    }

    //!
    public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
    {
      // Returns false for every node and column.
      return false;
    }
  #endregion

    //!
    public void DeleteButton_Click(object sender, EventArgs e)
    {
      // The clicked button serves both as the dialog owner and as the route to the panel through
      // its Tag.
      PerformDeleteButtonClick(sender as Control, sender as Control);
    }

    //!
    public void OnButtonClick(object sender, EventArgs e)
    {
      PerformInsertButtonClick(sender as Control, sender as Control);
    }

    public Control PerformInsertButtonClick(IWin32Window owner, Control control)
    {
      if (control == null)
        return null;

      // The button's Tag is the panel set in BeginEdit.
      Panel panel = control.Tag as Panel;

      ISingleLineIECTextEditor editorControl = panel.Controls[0] as ISingleLineIECTextEditor;
      VariableWithConversion vwAttribute = panel.Tag as VariableWithConversion;

      if (editorControl == null || vwAttribute == null)
        return null;

      if (APEnvironment.Engine.Projects.PrimaryProject == null)
        return null;

      IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
      Guid gdActiveApplication = primaryProject.ActiveApplication;

      try
      {
        int nFormResultProjectHandle;
        Guid gdActiveApplication1;
        // Only the project handle and application from this context are used for the dialog; the
        // primary project's handle is the fallback when the handle is negative.
        InputAssistantUtilities.GetIntellisenseContext(_nProjectHandle, _gdObject, out nFormResultProjectHandle, out gdActiveApplication1);

        IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();
        int nSourceProjectHandle = nFormResultProjectHandle >= 0 ? nFormResultProjectHandle : APEnvironment.Engine.Projects.PrimaryProject.Handle;
        Debug.Assert(inputAssistantService != null);
        // A fresh conversion category is built for every dialog. A chosen path replaces the text
        // and is written to Conversion at once, before AcceptEdit runs.
        string sPath = inputAssistantService.Invoke(InputAssistantUtilities.FillConversionCategory(_nProjectHandle, _gdObject), null, null, null, null, null, nSourceProjectHandle, gdActiveApplication1, owner);

        if (sPath != null)
        {
          editorControl.Text = sPath;
          vwAttribute.Conversion = sPath;
        }
      }
      catch
      {
      }

      // Focus returns to the text editor after the dialog, even when it was cancelled or threw.
      editorControl.Control.Focus();

      return null;
    }


    #region PerformDeleteButtonClick

    /// <summary>
    /// Clears the conversion in both the value object and the text editor, then moves focus to the
    /// panel's parent. Returns the panel, while the insert handler returns null.
    /// </summary>
    public Control PerformDeleteButtonClick(IWin32Window owner, Control control)
    {
      if (control == null)
        return null;

      if (APEnvironment.Engine.Projects.PrimaryProject == null)
        return null;

      Panel panel = control.Tag as Panel;

      VariableWithConversion vwAttribute = panel.Tag as VariableWithConversion;
      if (vwAttribute != null)
        vwAttribute.Conversion = string.Empty;

      ISingleLineIECTextEditor editorControl = panel.Controls[0] as ISingleLineIECTextEditor;

      if (editorControl != null)
        editorControl.Text = string.Empty;

      if (control.Parent.Parent != null)
        control.Parent.Parent.Focus();

      return panel;
    }
    #endregion

    #region SetPositionOffset

    /// <summary>
    /// Set the position, i.e. currently selected piece of text (selection,etc.)
    /// </summary>
    /// <param name="lPositionOffset">Start and end position of the text (associated with each other in a long, portion)</param>
    public void SetPositionOffset(long lPositionOffset, Control control)
    {
      // SplitPosition unpacks the two values packed by CombinePosition in GetPositionOffset, and
      // they are passed on to Select unchanged.
      int nSelectionStart = 0;
      int nSelectionEnd = 0;
      ControlPositionHelper.SplitPosition(lPositionOffset, out nSelectionStart, out nSelectionEnd);

      VariableWithConversion vwAttribute = control.Tag as VariableWithConversion;

      ISingleLineIECTextEditor editorControl = control.Controls[0] as ISingleLineIECTextEditor;
      editorControl.Select(nSelectionStart, nSelectionEnd);
    }
    #endregion

    #region GetPositionOffset

    /// <summary>
    /// Get the position, i.e. currently selected piece of text (selection, etc.)
    /// </summary>
    /// <param name="control">The control in whose position offset you are interested</param>
    public long GetPositionOffset(Control control)
    {
      // A null control reports 0.
      if (control == null)
        return 0;

      VariableWithConversion vwAttribute = control.Tag as VariableWithConversion;

      ISingleLineIECTextEditor editorControl = control.Controls[0] as ISingleLineIECTextEditor;

      // SelectionStart and SelectionLength are packed into one long with the same helper that
      // SetPositionOffset uses to unpack them.
      int nSelectionStart = editorControl.SelectionStart;
      int nSelectionEnd = editorControl.SelectionLength;

      return ControlPositionHelper.CombinePosition(nSelectionStart, nSelectionEnd);
    }

    #endregion

    #region Intellisense

    private void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
    {
      // Suggestions come from the conversion category only, rebuilt on every call.
      InputAssistantUtilities.GeneralIntellisenseCallbackHelperForSpecificCategory(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, InputAssistantUtilities.FillConversionCategory(_nProjectHandle, _gdObject));
    }

    #endregion // Intellisense
  }


  #endregion

  #region ConversionForVariableEditorFactory --- converts Intellisense-Factory

  /// <summary>
  /// converts Intellisense-Factory
  /// </summary>
  public class ConversionForVariableEditorFactory : IPropertyViewEditorFactory, IConversionForVariableEditorFactory
  {
    /// <summary>
    /// Created once in the constructor and handed out for every property guid.
    /// </summary>
    private ConversionForVariableEditorTreeTableViewEditor _editor = null;

    #region ConversionForVariableEditorFactory

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="nProjectHandle">Handle des Projekts</param>
    /// <param name="owningObjectGuid">Guid des Objektes, dessen Eigenschaft gerade betrachtet wird</param>
    public ConversionForVariableEditorFactory(int nProjectHandle, Guid owningObjectGuid)
    {
      _editor = new ConversionForVariableEditorTreeTableViewEditor(nProjectHandle, owningObjectGuid);
    }
    #endregion

    /// <summary>
    /// Special tree-table-view editor for variable fields, which in addition to the Intellisense function provides a symbol with the variable-list function
    /// </summary>
    /// <param name="guid">Guid of the property</param>
    /// <returns>The instance of the editor</returns>
    public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
    {
      // The guid is ignored; every call returns the same editor.
      return _editor;
    }
  }

  #endregion

  #region NameValueObject (Draft)

  //! object for the string/guid pair
  [TypeGuid("{289D3E01-52C3-479d-B6DD-583809FA4592}")]
  [StorageVersion("3.3.0.0")]
  public class NameGuidObject : GenericObject2, INameGuidObject
  {
    /// <summary>
    /// Saved under "ObjectName"; when the object is duplicated, the field is shallow-copied.
    /// </summary>
    [DefaultSerialization("ObjectName")]
    [StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.ShallowCopy)]
    private string _stName;

    /// <summary>
    /// Saved under "ObjectGuid"; when the object is duplicated, the field is shallow-copied.
    /// </summary>
    [DefaultSerialization("ObjectGuid")]
    [StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.ShallowCopy)]
    private Guid _guid;

    //!
    public NameGuidObject()
    {
      // The parameterless constructor starts with an empty name and Guid.Empty.
      _stName = "";
      _guid = System.Guid.Empty;
    }

    //!
    public NameGuidObject(string stName, Guid guid)
    {
      // Stores the arguments without checks; a null name is kept, and ToString then returns null.
      _stName = stName;
      _guid = guid;
    }

    //!
    public string Name
    {
      get { return _stName; }
      set { _stName = value; }
    }
    //!
    public Guid Guid
    {
      get { return _guid; }
      set { _guid = value; }
    }

    public override string ToString()
    {
      // Lists and other displays that call ToString show only the name, never the guid.
      return _stName;
    }

  }
  #endregion
}
