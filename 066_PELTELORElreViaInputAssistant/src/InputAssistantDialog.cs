/*
 * Shows a modal picker in which the user finds an item, either by browsing categories or by text
 * search, and hands its name to an IInputAssistantTarget, optionally with formatted call arguments
 * or a namespace prefix. The constructor sizes the form and loads saved options. Initialize must
 * then supply the target and build the category and item models, and only after that may OnLoad
 * run, because it reads _categoryModel while it builds the text search and restores the saved tab,
 * category and item. Choosing a category runs UpdateItems, which fills the tree, the owner-drawn
 * image list or the text list; choosing an item sets the OK button and check boxes and writes its
 * HTML documentation to a temporary file that the browser control shows. OK, a double-click or
 * closing with OK call InsertIntoTarget, and OnClosed saves layout options, tears down views and
 * models and deletes the temporary file.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.ControlsContrib.Menus;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.InputAssistant
{
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_input_assistant.htm")]
  [AssociatedOnlineHelpTopic("core.InputAssistant.SmartCoding.chm::/Input_Assistant.htm")]
  public class InputAssistantDialog : Form
  {
    #region Dialog Controls
    private System.ComponentModel.IContainer components;
    private ImageList _imageList2;
    private ImageList _imageList1;
    private int _nLargeHeight;                  // = original height
    /// <summary>
    /// Form height with the documentation pane hidden; UpdateShowDocumentation makes it both the
    /// minimum and the maximum height in that mode, so the height is fixed.
    /// </summary>
    private int _nSmallHeight;
    /// <summary>
    /// Minimum width in both documentation modes.
    /// </summary>
    private int _nSmallWidth;
    /// <summary>
    /// Designed top and height of the tab panel; ShowIncompleteIndication offsets from these stored
    /// values, so showing and hiding the notice repeatedly does not drift.
    /// </summary>
    private int _nOriginalY;
    private int _nOriginalHeight;
    private System.Windows.Forms.ContextMenuStrip _contextMenuStrip1;
    private System.Windows.Forms.ToolStripMenuItem _viewToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem _largeIconsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem _smallIconsToolStripMenuItem;
    private Panel _documentationViewPanel;
    private WebBrowser _documentationView;
    private Label _documentationLabel;
    private CheckBox _showDocumentationCheckBox;
    private Panel _tabPanel;
    private TabControl _tabControl;
    private TabPage _tabPageTextSearch;
    private TabPage _tabPageCategories;
    private CheckBox _checkBoxInsertWithNamespace;
    private ComboBox _comboBoxFilterCategories;
    private CheckBox _structuredViewCheckBox;
    private CheckBox _argumentsCheckBox;
    private TreeTableView _itemsView;
    private TreeTableView _categoryView;
    #endregion

    /// <summary>
    /// Receives the inserted text and supplies the argument formatters and InDeclaration; set by
    /// Initialize and cleared in OnClosed.
    /// </summary>
    private IInputAssistantTarget _target;
    private InputAssistantItemModel _itemModel;
    private InputAssistantCategoryModel _categoryModel;

    private Button _cancelButton;
    private Button _okButton;
    private Label _labelFilterCategories;
    private ListView _itemsViewImages;
    /// <summary>
    /// Maps each image-list entry's Name to its item, because the image view's rows carry only
    /// text; Hashtable.Add throws if two items share a name.
    /// </summary>
    private Hashtable _htImageItems = new Hashtable();
    /// <summary>
    /// Maps each text-list entry's Origin to its item; the text view's first column shows Origin,
    /// so a row's Text is the key.
    /// </summary>
    private Hashtable _htTextsItems = new Hashtable();
    /// <summary>
    /// Path of the HTML file the documentation browser loads; the same path is rewritten for every
    /// page.
    /// </summary>
    private string _stDocumentationTempFile;
    private PictureBox _incompletePictureBox;
    private Label _incompleteLabel;
    private System.Windows.Forms.Timer _incompleteTimer;
    private TextBox _findWhatTextBox;
    private Label _resultLabelTextSearch;
    private TreeTableView _textSearchView;
    private TextSearchItemModel _textSearchModel;
    private Label _labelFilterTextSearch;
    private ComboBox _comboBoxFilterTextSearch;
    private ErrorProvider _errorProvider;
    private ListView _itemsViewTexts;
    /// <summary>
    /// Project, object and application GUIDs from Initialize, shared by the category, item and text
    /// search models and by the prototype dialog.
    /// </summary>
    private InputAssistantScope _assistantScope;



    public InputAssistantDialog()
    {
      InitializeComponent();

      _nLargeHeight             = this.Height;
      // Height up to the documentation label plus the title bar, both frame borders and 1.8 button
      // heights. Example: label top 300, caption 23, border factor 1 with frame height 4 (8 for
      // both edges) and button height 23 (41.4) give 372.4, truncated to 372.
      _nSmallHeight             = (int)(_documentationLabel.Top + SystemInformation.CaptionHeight + (2 * SystemInformation.BorderMultiplierFactor * SystemInformation.FrameBorderSize.Height) + (1.8 * _okButton.Height));
      // Width from the left edge to the Cancel button's right side plus the margin that lies to
      // the right of the items view.
      _nSmallWidth              = _cancelButton.Right + (this.Width - _itemsView.Right);
      _nOriginalY               = _tabPanel.Top;
      _nOriginalHeight          = _tabPanel.Height;

      _structuredViewCheckBox.Checked  = OptionsHelper.StructuredView;
      _showDocumentationCheckBox.Checked = OptionsHelper.ShowDocumentation;
      _argumentsCheckBox.Checked = OptionsHelper.WithArgumentsInImplementation;
      _checkBoxInsertWithNamespace.Checked = OptionsHelper.InsertWithNamespace;

      // Called explicitly because assigning Checked raises CheckedChanged only when the value
      // changes; with the option off the box stays unchecked and the small layout would otherwise
      // not be applied.
      UpdateShowDocumentation();

      // Applied after UpdateShowDocumentation so the saved size wins over the height set there,
      // within the minimum and maximum sizes it just set.
      if (OptionsHelper.HasDialogSize())
        this.Size = OptionsHelper.DialogSize;

      // create documentation temp file
      _stDocumentationTempFile = Path.GetTempFileName();
      // Path.GetTempFileName creates an empty file; it is deleted and only its unique name is
      // kept, with an .html extension, for UpdateDocumentation to create on its first write.
      DeleteDocumentationTempFile();
      _stDocumentationTempFile = Path.ChangeExtension(_stDocumentationTempFile, ".html");
      // Writes an empty page so the browser starts blank.
      UpdateDocumentation(null);

      _incompletePictureBox.Image = Bitmap.FromHicon(SystemIcons.Information.Handle);
      // While libraries are still queued for loading, the notice is shown and the timer, ticking
      // every 1000 ms, polls until the queue is empty.
      if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0)
      {
        ShowIncompleteIndication(true);

        _incompleteTimer.Enabled =true;
      }

      // Attached here rather than in InitializeComponent, and detached again in OnClosed.
      _itemsView.ColumnClick +=   new ColumnClickEventHandler(OnItemsViewColumnClick);
      _itemsView.ColumnRClick +=  new MouseEventHandler(OnItemsViewColumnRClick);
    }

    /// <summary>
    /// Must run after construction and before the form loads: OnLoad reads _categoryModel, and
    /// OnClosed calls into _itemModel and _categoryModel without null checks.
    /// </summary>
    public void Initialize(IInputAssistantTarget target, int nProjectHandle, Guid objectGuid, IList<Guid> liAppGuids)
    {
      _target = target;
      
      // In a declaration editor the arguments box takes the separate declaration setting,
      // replacing the implementation setting the constructor loaded;
      // OnArgumentsCheckBoxCheckedChanged writes back to the same setting through InDeclaration.
      if ((_target is IInputAssistantTarget3) && ((_target as IInputAssistantTarget3).IsDeclarationEditor()))
      {
        _argumentsCheckBox.Checked = OptionsHelper.WithArgumentsInDeclaration;
      }

      _assistantScope = new InputAssistantScope(nProjectHandle, objectGuid, liAppGuids);

      _categoryModel = new InputAssistantCategoryModel(target, _assistantScope);
      _categoryView.Model = _categoryModel;

      _itemModel = new InputAssistantItemModel(nProjectHandle, objectGuid, OptionsHelper.ShowAddressColumn, OptionsHelper.ShowOriginColumn, OptionsHelper.ShowTypeColumn, _itemsView);      
      _itemsView.Model = _itemModel;

      // Saved column widths are restored once the model is attached to the view.
      _itemModel.RestoreColumnWidths();
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Saved names are read before anything is selected, because the selection handlers triggered
      // below overwrite SelectedCategoryName and SelectedItem.
      string stSelectedCategoryName = OptionsHelper.SelectedCategoryName;
      string stSelectedItem         = OptionsHelper.SelectedItem;

      // Built here rather than in Initialize; it searches across all categories of the category
      // model.
      _textSearchModel = new TextSearchItemModel(_categoryModel.Categories, _assistantScope, _textSearchView);
      _textSearchView.Model = _textSearchModel;
      _textSearchModel.Initialize();

      _comboBoxFilterTextSearch.Items.Clear();
      TextSearchFilterItem itemToSelect = null;
      Guid selectedTextSearchFilter = OptionsHelper.SelectedTextSearchFilter;
      // The first combo entry has no category and stands for no filter; OnSelectedTabIndexChanged
      // relies on it being at index 0.
      TextSearchFilterItem noFilter = new TextSearchFilterItem(null);
      _comboBoxFilterTextSearch.Items.Add(noFilter);

      foreach (IInputAssistantCategory category in _categoryModel.Categories)
      {
        TextSearchFilterItem item = new TextSearchFilterItem(category);
        _comboBoxFilterTextSearch.Items.Add(item);

        // A category without a TypeGuidAttribute reports Guid.Empty, like the no-filter entry, so
        // a saved Guid.Empty selects the last such category instead of no filter.
        if (selectedTextSearchFilter == item.CategoryGuid)
        {
          itemToSelect = item;
        }
      }

      // The filter handler searches only when the chosen GUID differs from the saved one, so
      // restoring the saved filter here does not start a search.
      if (itemToSelect != null)
      {
        _comboBoxFilterTextSearch.SelectedItem = itemToSelect;
      }
      else
      {
        _comboBoxFilterTextSearch.SelectedItem = noFilter;
      }

      _tabControl.SelectedIndex = OptionsHelper.SelectedTab;
      // Called directly because assigning an unchanged index raises no SelectedIndexChanged; the
      // handler sets the OK button and documentation for the restored tab.
      OnSelectedTabIndexChanged(null, null);

      // Restores the saved category by name, first match wins; otherwise the first top-level
      // category is selected. Selecting a node runs OnCategoryViewSelectionChanged, which fills
      // the item model.
      if (_categoryView.Model.Sentinel.ChildCount > 0)
      {
        bool bFoundCategory = false;
        foreach (TreeTableViewNode node in _categoryView.Nodes)
        {
          InputAssistantCategoryNode modelNode = _categoryView.GetModelNode(node) as InputAssistantCategoryNode;
          if (modelNode != null)
          {
            if (modelNode.Category.Name == stSelectedCategoryName)
            {
              node.Selected = true;
              node.Focus(0);
              node.EnsureVisible(0);
              bFoundCategory = true;
              break;
            }
          }
        }
        if (!bFoundCategory)
        {
          TreeTableViewNode node = _categoryView.GetViewNode(_categoryView.Model.Sentinel.GetChild(0));
          node.Selected = true;
          node.Focus(0);
        }
      }

      // Runs after the category is restored, because the saved item is looked up in the item model
      // that this selection filled.
      if ((_itemModel.Sentinel.ChildCount > 0) && !String.IsNullOrEmpty(stSelectedItem))
      {
        SelectItem(stSelectedItem);
      }

      IInputAssistantCategory selectedCategory = this.SelectedCategory;
      // For an image-list category UpdateItems runs once more, clearing and refilling the image
      // view, its name table and the scaled-image cache.
      if ((selectedCategory != null) && (selectedCategory is IInputAssistantImageListCategory))
      {
        this.UpdateItems();
      }
    }

    private void SelectItem(string stItemToSelect)
    {
      // FindItemNodePath gives the nodes from the top level down to the named item; every ancestor
      // is expanded before the last node is focused, selected and scrolled into view.
      InputAssistantItemNode[] itemPath = _itemModel.FindItemNodePath(stItemToSelect);
      if (itemPath != null && itemPath.Length != 0)
      {
        for (int i = 0; i < itemPath.Length - 1; i++)
        {
          TreeTableViewNode node = _itemsView.GetViewNode(itemPath[i]);
          Debug.Assert(node != null);
          node.Expand();
        }
        TreeTableViewNode item = _itemsView.GetViewNode(itemPath[itemPath.Length - 1]);
        Debug.Assert(item != null);
        item.Focus(0, true);
        item.Selected = true;
        item.EnsureVisible(0);
      }
      else if (_itemModel.Sentinel.ChildCount > 0)
      {
        // Without a match the first top-level item is selected, and with an empty model the OK
        // button is disabled.
        TreeTableViewNode firstItem = _itemsView.GetViewNode(_itemModel.Sentinel.GetChild(0));
        Debug.Assert(firstItem != null);
        firstItem.Focus(0, true);
        firstItem.Selected = true;
        firstItem.EnsureVisible(0);
      }
      else
      {
        _okButton.Enabled = false;
      }

      // The image view is synced separately by entry text: the matching entry is selected and all
      // others deselected, inside one BeginUpdate/EndUpdate pair.
      if (_itemsViewImages.Visible)
      {
        _itemsViewImages.BeginUpdate();
        foreach (ListViewItem item in _itemsViewImages.Items)
        {
          if (item.Text.Equals(stItemToSelect))
          {
            if (!item.Selected)
            {
              item.Selected = true;
            }
          }
          else
          {
            if (item.Selected)
            {
              item.Selected = false;
            }
          }
        }
        _itemsViewImages.EndUpdate();
      }
    }

    #region Clean up

    protected override void Dispose(bool disposing)
    {
      // OnClosed already disposes components and sets the field to null, so after a normal close
      // this branch does nothing.
      if (disposing) 
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }

      base.Dispose(disposing);

      // The browser control is disposed whether or not disposing is true.
      _documentationView.Dispose();
      _documentationView = null;
    }
    
    protected override void OnClosed(System.EventArgs e)
    {
      // These handlers are detached before the views are cleared and disposed below.
      _itemsView.ColumnClick -= new ColumnClickEventHandler(OnItemsViewColumnClick);
      _itemsView.ColumnRClick -= new MouseEventHandler(OnItemsViewColumnRClick);
      _categoryView.SelectionChanged -= new EventHandler(OnCategoryViewSelectionChanged);
      _tabControl.SelectedIndexChanged -= new EventHandler(OnSelectedTabIndexChanged);

      // save size
      OptionsHelper.DialogSize = this.Size;

      // Column widths are saved while the model and the view still exist.
      _itemModel.SaveColumnWidths();

      // Tab pages are removed from the collection before disposal. Index 0 is always taken,
      // because each RemoveAt shifts the rest down.
      // No page holds the focus then (Mono moves a removed page's focus into the tab control,
      // whose selected page is gone).
      ActiveControl = null;
      while (_tabControl.Controls.Count > 0)
      {
        Control control = _tabControl.Controls[0];
        _tabControl.Controls.RemoveAt(0);
        control.Dispose();
      }

      // The text search model is emptied before its view is cleared and disposed.
      if (_textSearchModel != null)
      {
        _textSearchModel.Clear();
      }
      _textSearchModel = null;
      if (_textSearchView != null)
      {
        _textSearchView.Clear();
        _textSearchView.Dispose();
        _textSearchView = null;
      }


      // Drops the item model's nodes before the item views are cleared.
      _itemModel.SetRootNodes(null);

      // Cached images are scaled copies made by _itemsViewImages_DrawItem and owned by this
      // dialog, so they are disposed here; the original images belong to the items.
      foreach (Image image in _ImageCache.Values)
      {
        image.Dispose();
      }
      _ImageCache.Clear();

      _itemsView.Clear();
      _itemsViewImages.Clear();
      _itemsViewTexts.Clear();
      _categoryView.Clear();

      _imageList1.Dispose();
      _imageList2.Dispose();
      
      _itemsView.Dispose();
      _itemsViewImages.Dispose();
      _itemsViewTexts.Dispose();
      _categoryView.Dispose();

      _itemModel   = null;
      _itemsView   = null;
      _itemsViewImages = null;
      _itemsViewTexts = null;
      _categoryView = null;
      _target      = null;

      _comboBoxFilterTextSearch.Items.Clear();
      _comboBoxFilterTextSearch.Dispose();
      _comboBoxFilterTextSearch = null;

      _incompleteTimer.Dispose();
      _incompleteTimer = null;

      // The category model's nodes are cleared only after every view that shows them has been
      // disposed.
      _categoryModel.ClearRootNodes();
      _categoryModel = null;
      _assistantScope = null;

      _htImageItems.Clear();
      _htTextsItems.Clear();

      if (components != null)
      {
        components.Dispose();
        components = null;
      }

      base.OnClosed(e);
      // The temporary HTML file is removed after base.OnClosed has raised Closed.
      DeleteDocumentationTempFile();
    }

    private void DeleteDocumentationTempFile()
    {
      // Any exception from the existence check or the delete is ignored, so the constructor and
      // closing go on even when the file cannot be removed.
      try
      {
        if (AuthFile.Exists(_stDocumentationTempFile))
          AuthFile.Delete(_stDocumentationTempFile);
      }
      catch 
      {}
    }
    #endregion

    #region Event handlers
    /// <summary>
    /// Scaled copies of item images, keyed by item, created on first paint and reused on later
    /// paints; UpdateItems and OnClosed dispose and clear them.
    /// </summary>
    private Dictionary<IInputAssistantItem6, Image> _ImageCache = new Dictionary<IInputAssistantItem6, Image>();

    private void _incompleteTimer_Tick(object sender, EventArgs e)
    {
      // Polls on each tick; once no libraries remain queued it hides the notice, which restores
      // the tab panel, refreshes the items and stops the timer, so the refresh happens once.
      if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue == 0)
      {
        ShowIncompleteIndication(false);

        this.UpdateItems();

        _incompleteTimer.Enabled =false;
      }
    }

    private void OnComboBoxTextSearchFilterSelectedValueChanged(object sender, EventArgs e)
    {
      // The search runs and the filter is saved only when the chosen category GUID differs from
      // the saved one, which also keeps OnLoad's restore from searching.
      Guid savedSelectionGuid = OptionsHelper.SelectedTextSearchFilter;
      TextSearchFilterItem item = _comboBoxFilterTextSearch.SelectedItem as TextSearchFilterItem;
      if (savedSelectionGuid != item.CategoryGuid)
      {
        this.UpdateTextSearch();
        OptionsHelper.SelectedTextSearchFilter = item.CategoryGuid;
      }
    }

    /// <summary>
    /// True while UpdateItems runs, so the changes it makes to the category filter combo (clearing,
    /// refilling, selecting) do not re-enter OnComboBoxCategoryFilterSelectedValueChanged.
    /// </summary>
    private bool _bInUpdateItems;

    private void OnComboBoxCategoryFilterSelectedValueChanged(object sender, EventArgs e)
    {
      //NOTE SetFlag(ItemFlags.NoRestoreSelection) cannot be used, because no update of the item view is wanted
      if (_bInUpdateItems || _itemModel == null)
        return;

      // The selected item's qualified name is captured before the model is reloaded, and the
      // finally block reselects it by that name even when the filter did not change or the reload
      // threw.
      string stSelectedItem = string.Empty;
      IInputAssistantItem selectedItem = SelectedCategoryViewItem;
      if (selectedItem != null)
        stSelectedItem = selectedItem.QualifiedName;

      try
      {
        _itemsView.BeginUpdate();

        Filter currentFilter = OptionsHelper.GetCategoryFilter(SelectedCategory); 

        CategoryFilterItem item = _comboBoxFilterCategories.SelectedItem as CategoryFilterItem;
        // Only a changed filter is saved, pushed into a variables category and reloaded into the
        // item model.
        if (item.Filter != currentFilter)
        {
          OptionsHelper.SetCategoryFilter(SelectedCategory, item.Filter);

          IVariablesInputAssistantCategory2 cat = SelectedCategory as IVariablesInputAssistantCategory2;

          if (cat != null)
          {
            cat.SetFilter(item.Filter);
          }

          IInputAssistantCategory2 category = this.SelectedCategory as IInputAssistantCategory2;
          bool bStructured = _structuredViewCheckBox.Checked;
          // As in UpdateItems, a category flagged ForceStructuredView gets the structured model
          // even when the box is unchecked.
          if ((category != null) && (!bStructured) && category.GetFlag(CategoryFlags.ForceStructuredView))
          {
            bStructured = true;
          }

          _itemModel.SetCategory(SelectedCategory, bStructured, _assistantScope);
        }
      }
      finally
      {
        if (selectedItem != null)
          SelectItem(stSelectedItem);

        _itemsView.EndUpdate();
      }
    }

    /// <summary>
    /// Entry of the category filter combo: a Filter value with its display text; ToString supplies
    /// the text the combo shows.
    /// </summary>
    public class CategoryFilterItem
    {
      public CategoryFilterItem(Filter filter, string stText)
      {
        _filter = filter;
        _stText = stText;
      }

      public override string ToString()
      {
        return _stText;
      }

      public Filter Filter
      {
        get { return _filter; }
      }

      private string _stText = string.Empty;
      private Filter _filter;
    }

    /// <summary>
    /// Entry of the text search filter combo. A null category means no filter, shown with the
    /// localized None text and identified by Guid.Empty.
    /// </summary>
    public class TextSearchFilterItem
    {
      public TextSearchFilterItem(IInputAssistantCategory category)
      {
        _category = category;
      }

      public override string ToString()
      {
        if (_category == null)
        {
          return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "None");
        }

        return _category.Name;
      }

      public IInputAssistantCategory Category
      {
        get { return _category; }
      }

      /// <summary>
      /// The GUID saved as the text search filter: the category type's TypeGuidAttribute, or
      /// Guid.Empty when there is no category or no attribute.
      /// </summary>
      public Guid CategoryGuid
      {
        get
        {
          if (_category == null)
          {
            return Guid.Empty;
          }

          TypeGuidAttribute tga = TypeGuidAttribute.FromObject(_category);
          if (tga != null)
          {
            return tga.Guid;
          }

          return Guid.Empty;
        }
      }

      private IInputAssistantCategory _category;
    }


    /// <summary>
    /// Reloads the item model for the selected category and shows the view that fits it: the image
    /// list for IInputAssistantImageListCategory, the text list for
    /// IInputAssistantTextListCategory, otherwise the tree.
    /// </summary>
    private void UpdateItems()
    {
      // Does nothing before Initialize, while _itemModel is null.
      if (_itemModel == null)
        return;

      IInputAssistantCategory category = null;
      try
      {
        _bInUpdateItems = true;

        category = this.SelectedCategory;

        // NOTE: _structuredViewCheckBox.Enabled may be false, but the internal value should not be affected
        IInputAssistantCategory2 category2 = category as IInputAssistantCategory2;
        // Structured display follows the check box or is forced by the category flag; the box's
        // Checked value itself is left alone.
        bool force = _structuredViewCheckBox.Checked;
        if ((category2 != null) && (!force) && (category2.GetFlag(CategoryFlags.ForceStructuredView)))
        {
          force = true;
        }

        this.Cursor = Cursors.WaitCursor;
        _itemsView.BeginUpdate();
        // Root lines are shown only in structured display.
        _itemsView.ShowRootLines = force;

        // Stays FILTER_NONE unless the scope combo is shown, so a variables category without scope
        // selection has its filter cleared below.
        Filter currentFilter = Filter.FILTER_NONE;
        IVariablesInputAssistantCategory2 iaCat = category as IVariablesInputAssistantCategory2;

        if ((iaCat != null) && ((IInputAssistantCategory2)iaCat).GetFlag(CategoryFlags.ShowScopeSelection))
        {
          // The scope combo is rebuilt with nine entries, None first. None is selected, then the
          // saved filter for this category if it is among them; the combo's change events are
          // ignored while _bInUpdateItems is set.
          _comboBoxFilterCategories.Items.Clear();
          CategoryFilterItem itNone = new CategoryFilterItem(Filter.FILTER_NONE, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "None"));
          _comboBoxFilterCategories.Items.Add(itNone);
          _comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.FILTER_LOCAL, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LocalVariables")));
          _comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.FILTER_GLOBAL, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GlobalVariables")));
          _comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.FILTER_INPUT, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Inputs")));
          _comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.FILTER_OUTPUT, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Outputs")));
          _comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.FILTER_EXTERN, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Mappings")));
          _comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.FILTER_PARAMETER, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Parameter")));
          _comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.FILTER_CONSTANT, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Constants")));
          _comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.FILTER_ADDRESS, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Address")));
          currentFilter = OptionsHelper.GetCategoryFilter(category);
          _comboBoxFilterCategories.SelectedItem = itNone;

          foreach (CategoryFilterItem item in _comboBoxFilterCategories.Items)
          {
            if (item.Filter == currentFilter)
            {
              _comboBoxFilterCategories.SelectedItem = item;
              break;
            }
          }

          _labelFilterCategories.Visible = true;
          _comboBoxFilterCategories.Visible = true;
        }
        else
        {
          _labelFilterCategories.Visible = false;
          _comboBoxFilterCategories.Visible = false;
        }

        if (iaCat != null)
          iaCat.SetFilter(currentFilter);

        // The model is filled for every category, including image and text lists, whose items are
        // then shown in the list views instead of the tree.
        _itemModel.SetCategory(category, force, _assistantScope);

        if ((category != null) && (category is IInputAssistantImageListCategory))
        {
          _itemsView.Visible = false;
          _itemsViewTexts.Visible = false;
          _itemsViewImages.Visible = true;
          // Refilling the image view discards the old entries, their name table and the scaled
          // images drawn for them.
          _itemsViewImages.Items.Clear();

          foreach (Image image in _ImageCache.Values)
          {
            image.Dispose();
          }
          _ImageCache.Clear();
          _htImageItems.Clear();

          // Both image lists get one placeholder icon on first use and every entry uses index 0;
          // the real pictures are painted in _itemsViewImages_DrawItem because the view is
          // owner-drawn.
          if (_imageList1.Images.Count == 0)
          {
            _imageList1.Images.Add(Bitmap.FromHicon(SystemIcons.Information.Handle));
            _imageList2.Images.Add(Bitmap.FromHicon(SystemIcons.Information.Handle));
          }

          // Each item the category returns must implement IInputAssistantItem6, since the foreach
          // casts to it; a repeated Name makes Hashtable.Add throw.
          foreach (IInputAssistantItem6 item in category.GetItems(false, 0, Guid.Empty))
          {
            _itemsViewImages.Items.Add(item.Name, 0);
            _htImageItems.Add(item.Name, item);
          }
        }
        else if ((category != null) && (category is IInputAssistantTextListCategory))
        {
          _itemsView.Visible = false;
          _itemsViewTexts.Visible = true;
          _itemsViewImages.Visible = false;

          _itemsViewTexts.View = View.Details;
          _itemsViewTexts.GridLines = true;
          _itemsViewTexts.FullRowSelect = true;
          _itemsViewTexts.Columns.Clear();
          // Two columns, 120 and 400 pixels wide: the first shows Origin, the second Name.
          _itemsViewTexts.Columns.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextListID"), 120);
          _itemsViewTexts.Columns.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextListDefault"), 400);

          _itemsViewTexts.Items.Clear();
          _htTextsItems.Clear();
          ListViewItem item_texts;
          string[] str = new string[3];

          foreach (IInputAssistantItem6 item in category.GetItems(false, 0, Guid.Empty))
          {
            str[0] = item.Origin;
            str[1] = item.Name;
            item_texts = new ListViewItem(str);
            _itemsViewTexts.Items.Add(item_texts);            
            // Keyed by Origin, which is the row's Text and is how SelectedCategoryViewItem finds
            // the item again; a repeated Origin makes Add throw.
            _htTextsItems.Add(item.Origin, item);
          }
        }
        else
        {
          _itemsView.Visible = true;
          _itemsViewTexts.Visible = false;
          _itemsViewImages.Visible = false;
        }
      }
      finally
      {
        _itemsView.EndUpdate();
        this.Cursor = Cursors.Default;

        // The namespace box starts disabled for each category; UpdateCheckBoxes enables it once a
        // fitting item is selected.
        _checkBoxInsertWithNamespace.Enabled = false;

        if (category != null)
        {
          // The structured view box is enabled only when the category allows it and does not force
          // structured display, and it is disabled when there is no category.
          bool enableStructuredView = category.EnableStructuredView;
          IInputAssistantCategory2 category2 = category as IInputAssistantCategory2;
          if ((category2 != null) && (category2.GetFlag(CategoryFlags.ForceStructuredView)))
          {
            enableStructuredView = false;
          }
          _structuredViewCheckBox.Enabled = enableStructuredView;
        }
        else
        {
          _structuredViewCheckBox.Enabled = false;
        }

        // Cleared in finally so an exception does not leave the filter handler blocked.
        _bInUpdateItems = false;
      }
    }

    /// <summary>
    /// Writes the given HTML, or an empty page for null, to the temporary file and points the
    /// browser at it.
    /// </summary>
    private void UpdateDocumentation(string stHtml)
    {
      if (stHtml == null)
        stHtml =  "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">" +
                  "<HTML>" +
                  "<BODY>" +
                  "</BODY>" +
                  "</HTML>";

      StreamWriter oStreamWriter = null;
      try
      {
        // Create truncates, so no bytes of a longer earlier page stay after the new end.
        oStreamWriter = new StreamWriter(AuthFile.Create(_stDocumentationTempFile), Encoding.Unicode);
        // The writer uses Encoding.Unicode, so the file is UTF-16 and begins with that encoding's
        // byte order mark.
        oStreamWriter.Write(stHtml);
      }
      finally
      {
        // Closing in finally releases the file even if Write throws; Navigate is reached only
        // after a successful write.
        if (oStreamWriter != null)
          oStreamWriter.Close();
      }

      // The path is the same for every page, so each call reloads the browser.
      _documentationView.Navigate(_stDocumentationTempFile);
    }

    private void ShowIncompleteIndication(bool bShow)
    {
      // Example: a label height of 20 gives an offset of 28, so the panel moves down 28 and
      // shrinks by 28, keeping its bottom edge; hiding uses offset 0 and restores the stored
      // position.
      int nOffset = bShow ? _incompleteLabel.Height + 8 : 0;
      _incompletePictureBox.Visible = bShow;
      _incompleteLabel.Visible = bShow;
      _tabPanel.Location = new Point(_tabPanel.Left, _nOriginalY + nOffset);
      _tabPanel.Height = _nOriginalHeight - nOffset;
    }

    private void Center(ref Rectangle rToAdjust, ref Rectangle rect)
    {
      // Integer division is used. Example: rect (0, 0, 100, 60) and a 40 x 20 rectangle give
      // center (50, 30) and result (30, 20, 40, 20). rect is passed by ref but not changed.
      Point center = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
      Rectangle centered = new Rectangle(center.X - rToAdjust.Width / 2, center.Y - rToAdjust.Height / 2, rToAdjust.Width, rToAdjust.Height);
      rToAdjust = centered;
    }

  
    private void ExpandItems(TreeTableViewNode node, ref TreeTableViewNode nodeToSelect)
    {
      // Depth-first walk that starts at the top level when node is null: non-selectable nodes are
      // expanded and searched, and the first selectable node met is stored in nodeToSelect, which
      // later matches do not overwrite.
      TreeTableViewNodeCollection nodes = node == null ? _itemsView.Nodes : node.Nodes;
      Debug.Assert(nodes != null);
      foreach (TreeTableViewNode subNode in nodes)
      {
        InputAssistantItemNode modelNode = _itemsView.GetModelNode(subNode) as InputAssistantItemNode;
        if (modelNode != null && modelNode.Item != null)
        {
          if (modelNode.Item.Selectable)
          {
            if (nodeToSelect == null)
            {
              nodeToSelect = subNode;
            }
          }
          else
          {
            subNode.Expand();
            ExpandItems(subNode, ref nodeToSelect);
          }
        }
      }
    }

    private IInputAssistantCategory SelectedCategory
    {
      get
      {
        // The first selected category node wins; with none selected and a target offering exactly
        // one category, that category is used, otherwise null.
        if (_categoryView.SelectedNodes.Count > 0)
        {
          TreeTableViewNode node = _categoryView.SelectedNodes[0];

          InputAssistantCategoryNode modelNode = _categoryView.GetModelNode(node) as InputAssistantCategoryNode;
          if (modelNode != null)
          {
            return modelNode.Category;
          }
        }

        if (_target != null)
        {
          IInputAssistantCategory[] categories = _target.GetInputAssistantCategories();
          if (categories != null && categories.Length == 1)
          {
            return categories[0];
          }
        }

        return null;
      }
    }

    private IInputAssistantItem SelectedCategoryViewItem
    {
      get
      {
        // Only visible list views are consulted, the image view first, then the text view, then
        // the tree; list entries are mapped back to items by their displayed text through the
        // tables UpdateItems filled.
        if (_itemsViewImages.Visible && _itemsViewImages.SelectedItems.Count > 0)
        {
          return _htImageItems[_itemsViewImages.SelectedItems[0].Text] as IInputAssistantItem6;
        }

        if (_itemsViewTexts.Visible && _itemsViewTexts.SelectedItems.Count > 0)
        {
          string stSelectedNodeID = _itemsViewTexts.SelectedItems[0].Text;   
          return _htTextsItems[stSelectedNodeID] as IInputAssistantItem6;
        }

        if (_itemsView.SelectedNodes.Count > 0)
        {
          TreeTableViewNode node = _itemsView.SelectedNodes[0];

          InputAssistantItemNode modelNode = _itemsView.GetModelNode(node) as InputAssistantItemNode;
          if (modelNode != null)
          {
            return modelNode.Item;
          }
        }

        return null;
      }
    }
    
    private IInputAssistantItem SelectedTextSearchItem
    {
      get
      {
        // Null when nothing is selected or the first selected node's model node is not a
        // TextSearchItemNode.
        TreeTableViewNode node = (_textSearchView.SelectedNodes.Count > 0) ? _textSearchView.SelectedNodes[0] : null;

        TextSearchItemNode modelNode = _textSearchView.GetModelNode(node) as TextSearchItemNode;
        if (modelNode == null)
        {
          return null;
        }
        else
        {
          return modelNode.Item;
        }
      }
    }    

    private TextSearchItemNode SelectedTextSearchNode
    {
      get
      {
        // Same lookup as SelectedTextSearchItem, but it returns the node so callers can read the
        // result's category.
        TreeTableViewNode node = (_textSearchView.SelectedNodes.Count > 0) ? _textSearchView.SelectedNodes[0] : null;

        TextSearchItemNode modelNode = _textSearchView.GetModelNode(node) as TextSearchItemNode;
        if (modelNode == null)
        {
          return null;
        }
        else
        {
          return modelNode;
        }
      }
    } 

    #region Formatter
    private ISignature GetCallingSignatures(IInputAssistantItem item, out IPreCompileContext pcc, out bool bIsCallable)
    {
      // bIsCallable starts true and is cleared only when a signature was found but is not
      // callable; for other item kinds the result is null with pcc null, and callers test the
      // signature first.
      bIsCallable = true;
      pcc = null;
      if (item is ISignatureInputAssistantItem)
      {
        pcc = (item as ISignatureInputAssistantItem).PreCompileContext;
        ISignature sign = (item as ISignatureInputAssistantItem).Signature;
        if (!IsSignatureCallable(pcc, sign))
        {
          bIsCallable = false;
        }
        return sign;
      }
      else if (item is IVariableInputAssistantItem)
      {
        // A variable's signature is the one of its type, found through pointer, reference and
        // array layers by FindSignature.
        pcc = (item as IVariableInputAssistantItem).PreCompileContext;
        IVariable variable = (item as IVariableInputAssistantItem).Variable;
        IType type = (variable != null ? variable.Type : null);

        ISignature sign = FindSignature(pcc, type);
        if (!IsSignatureCallable(pcc, sign))
        {
          bIsCallable = false;
        }
        return sign;
      }
      else if (item is AccessInputAssistantItem)
      {
        pcc = (item as AccessInputAssistantItem).PreCompileContext;
        IType baseType = (item as AccessInputAssistantItem).BaseType;
        // An access item yields a signature only when its base type is user-defined.
        if (baseType.Class == TypeClass.Userdef)
        {
          ISignature sign = (pcc != null && baseType != null) ? FindSignature(pcc, baseType) : null;
          if (!IsSignatureCallable(pcc, sign))
          {
            bIsCallable = false;
          }
          return sign;
        }
      }
      return null;
    }

    public static ISignature FindSignature(IPreCompileContext pcc, IType type)
    {
      // Pointer, reference and array types recurse into their base while it is a pointer, array or
      // user-defined type; a user-defined type is looked up globally by its qualified name
      // expression. Example: an array of pointers to a user-defined type resolves via Array,
      // Pointer, Userdef. Any other type class yields null.
      switch (type.Class)
      {
        case TypeClass.Userdef:
          IUserdefType2 udfType = type as IUserdefType2;
          udfType.ToString();
          // A new precompile scope is created for the lookup; without IPrecompileScope2, or with
          // an unqualified name expression, the result is null.
          IPrecompileScope2 scope = pcc.CreatePrecompileScope(Guid.Empty) as IPrecompileScope2;
          if (scope == null)
          {
            return null;
          }
          if (!(udfType.NameExpression is IQualifiedNameExpression))
          {
            return null;
          }
          return scope.FindSignatureGlobal(udfType.NameExpression as IExpression);
        case TypeClass.Pointer:
          IPointerType pType = type as IPointerType;
          if ((pType.Base.Class == TypeClass.Pointer) || (pType.Base.Class == TypeClass.Array) || (pType.Base.Class == TypeClass.Userdef))
          {
            return FindSignature(pcc, pType.Base);
          }
          return null;

        case TypeClass.Reference:
          IReferenceType rType = type as IReferenceType;
          if ((rType.Base.Class == TypeClass.Pointer) || (rType.Base.Class == TypeClass.Array) || (rType.Base.Class == TypeClass.Userdef))
          {
            return FindSignature(pcc, rType.Base);
          }
          return null;

        case TypeClass.Array:
          IArrayType aType = type as IArrayType;
          if ((aType.Base.Class == TypeClass.Pointer) || (aType.Base.Class == TypeClass.Array) || (aType.Base.Class == TypeClass.Userdef))
          {
            return FindSignature(pcc, aType.Base);
          }
          return null;
      }
      return null;
    }

    private bool IsSignatureCallable(IPreCompileContext pcc, ISignature signature)
    {
      if (signature != null)
      {
        // Actions, functions, function blocks, programs and methods count as callable. A struct
        // counts only when flagged MethodHidden and its single variable has a user-defined type
        // that resolves to exactly one signature, a function block. A null signature and every
        // other POU type are not callable.
        switch (signature.POUType)
        {
          case Operator.Action:
          case Operator.Function:
          case Operator.FunctionBlock:
          case Operator.Program:
          case Operator.Method:
            return true;
          case Operator.Struct:
            if (signature.GetFlag(SignatureFlag.MethodHidden))
            {
              IVariable[] oVariables = signature.All;
              if ((oVariables != null) && (oVariables.Length == 1) && (oVariables[0].Type != null) && (oVariables[0].Type.Class == TypeClass.Userdef))
              {
                ISignature[] fbs = pcc.FindSignature(oVariables[0].Type.ToString());
                if ((fbs == null) || (fbs.Length != 1))
                  return false;    // should not happen, but will, if the IL editor is active while the library manager is edited!
                if (fbs[0].POUType == Operator.FunctionBlock)
                  return true;
              }
            }
            return false;
          default:
            break;
        }
      }
      return false;
    }

    private ISignature SelectSignature(IPreCompileContext pcc, ISignature[] signatures, InputAssistantScope assistantScope)
    {
      // Null or empty gives null, a single signature is returned directly, and several open
      // SelectPrototypeDialog modally; cancelling it gives null.
      if (signatures != null)
      {
        switch (signatures.Length)
        {
          case 0:
            return null;
          case 1:
            return signatures[0];
          default:
            SelectPrototypeDialog dlg = new SelectPrototypeDialog();
            dlg.Initialize(pcc, signatures, assistantScope);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
              return dlg.SelectedSignature;
            }
            return null;
        }
      }
      return null;
    }

    private ISignature FindFBInitSignature(ISignature signFB, IPreCompileContext pcc)
    {
      // Needs both arguments and an ISignature2; returns the first method, among those the
      // language model reports for the block in the context's application, whose name is exactly
      // FB_INIT, matched case-sensitively, else null.
      if ((signFB != null) && (pcc != null))
      {
        if (signFB is ISignature2)
        {
          foreach (ISignature sig in APEnvironment.LanguageModelMgr.GetAllMethods(signFB as ISignature2, pcc.ApplicationGuid))
          {
            if (sig.Name == "FB_INIT")
            {
              return sig;
            }
          }
        }
      }
      return null;
    }

    private bool InsertIntoTarget()
    {
      IInputAssistantItem item = null;
      // The item comes from the category views on the categories tab and from the result tree on
      // the text search tab.
      if (_tabControl.SelectedIndex == OptionsHelper.nTABINDEX_CATEGORIES)
      {
        item = this.SelectedCategoryViewItem;
      }
      else
      {
        item = this.SelectedTextSearchItem;
      }
      // Returns false for no item or a non-selectable one; callers then keep the dialog open.
      if ((item != null) && item.Selectable)
      {
        string Formatterstring = string.Empty;

        //no symbol-info in declaration
        if (InDeclaration)
        {
          if (item is ISignatureInputAssistantItem)
          {
            ISignatureInputAssistantItem ficItem = (item as ISignatureInputAssistantItem);
            
            ISignature sig = ficItem.Signature;
            // In a declaration editor a function block whose FB_INIT has more than two inputs gets
            // them formatted by FBInitArgumentsFormatter. Example: three inputs produce a string,
            // two produce none.
            if (sig != null && sig.POUType == Operator.FunctionBlock)
            {
              ISignature sigFBInit = FindFBInitSignature(sig, ficItem.PreCompileContext);
              if (sigFBInit != null)
              {
                if (sigFBInit.Inputs.Length > 2)
                {
                  Formatterstring = FBInitArgumentsFormatter.FormatString(sigFBInit);
                }
              }
            }
          }
        }

        IInputAssistantCategory category = this.SelectedCategory;
        // True for image-list categories, whose entries are never given argument text.
        bool bIsTextListCategory = (category != null) && (category is IInputAssistantImageListCategory);
        
        if (_argumentsCheckBox.Enabled && _argumentsCheckBox.Checked && !bIsTextListCategory)
        {
          IInputAssistantArgumentsFormatter formatter = null;
          IPreCompileContext pcc;
          bool bIsCallable = false;
          ISignature sign = GetCallingSignatures(item, out pcc, out bIsCallable);
          // With the arguments box enabled and checked, an item without a calling signature is not
          // inserted at all: the method returns false.
          if (sign != null)
          {
            // don't format properties
            if (!sign.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
            {

              // if class instance -> get signature of init-method
              if (sign.GetFlag(SignatureFlag.MethodHidden))
              {
                // The struct's only variable is resolved; when its user-defined type names exactly
                // one function block, that block's signature replaces the struct's, so the
                // function block formatter gets its inputs.
                IVariable[] oVariables = sign.All;
                if ((oVariables != null) && (oVariables.Length == 1) && (oVariables[0].Type != null) && (oVariables[0].Type.Class == TypeClass.Userdef))
                {
                  ISignature[] fbs = pcc.FindSignature(oVariables[0].Type.ToString());
                  if ((fbs != null) && (fbs.Length == 1) && (fbs[0].POUType == Operator.FunctionBlock))    // should not happen, but will, if the IL editor is active while the library manager is edited!
                  {
                    sign = fbs[0];
                  }
                }
              }

              // The formatter is taken from the target by POU type; structs share the function
              // block formatter and other types get none, leaving only any FB_INIT text.
              switch (sign.POUType)
              {
                case Operator.Program:
                  formatter = _target.ProgramArgumentsFormatter;
                  break;

                case Operator.FunctionBlock:
                case Operator.Struct:
                  formatter = _target.FunctionBlockArgumentsFormatter;
                  break;

                case Operator.Function:
                  formatter = _target.FunctionArgumentsFormatter;
                  break;

                case Operator.Action:
                  formatter = _target.ActionArgumentsFormatter;
                  break;

                case Operator.Method:
                  formatter = _target.MethodArgumentsFormatter;
                  break;
              }

              if (formatter != null)   // if function element or program call formatter are located in the target
              {
                // Appended, so in a declaration any FB_INIT text comes first.
                Formatterstring += formatter.FormatString(sign);  // format arguments
              }
            }
          }
          else 
          {
            return false;
          }
        }

        string itemID = item.QualifiedName;
        IInputAssistantItem5 itExt = item as IInputAssistantItem5;
        // Example: QualifiedName GVL.x with GVLPrefix GVL becomes x when the namespace box is
        // enabled but unchecked and the item is a global variable list entry not forced to full
        // scope.
        if (_checkBoxInsertWithNamespace.Enabled && (itExt != null) && (!_checkBoxInsertWithNamespace.Checked) && (itExt.GetFlag(ItemFlags.GlobalVariableList)) && (!itExt.GetFlag(ItemFlags.ForceFullScope)))
          itemID = itemID.Replace(itExt.GVLPrefix + ".", "");

        if (itExt != null)
        {
          // The namespace is prefixed when the box is enabled and checked, or when it is disabled
          // and the item forces full scope. Example: namespace Lib and GVL.x give Lib.GVL.x; an ID
          // already starting with Lib. is kept.
          if ((_checkBoxInsertWithNamespace.Enabled && _checkBoxInsertWithNamespace.Checked) || ((!_checkBoxInsertWithNamespace.Enabled) && (itExt.GetFlag(ItemFlags.ForceFullScope))))
          {
            string ns = itExt.Namespace;
            if ((!String.IsNullOrEmpty(ns)) && (!itemID.StartsWith(ns + ".")))
            {
              itemID = ns + "." + itemID;
            }
          }
        }

        try
        {
          // Targets with IInputAssistantTarget3 receive name, argument text and category
          // separately when the category is IInputAssistantCategory2, and IInputAssistantTarget4
          // also gets the item; the other cases each pass one string.
          if ((_target is IInputAssistantTarget3) && (SelectedCategory is IInputAssistantCategory2))
          {
            IInputAssistantTarget4 target4 = _target as IInputAssistantTarget4;
            if (target4 != null)
            {
              target4.InputAssistantCompleted(itemID, Formatterstring, SelectedCategory as IInputAssistantCategory2, item);
            }
            else
            {
              (_target as IInputAssistantTarget3).InputAssistantCompleted(itemID, Formatterstring, SelectedCategory as IInputAssistantCategory2);
            }
          }
          else if (SelectedCategory is IInputAssistantImageDefaultCategory)
          {
            _target.InputAssistantCompleted("<default>");
          }
          else if (SelectedCategory is IInputAssistantImageListCategory)
          {
            // Image-list entries are inserted as category name, a dot and the entry name; on the
            // text search tab the result's own category name is used when it has one.
            if ((_tabControl.SelectedIndex == OptionsHelper.nTABINDEX_TEXTSEARCH) && (SelectedTextSearchNode.Category != null))
            {
              IInputAssistantCategory textSearchCategory = SelectedTextSearchNode.Category;
              _target.InputAssistantCompleted(textSearchCategory.Name + "." + itemID);
            }
            else
            {
              _target.InputAssistantCompleted(SelectedCategory.Name + "." + itemID);
            }
          }
          else if (SelectedCategory is IInputAssistantTextListCategory)
          {
            IInputAssistantItem3 item_package = item as IInputAssistantItem3;
            // Text-list entries put the item's Origin after the category name instead of the
            // qualified name.
            if ((_tabControl.SelectedIndex == OptionsHelper.nTABINDEX_TEXTSEARCH) && (SelectedTextSearchNode.Category != null))
            {
              IInputAssistantCategory textSearchCategory = SelectedTextSearchNode.Category;
              _target.InputAssistantCompleted(textSearchCategory.Name + "." + item_package.Origin);
            }
            else
            {
              _target.InputAssistantCompleted(SelectedCategory.Name + "." + item_package.Origin);
            }
          }
          else
          {
            // Plain case: the identifier followed directly by any argument text.
            _target.InputAssistantCompleted(itemID + Formatterstring);
          }
        }
        catch
        {
          // no targets? - that's ok.
        }
        // True is returned even when the target call threw, so the dialog still closes.
        return true;
      }
      return false;
    }

    #endregion
    #endregion

    /// <summary>
    /// Builds and lays out the controls from the form's resources and attaches their event
    /// handlers; the timer is set to tick every 1000 ms.
    /// </summary>
    private void InitializeComponent()
		{
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputAssistantDialog));
      this._incompleteTimer = new System.Windows.Forms.Timer(this.components);
      this._contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
      this._viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this._largeIconsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this._smallIconsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this._imageList2 = new System.Windows.Forms.ImageList(this.components);
      this._imageList1 = new System.Windows.Forms.ImageList(this.components);
      this._documentationViewPanel = new System.Windows.Forms.Panel();
      this._documentationView = new System.Windows.Forms.WebBrowser();
      this._documentationLabel = new System.Windows.Forms.Label();
      this._showDocumentationCheckBox = new System.Windows.Forms.CheckBox();
      this._tabPanel = new System.Windows.Forms.Panel();
      this._tabControl = new System.Windows.Forms.TabControl();
      this._tabPageTextSearch = new System.Windows.Forms.TabPage();
      this._labelFilterTextSearch = new System.Windows.Forms.Label();
      this._comboBoxFilterTextSearch = new System.Windows.Forms.ComboBox();
      this._textSearchView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
      this._resultLabelTextSearch = new System.Windows.Forms.Label();
      this._findWhatTextBox = new System.Windows.Forms.TextBox();
      this._tabPageCategories = new System.Windows.Forms.TabPage();
      this._itemsViewTexts = new System.Windows.Forms.ListView();
      this._labelFilterCategories = new System.Windows.Forms.Label();
      this._comboBoxFilterCategories = new System.Windows.Forms.ComboBox();
      this._structuredViewCheckBox = new System.Windows.Forms.CheckBox();
      this._itemsView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
      this._categoryView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
      this._itemsViewImages = new System.Windows.Forms.ListView();
      this._checkBoxInsertWithNamespace = new System.Windows.Forms.CheckBox();
      this._argumentsCheckBox = new System.Windows.Forms.CheckBox();
      this._incompletePictureBox = new System.Windows.Forms.PictureBox();
      this._incompleteLabel = new System.Windows.Forms.Label();
      this._cancelButton = new System.Windows.Forms.Button();
      this._okButton = new System.Windows.Forms.Button();
      this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this._contextMenuStrip1.SuspendLayout();
      this._documentationViewPanel.SuspendLayout();
      this._tabPanel.SuspendLayout();
      this._tabControl.SuspendLayout();
      this._tabPageTextSearch.SuspendLayout();
      this._tabPageCategories.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._incompletePictureBox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // _incompleteTimer
      // 
      this._incompleteTimer.Interval = 1000;
      this._incompleteTimer.Tick += new System.EventHandler(this._incompleteTimer_Tick);
      // 
      // _contextMenuStrip1
      // 
      this._contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._viewToolStripMenuItem});
      this._contextMenuStrip1.Name = "_contextMenuStrip1";
      resources.ApplyResources(this._contextMenuStrip1, "_contextMenuStrip1");
      // 
      // _viewToolStripMenuItem
      // 
      this._viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._largeIconsToolStripMenuItem,
            this._smallIconsToolStripMenuItem});
      this._viewToolStripMenuItem.Name = "_viewToolStripMenuItem";
      resources.ApplyResources(this._viewToolStripMenuItem, "_viewToolStripMenuItem");
      // 
      // _largeIconsToolStripMenuItem
      // 
      this._largeIconsToolStripMenuItem.Name = "_largeIconsToolStripMenuItem";
      resources.ApplyResources(this._largeIconsToolStripMenuItem, "_largeIconsToolStripMenuItem");
      this._largeIconsToolStripMenuItem.Click += new System.EventHandler(this.largeIconsToolStripMenuItem_Click);
      // 
      // _smallIconsToolStripMenuItem
      // 
      this._smallIconsToolStripMenuItem.Name = "_smallIconsToolStripMenuItem";
      resources.ApplyResources(this._smallIconsToolStripMenuItem, "_smallIconsToolStripMenuItem");
      this._smallIconsToolStripMenuItem.Click += new System.EventHandler(this.smallIconsToolStripMenuItem_Click);
      // 
      // _imageList2
      // 
      this._imageList2.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
      resources.ApplyResources(this._imageList2, "_imageList2");
      this._imageList2.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // _imageList1
      // 
      this._imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
      resources.ApplyResources(this._imageList1, "_imageList1");
      this._imageList1.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // _documentationViewPanel
      // 
      resources.ApplyResources(this._documentationViewPanel, "_documentationViewPanel");
      this._documentationViewPanel.BorderStyle = BorderStyle.FixedSingle;
      this._documentationViewPanel.Controls.Add(this._documentationView);
      this._documentationViewPanel.Name = "_documentationViewPanel";
      // 
      // _documentationView
      // 
      this._documentationView.AllowWebBrowserDrop = false;
      resources.ApplyResources(this._documentationView, "_documentationView");
      this._documentationView.IsWebBrowserContextMenuEnabled = false;
      this._documentationView.Name = "_documentationView";
      this._documentationView.ScriptErrorsSuppressed = true;
      this._documentationView.TabStop = false;
      this._documentationView.WebBrowserShortcutsEnabled = false;
      // 
      // _documentationLabel
      // 
      resources.ApplyResources(this._documentationLabel, "_documentationLabel");
      this._documentationLabel.Name = "_documentationLabel";
      // 
      // _showDocumentationCheckBox
      // 
      resources.ApplyResources(this._showDocumentationCheckBox, "_showDocumentationCheckBox");
      this._showDocumentationCheckBox.Name = "_showDocumentationCheckBox";
      this._showDocumentationCheckBox.CheckedChanged += new System.EventHandler(this.OnShowDocumentationCheckBoxCheckedChanged);
      // 
      // _tabPanel
      // 
      resources.ApplyResources(this._tabPanel, "_tabPanel");
      this._tabPanel.Controls.Add(this._tabControl);
      this._tabPanel.Name = "_tabPanel";
      // 
      // _tabControl
      // 
      this._tabControl.Controls.Add(this._tabPageTextSearch);
      this._tabControl.Controls.Add(this._tabPageCategories);
      resources.ApplyResources(this._tabControl, "_tabControl");
      this._tabControl.Name = "_tabControl";
      this._tabControl.SelectedIndex = 0;
      this._tabControl.SelectedIndexChanged += new System.EventHandler(this.OnSelectedTabIndexChanged);
      // 
      // _tabPageTextSearch
      // 
      this._tabPageTextSearch.Controls.Add(this._labelFilterTextSearch);
      this._tabPageTextSearch.Controls.Add(this._comboBoxFilterTextSearch);
      this._tabPageTextSearch.Controls.Add(this._textSearchView);
      this._tabPageTextSearch.Controls.Add(this._resultLabelTextSearch);
      this._tabPageTextSearch.Controls.Add(this._findWhatTextBox);
      resources.ApplyResources(this._tabPageTextSearch, "_tabPageTextSearch");
      this._tabPageTextSearch.Name = "_tabPageTextSearch";
      this._tabPageTextSearch.UseVisualStyleBackColor = true;
      // 
      // _labelFilterTextSearch
      // 
      resources.ApplyResources(this._labelFilterTextSearch, "_labelFilterTextSearch");
      this._labelFilterTextSearch.AutoEllipsis = true;
      this._labelFilterTextSearch.Name = "_labelFilterTextSearch";
      // 
      // _comboBoxFilterTextSearch
      // 
      resources.ApplyResources(this._comboBoxFilterTextSearch, "_comboBoxFilterTextSearch");
      this._comboBoxFilterTextSearch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._comboBoxFilterTextSearch.ForeColor = System.Drawing.SystemColors.WindowFrame;
      this._comboBoxFilterTextSearch.FormattingEnabled = true;
      this._comboBoxFilterTextSearch.Name = "_comboBoxFilterTextSearch";
      this._comboBoxFilterTextSearch.SelectedValueChanged += new System.EventHandler(this.OnComboBoxTextSearchFilterSelectedValueChanged);
      // 
      // _textSearchView
      // 
      this._textSearchView.AllowColumnReorder = false;
      resources.ApplyResources(this._textSearchView, "_textSearchView");
      this._textSearchView.AutoRestoreSelection = false;
      this._textSearchView.BackColor = System.Drawing.SystemColors.Window;
      this._textSearchView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._textSearchView.DoNotShrinkColumnsAutomatically = false;
      this._textSearchView.ForceFocusOnClick = false;
      this._textSearchView.GridLines = false;
      this._textSearchView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this._textSearchView.HideSelection = false;
      this._textSearchView.ImmediateEdit = false;
      this._textSearchView.Indent = 20;
      this._textSearchView.KeepColumnWidthsAdjusted = false;
      this._textSearchView.Model = null;
      this._textSearchView.MultiSelect = false;
      this._textSearchView.Name = "_textSearchView";
      this._textSearchView.NoSearchStrings = false;
      this._textSearchView.OnlyWhenFocused = false;
      this._textSearchView.OpenEditOnDblClk = false;
      this._textSearchView.ReadOnly = false;
      this._textSearchView.Scrollable = true;
      this._textSearchView.ShowLines = true;
      this._textSearchView.ShowPlusMinus = true;
      this._textSearchView.ShowRootLines = false;
      this._textSearchView.ToggleOnDblClk = false;
      this._textSearchView.SelectionChanged += new System.EventHandler(this.OnResultViewSelectionChanged);
      this._textSearchView.DoubleClick += new System.EventHandler(this.OnResultViewDoubleClick);
      // 
      // _resultLabelTextSearch
      // 
      resources.ApplyResources(this._resultLabelTextSearch, "_resultLabelTextSearch");
      this._resultLabelTextSearch.Name = "_resultLabelTextSearch";
      // 
      // _findWhatTextBox
      // 
      resources.ApplyResources(this._findWhatTextBox, "_findWhatTextBox");
      this._findWhatTextBox.Name = "_findWhatTextBox";
      this._findWhatTextBox.TextChanged += new System.EventHandler(this.OnFindWhatTextBox_TextChanged);
      // 
      // _tabPageCategories
      // 
      this._tabPageCategories.Controls.Add(this._itemsViewTexts);
      this._tabPageCategories.Controls.Add(this._labelFilterCategories);
      this._tabPageCategories.Controls.Add(this._comboBoxFilterCategories);
      this._tabPageCategories.Controls.Add(this._structuredViewCheckBox);
      this._tabPageCategories.Controls.Add(this._itemsView);
      this._tabPageCategories.Controls.Add(this._categoryView);
      this._tabPageCategories.Controls.Add(this._itemsViewImages);
      resources.ApplyResources(this._tabPageCategories, "_tabPageCategories");
      this._tabPageCategories.Name = "_tabPageCategories";
      this._tabPageCategories.UseVisualStyleBackColor = true;
      // 
      // _itemsViewTexts
      // 
      resources.ApplyResources(this._itemsViewTexts, "_itemsViewTexts");
      this._itemsViewTexts.GridLines = true;
      this._itemsViewTexts.MultiSelect = false;
      this._itemsViewTexts.Name = "_itemsViewTexts";
      this._itemsViewTexts.UseCompatibleStateImageBehavior = false;
      this._itemsViewTexts.View = System.Windows.Forms.View.Details;
      this._itemsViewTexts.SelectedIndexChanged += new System.EventHandler(this.OnItemsViewSelectionChanged);
      this._itemsViewTexts.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._itemsViewTexts_MouseDoubleClick);
      // 
      // _labelFilterCategories
      // 
      resources.ApplyResources(this._labelFilterCategories, "_labelFilterCategories");
      this._labelFilterCategories.Name = "_labelFilterCategories";
      // 
      // _comboBoxFilterCategories
      // 
      resources.ApplyResources(this._comboBoxFilterCategories, "_comboBoxFilterCategories");
      this._comboBoxFilterCategories.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._comboBoxFilterCategories.ForeColor = System.Drawing.SystemColors.WindowFrame;
      this._comboBoxFilterCategories.FormattingEnabled = true;
      this._comboBoxFilterCategories.Name = "_comboBoxFilterCategories";
      this._comboBoxFilterCategories.SelectedValueChanged += new System.EventHandler(this.OnComboBoxCategoryFilterSelectedValueChanged);
      // 
      // _structuredViewCheckBox
      // 
      resources.ApplyResources(this._structuredViewCheckBox, "_structuredViewCheckBox");
      this._structuredViewCheckBox.Name = "_structuredViewCheckBox";
      this._structuredViewCheckBox.CheckedChanged += new System.EventHandler(this.OnStructuredViewCheckBoxCheckedChanged);
      // 
      // _itemsView
      // 
      this._itemsView.AllowColumnReorder = false;
      resources.ApplyResources(this._itemsView, "_itemsView");
      this._itemsView.AutoRestoreSelection = false;
      this._itemsView.BackColor = System.Drawing.SystemColors.Window;
      this._itemsView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._itemsView.DoNotShrinkColumnsAutomatically = false;
      this._itemsView.ForceFocusOnClick = false;
      this._itemsView.GridLines = false;
      this._itemsView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
      this._itemsView.HideSelection = false;
      this._itemsView.ImmediateEdit = false;
      this._itemsView.Indent = 20;
      this._itemsView.KeepColumnWidthsAdjusted = false;
      this._itemsView.Model = null;
      this._itemsView.MultiSelect = false;
      this._itemsView.Name = "_itemsView";
      this._itemsView.NoSearchStrings = false;
      this._itemsView.OnlyWhenFocused = false;
      this._itemsView.OpenEditOnDblClk = false;
      this._itemsView.ReadOnly = false;
      this._itemsView.Scrollable = true;
      this._itemsView.ShowLines = true;
      this._itemsView.ShowPlusMinus = true;
      this._itemsView.ShowRootLines = true;
      this._itemsView.ToggleOnDblClk = false;
      this._itemsView.SelectionChanged += new System.EventHandler(this.OnItemsViewSelectionChanged);
      this._itemsView.DoubleClick += new System.EventHandler(this.OnItemsViewDoubleClick);
      // 
      // _categoryView
      // 
      this._categoryView.AllowColumnReorder = false;
      this._categoryView.AutoRestoreSelection = false;
      this._categoryView.BackColor = System.Drawing.SystemColors.Window;
      this._categoryView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._categoryView.DoNotShrinkColumnsAutomatically = false;
      this._categoryView.ForceFocusOnClick = false;
      this._categoryView.GridLines = false;
      this._categoryView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this._categoryView.HideSelection = false;
      this._categoryView.ImmediateEdit = false;
      this._categoryView.Indent = 20;
      this._categoryView.KeepColumnWidthsAdjusted = true;
      resources.ApplyResources(this._categoryView, "_categoryView");
      this._categoryView.Model = null;
      this._categoryView.MultiSelect = false;
      this._categoryView.Name = "_categoryView";
      this._categoryView.NoSearchStrings = false;
      this._categoryView.OnlyWhenFocused = false;
      this._categoryView.OpenEditOnDblClk = false;
      this._categoryView.ReadOnly = false;
      this._categoryView.Scrollable = true;
      this._categoryView.ShowLines = false;
      this._categoryView.ShowPlusMinus = false;
      this._categoryView.ShowRootLines = false;
      this._categoryView.ToggleOnDblClk = false;
      this._categoryView.SelectionChanged += new System.EventHandler(this.OnCategoryViewSelectionChanged);
      // 
      // _itemsViewImages
      // 
      resources.ApplyResources(this._itemsViewImages, "_itemsViewImages");
      this._itemsViewImages.ContextMenuStrip = this._contextMenuStrip1;
      this._itemsViewImages.LargeImageList = this._imageList2;
      this._itemsViewImages.MultiSelect = false;
      this._itemsViewImages.Name = "_itemsViewImages";
      this._itemsViewImages.OwnerDraw = true;
      this._itemsViewImages.SmallImageList = this._imageList1;
      this._itemsViewImages.UseCompatibleStateImageBehavior = false;
      this._itemsViewImages.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this._itemsViewImages_DrawItem);
      this._itemsViewImages.SelectedIndexChanged += new System.EventHandler(this.OnItemsViewSelectionChanged);
      this._itemsViewImages.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._itemsViewImages_MouseDoubleClick);
      // 
      // _checkBoxInsertWithNamespace
      // 
      this._checkBoxInsertWithNamespace.AllowDrop = true;
      resources.ApplyResources(this._checkBoxInsertWithNamespace, "_checkBoxInsertWithNamespace");
      this._checkBoxInsertWithNamespace.Name = "_checkBoxInsertWithNamespace";
      this._checkBoxInsertWithNamespace.CheckedChanged += new System.EventHandler(this.OnInsertWithNamespaceCheckedChanged);
      // 
      // _argumentsCheckBox
      // 
      resources.ApplyResources(this._argumentsCheckBox, "_argumentsCheckBox");
      this._argumentsCheckBox.Name = "_argumentsCheckBox";
      this._argumentsCheckBox.CheckedChanged += new System.EventHandler(this.OnArgumentsCheckBoxCheckedChanged);
      // 
      // _incompletePictureBox
      // 
      resources.ApplyResources(this._incompletePictureBox, "_incompletePictureBox");
      this._incompletePictureBox.Name = "_incompletePictureBox";
      this._incompletePictureBox.TabStop = false;
      // 
      // _incompleteLabel
      // 
      resources.ApplyResources(this._incompleteLabel, "_incompleteLabel");
      this._incompleteLabel.BackColor = System.Drawing.SystemColors.Info;
      this._incompleteLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._incompleteLabel.Name = "_incompleteLabel";
      // 
      // _cancelButton
      // 
      resources.ApplyResources(this._cancelButton, "_cancelButton");
      this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._cancelButton.Name = "_cancelButton";
      // 
      // _okButton
      // 
      resources.ApplyResources(this._okButton, "_okButton");
      this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this._okButton.Name = "_okButton";
      this._okButton.Click += new System.EventHandler(this.OnOkButtonClick);
      // 
      // _errorProvider
      // 
      this._errorProvider.ContainerControl = this;
      // 
      // InputAssistantDialog
      // 
      this.AcceptButton = this._okButton;
      resources.ApplyResources(this, "$this");
      this.CancelButton = this._cancelButton;
      this.Controls.Add(this._tabPanel);
      this.Controls.Add(this._incompletePictureBox);
      this.Controls.Add(this._documentationViewPanel);
      this.Controls.Add(this._documentationLabel);
      this.Controls.Add(this._incompleteLabel);
      this.Controls.Add(this._checkBoxInsertWithNamespace);
      this.Controls.Add(this._cancelButton);
      this.Controls.Add(this._argumentsCheckBox);
      this.Controls.Add(this._okButton);
      this.Controls.Add(this._showDocumentationCheckBox);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "InputAssistantDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this._contextMenuStrip1.ResumeLayout(false);
      this._documentationViewPanel.ResumeLayout(false);
      this._tabPanel.ResumeLayout(false);
      this._tabControl.ResumeLayout(false);
      this._tabPageTextSearch.ResumeLayout(false);
      this._tabPageTextSearch.PerformLayout();
      this._tabPageCategories.ResumeLayout(false);
      this._tabPageCategories.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._incompletePictureBox)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    private void largeIconsToolStripMenuItem_Click(object sender, System.EventArgs e)
    {
      // Switches the owner-drawn image view; in LargeIcon mode _itemsViewImages_DrawItem uses a
      // 128-pixel tall cell.
      _itemsViewImages.View = View.LargeIcon;
    }

    private void smallIconsToolStripMenuItem_Click(object sender, System.EventArgs e)
    {
      // Small icons use the List view.
      _itemsViewImages.View = View.List;
    }

    /// <summary>
    /// Spreads the view width minus 25 pixels evenly over the columns. Example: width 425 with four
    /// columns gives 100 pixels each. Does nothing without a model or columns.
    /// </summary>
    private void AdjustColumnWith()
    {
      if (_itemModel == null || _itemModel.ColumnCount == 0)
        return;

      _itemsView.SuspendLayout();
      try
      {
        // adjust columns
        int width = (_itemsView.Width - 25) / _itemsView.Columns.Count;
        for (int i = 0; i < _itemModel.ColumnCount; i++)
          _itemsView.Columns[i].Width = width;
      }
      finally
      {
        _itemsView.ResumeLayout();
      }
    }

    private void OnItemsViewColumnClick(object sender, ColumnClickEventArgs e)
    {
      // Sorting is done by the model on the clicked column.
      _itemModel.Sort(e.Column);
    }
    
    private void OnItemsViewColumnRClick(object sender, MouseEventArgs e)
    {
      // Only IInputAssistantCategory2 categories get a column menu, and it offers type, address
      // and origin toggles only for columns the category's flags allow; with none offered nothing
      // is shown.
      IInputAssistantCategory2 category = this.SelectedCategory as IInputAssistantCategory2;
      if (category == null)
        return;

      // create popup menu
      PopupMenu popupMenu = new PopupMenu();
      MenuCommand mcOrigin  = null;
      MenuCommand mcType    = null;
      MenuCommand mcAddress = null;

      if (category.GetFlag(CategoryFlags.TypeColumn))
      {
        mcType = new MenuCommand(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Type"));
        mcType.Checked = OptionsHelper.ShowTypeColumn;
        popupMenu.MenuCommands.Add(mcType);
      }

      if (category.GetFlag(CategoryFlags.AddressColumn))
      {
        mcAddress = new MenuCommand(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Address"));
        mcAddress.Checked = OptionsHelper.ShowAddressColumn;
        popupMenu.MenuCommands.Add(mcAddress);
      }

      if (category.GetFlag(CategoryFlags.OriginColumn))
      {
        mcOrigin = new MenuCommand(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Origin"));
        mcOrigin.Checked = OptionsHelper.ShowOriginColumn;
        popupMenu.MenuCommands.Add(mcOrigin);
      }

      if (popupMenu.MenuCommands.Count == 0)
        return;

      // show popup menu
      MenuCommand mc = popupMenu.TrackPopup(new Point(e.X, e.Y));

      // The chosen toggle flips the saved option, applies it to the model and spreads the column
      // widths again; dismissing the menu returns null and changes nothing.
      if (mc != null)
      {
        _itemsView.BeginUpdate();
        try
        {
          if (mc == mcOrigin)
          {
            OptionsHelper.ShowOriginColumn = !OptionsHelper.ShowOriginColumn;
            _itemModel.bDisplayOrigin = OptionsHelper.ShowOriginColumn;
            AdjustColumnWith();
          }
          else if (mc == mcType)
          {
            OptionsHelper.ShowTypeColumn = !OptionsHelper.ShowTypeColumn;
            _itemModel.bDisplayType = OptionsHelper.ShowTypeColumn;
            AdjustColumnWith();
          }
          else if (mc == mcAddress)
          {
            OptionsHelper.ShowAddressColumn = !OptionsHelper.ShowAddressColumn;
            _itemModel.bDisplayAddress = OptionsHelper.ShowAddressColumn;
            AdjustColumnWith();
          }
        }
        finally
        {
          _itemsView.EndUpdate();
        }
      }
    }

    private void OnShowDocumentationCheckBoxCheckedChanged(object sender, EventArgs e)
    {
      UpdateShowDocumentation();
    }

    private void UpdateShowDocumentation()
    {
      // Showing documentation restores the designed height and lets the form grow up to 1000 x
      // 1500; hiding it pins the height to _nSmallHeight by making it both minimum and maximum,
      // with width still up to 1500. The choice is saved either way.
      if (_showDocumentationCheckBox.Checked)
      {
        _documentationLabel.Visible = true;
        _documentationView.Visible = true;
        this.Height = _nLargeHeight;        

        Size minSize = this.MinimumSize;
        minSize.Height = _nLargeHeight;
        minSize.Width = _nSmallWidth;
        this.MinimumSize = minSize;

        Size maxSize = this.MaximumSize;
        maxSize.Height = 1000;
        maxSize.Width = 1500;
        this.MaximumSize = maxSize;

        OptionsHelper.ShowDocumentation = true;
      }
      else
      {
        Size minSize = this.MinimumSize;
        minSize.Height = _nSmallHeight;
        minSize.Width = _nSmallWidth;
        this.MinimumSize = minSize;

        Size maxSize = this.MaximumSize;
        maxSize.Height = _nSmallHeight;
        maxSize.Width = 1500;
        this.MaximumSize = maxSize;

        _documentationLabel.Visible = false;
        _documentationView.Visible = false;
        this.Height = _nSmallHeight;

        OptionsHelper.ShowDocumentation = false;
      }
    }

    private void OnCategoryViewSelectionChanged(object sender, System.EventArgs e)
    {
      // NOTE: Restoring column width in onchange events of the tree is a workaround to prevent columns from changing their width. Nonetheless there are still some unresolved issues.
      _itemModel.SaveColumnWidths();

      _itemsView.BeginUpdate();
      int nNumOfColumns = _itemsView.Columns.Count;

      try
      {
        // UpdateItems reloads the model for the new category; column widths are saved before it
        // and restored after it.
        this.UpdateItems();

        IInputAssistantCategory category = this.SelectedCategory;

        if (category != null)
        {
          IInputAssistantCategory2 cat2 = category as IInputAssistantCategory2;

          // A plain category enables the arguments box from the current item's signature; with no
          // item GetCallingSignatures returns null and the box is disabled. An
          // IInputAssistantCategory2 enables it only with ArgsCheckBoxAlwaysEnabled.
          if (cat2 == null)
          {
            IInputAssistantItem item = this.SelectedCategoryViewItem;
            IPreCompileContext pcc;
            bool bIsCallable = false;
            ISignature sign = GetCallingSignatures(item, out pcc, out bIsCallable);
            _argumentsCheckBox.Enabled = (sign != null) && bIsCallable;
          }
          else if ((cat2 is IInputAssistantCategory2) && (!(cat2 as IInputAssistantCategory2).GetFlag(CategoryFlags.ArgsCheckBoxAlwaysEnabled)))
          {
            _argumentsCheckBox.Enabled = false;
          }
          else
          {
            _argumentsCheckBox.Enabled = true;
          }

          OptionsHelper.SelectedCategoryName = category.Name;

          // A column's model flag follows the category flag only while its saved option is on;
          // with the option off the flag is left as it is.
          if (cat2 != null)
          {
            if (OptionsHelper.ShowTypeColumn)
            {
              _itemModel.bDisplayType = cat2.GetFlag(CategoryFlags.TypeColumn);
            }

            if (OptionsHelper.ShowAddressColumn)
            {
              _itemModel.bDisplayAddress = cat2.GetFlag(CategoryFlags.AddressColumn);
            }
            if (OptionsHelper.ShowOriginColumn)
            {
              _itemModel.bDisplayOrigin = cat2.GetFlag(CategoryFlags.OriginColumn);
            }
          }
        }
        else
        {
          _argumentsCheckBox.Enabled = false;
        }

        UpdateDocumentation(null);

        // restore column width
        _itemModel.RestoreColumnWidths();

        // The first top-level item is selected, or with none the OK button is disabled.
        if (_itemModel.Sentinel.ChildCount > 0)
        {
          TreeTableViewNode node = _itemsView.GetViewNode(_itemModel.Sentinel.GetChild(0));
          Debug.Assert(node != null);
          node.Selected = true;
          node.Focus(0);
          node.EnsureVisible(0);
        }
        else
        {
          _okButton.Enabled = false;
        }
      }
      finally
      {
        _itemsView.EndUpdate();
      }
    }    

    private void OnSelectedTabIndexChanged(object sender, EventArgs e)
    {
      // The tab index is saved on every change, including the direct call from OnLoad.
      OptionsHelper.SelectedTab = _tabControl.SelectedIndex;
      // On the categories tab OK follows the current item's Selectable, and its documentation is
      // shown.
      if (_tabControl.SelectedIndex == OptionsHelper.nTABINDEX_CATEGORIES)
      {
        IInputAssistantItem item = this.SelectedCategoryViewItem;
        if (item != null)
        {
          _okButton.Enabled = item.Selectable;
          UpdateDocumentation(item.HtmlDocumentation);
        }
        else
        {
          _okButton.Enabled = false;
          UpdateDocumentation(null);
        }
      }
      else
      {
        TextSearchFilterItem filterItem = _comboBoxFilterTextSearch.SelectedItem as TextSearchFilterItem;
        // On the text search tab an image-list category filter is replaced by the no-filter entry
        // at index 0, which through the filter handler can start a new search; OK then needs
        // exactly one selected result.
        if ((filterItem != null) && (filterItem.Category != null) && (filterItem.Category is IInputAssistantImageListCategory))
        {
          _comboBoxFilterTextSearch.SelectedIndex = 0;
        }
        _findWhatTextBox.Focus();
        _findWhatTextBox.Select();
        _okButton.Enabled = _textSearchView.SelectedNodes.Count == 1;
        UpdateDocumentation(null);
      }
    }

    private void OnResultViewSelectionChanged(object sender, System.EventArgs e)
    {
      // Uses the result node's own category for the check boxes, not the category view's
      // selection; the item's qualified name is saved for the next opening.
      TextSearchItemNode node = SelectedTextSearchNode;
      if (node != null)
      {
        IInputAssistantItem selectedIAItem = node.Item;
        _okButton.Enabled = selectedIAItem.Selectable;
        UpdateCheckBoxes(node.Category, selectedIAItem);
        UpdateDocumentation(selectedIAItem.HtmlDocumentation);

        OptionsHelper.SelectedItem = selectedIAItem.QualifiedName;
      }
      else
      {
        _okButton.Enabled = false;
        _argumentsCheckBox.Enabled = false;
        UpdateDocumentation(null);
      }
    }

    private void OnItemsViewSelectionChanged(object sender, System.EventArgs e)
    {
      // Also handles the image and text list views; the qualified name is saved so OnLoad can
      // restore it.
      IInputAssistantItem selectedIAItem = this.SelectedCategoryViewItem;
      if (selectedIAItem != null)
      {
        IInputAssistantCategory category = this.SelectedCategory;

        _okButton.Enabled = selectedIAItem.Selectable;
        UpdateCheckBoxes(category, selectedIAItem);
        UpdateDocumentation(selectedIAItem.HtmlDocumentation);

        OptionsHelper.SelectedItem = selectedIAItem.QualifiedName;
      }
      else
      {
        _okButton.Enabled = false;
        _argumentsCheckBox.Enabled = false;
        UpdateDocumentation(null);
      }
    }

    private void UpdateCheckBoxes(IInputAssistantCategory category, IInputAssistantItem item)
    {
      IInputAssistantCategory2 category2 = category as IInputAssistantCategory2;
      IInputAssistantItem5 item5 = item as IInputAssistantItem5;
      // The namespace box is enabled only for a selectable item in a category with
      // NamespaceCheckBox that is a global variable list entry or has a namespace, and is disabled
      // again for ForceFullScope items, whose namespace InsertIntoTarget adds anyway.
      if (item.Selectable && ((category2 != null) && category2.GetFlag(CategoryFlags.NamespaceCheckBox)) && ((item5 != null) && ((item5.GetFlag(ItemFlags.GlobalVariableList)) || (string.IsNullOrEmpty(item5.Namespace)) == false)))
      {
        _checkBoxInsertWithNamespace.Enabled = true;
        if ((item5 != null) && (item5.GetFlag(ItemFlags.ForceFullScope)))  // simple access visible in any case, namespace invisible
          _checkBoxInsertWithNamespace.Enabled = false;
      }
      else
      {
        _checkBoxInsertWithNamespace.Enabled = false;
      }

      // For other categories the box depends on the signature: enabled unless it is a property
      // implementation or any input has DisableArguments. Without a signature Enabled keeps its
      // previous value.
      if ((category2 != null) && (!category2.GetFlag(CategoryFlags.ArgsCheckBoxAlwaysEnabled)))
      {
        _argumentsCheckBox.Enabled = false;
      }
      else  // IVariablesInputAssistantCategory2 or normal category
      {
        IPreCompileContext pcc;
        bool bIsCallable = false;
        ISignature sign = GetCallingSignatures(item, out pcc, out bIsCallable);
        if (sign != null)
        {
          // don't enable args checkbox on propertys
          if (!sign.GetFlag(SignatureFlag.SetGetImpl))
          {
            _argumentsCheckBox.Enabled = true;
          }
          else
          {
            _argumentsCheckBox.Enabled = false;
          }

          foreach (IVariable variable in sign.Inputs)
          {
            if (variable.GetFlag(VarFlag.DisableArguments))
            {
              _argumentsCheckBox.Enabled = false;
              break;
            }
          }
        }
      }
    }

    private void OnStructuredViewCheckBoxCheckedChanged(object sender, System.EventArgs e)
    {
      // The option is saved first because the constructor's assignment of Checked can reach this
      // handler before Initialize, while _itemModel is still null.
      OptionsHelper.StructuredView = _structuredViewCheckBox.Checked;

      if (_itemModel == null)
        return;

      string stName = string.Empty;
      IInputAssistantItem selectedItem = SelectedCategoryViewItem;
      if (selectedItem != null)
      {
        stName = selectedItem.QualifiedName;
      }

      // The view is rebuilt and the previously selected item reselected by its qualified name.
      UpdateItems();

      if (selectedItem != null)
      {
        SelectItem(stName);
      }

      AdjustColumnWith();
    }

    private void OnOkButtonClick(object sender, EventArgs e)
    {
      // _bInserted keeps the item from being inserted twice when OnFormClosing runs after this
      // handler; a failed insert resets DialogResult to None, which keeps the modal dialog open.
      if (_bInserted)
        return;
      if (!InsertIntoTarget())
      {
        this.DialogResult = DialogResult.None;
      }
      else
        _bInserted = true;
    }

    /// <summary>
    /// Set once an insert succeeded; read by OnOkButtonClick and OnFormClosing.
    /// </summary>
    private bool _bInserted;

    /// <summary>
    /// Mono closes a modal dialog as soon as the OK button sets its result, before the button's
    /// Click handler runs: the item is inserted here then, and a failed insert keeps it open.
    /// </summary>
    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      if (DialogResult == DialogResult.OK && !_bInserted)
      {
        _bInserted = InsertIntoTarget();
        if (!_bInserted)
        {
          e.Cancel = true;
          this.DialogResult = DialogResult.None;
        }
      }
      base.OnFormClosing(e);
    }

    /// <summary>
    /// True only for a target implementing IInputAssistantTarget3 that reports a declaration
    /// editor.
    /// </summary>
    private bool InDeclaration { get { return (_target != null) && (_target is IInputAssistantTarget3) && ((_target as IInputAssistantTarget3).IsDeclarationEditor()); } }

    private void OnArgumentsCheckBoxCheckedChanged(object sender, EventArgs e)
    {
      // Saved to the declaration or implementation setting, the same choice Initialize made when
      // loading it.
      if (InDeclaration)
      {
        OptionsHelper.WithArgumentsInDeclaration = _argumentsCheckBox.Checked;
      }
      else
      {
        OptionsHelper.WithArgumentsInImplementation = _argumentsCheckBox.Checked;
      }
    }

    private void OnInsertWithNamespaceCheckedChanged(object sender, EventArgs e)
    {
      OptionsHelper.InsertWithNamespace = _checkBoxInsertWithNamespace.Checked;
    }

    private void OnItemsViewDoubleClick(object sender, System.EventArgs e)
    {
      // A double-click inserts and closes; Close leaves a result other than OK, so OnFormClosing
      // does not insert again, and a failed insert leaves the dialog open.
      if (InsertIntoTarget())
      {
        Close();
      }
    }

    private void OnResultViewDoubleClick(object sender, System.EventArgs e)
    {
      // Same insert-and-close as OnItemsViewDoubleClick, for the text search results.
      if (InsertIntoTarget())
      {
        Close();
      }
    }

    public static string GetDisplayName(ILibManItem item)
    {
      // Placeholders show the display name of their effective resolution, else the default
      // resolution, else an empty string; other items show Name.
      string result = string.Empty;
      if (item is IPlaceholderLibManItem)
      {
        IPlaceholderLibManItem plItem = (IPlaceholderLibManItem)item;
        if (plItem.EffectiveResolution != null)
        {
          result = plItem.EffectiveResolution.DisplayName;
        }
        else if (plItem.DefaultResolution != null)
        {
          result = plItem.DefaultResolution;
        }
      }
      else
      {
        result = item.Name;
      }
      return result;
    }

    public static LDictionary<IPreCompileContext, IAPreCompileContext> GetPreCompileContexs(InputAssistantScope iaScope)
    {
      // Sorts every precompile context into application, standalone and library contexts, then
      // merges them with application contexts first, standalone next and library contexts last; a
      // context already added keeps its first entry.
      IPreCompileContext[] contexts = APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, true);
      LList<Guid> applicationGuids;
      // Application GUIDs come from the scope when it lists any, otherwise from the applications
      // found for the object; a null result skips every application context.
      if ((iaScope.AppGuids != null) && (iaScope.AppGuids.Count > 0))
      {
        applicationGuids = new LList<Guid>();
        applicationGuids.AddRange(iaScope.AppGuids);
      }
      else
      {
        // applications of object
        applicationGuids = Common.FindApplicationGuids(iaScope.ProjectHandle, iaScope.ObjectGuid);
      }

      // Library manager items by key; each context path is upper-cased with the invariant culture
      // before it is looked up here.
      LDictionary<string, ILibManItem> nameSpaces = Common.GetLibManItems(iaScope, false);

      LList<IAPreCompileContext> lstNamespaceContext = new LList<IAPreCompileContext>();
      LList<IAPreCompileContext> lstApplicationContext = new LList<IAPreCompileContext>();
      LList<IAPreCompileContext> lstStandaloneContext = new LList<IAPreCompileContext>();
      LDictionary<IPreCompileContext, IAPreCompileContext> liaContexts;


      foreach (IPreCompileContext context in contexts)
      {
        // A context whose properties throw is skipped and the loop goes on with the next one.
        try
        {
          if (context.ApplicationGuid == Guid.Empty)
          {
            // Behavior of DT pre-compile context path is undefined! For example, it
            // may return an absolute path ("C:\...") sometimes or just the library
            // name otherwise.
            if (!String.IsNullOrEmpty(context.LibraryPath))
            {
              string key = context.LibraryPath.ToUpperInvariant();
              if (nameSpaces != null && nameSpaces.ContainsKey(key))
              {
                bool bQualifiedOnly = false;
                ILibManItem ilibmanitem = nameSpaces[key];
                if (ilibmanitem is IExtendedLibManItemAttributes4)
                {
                  bQualifiedOnly = (ilibmanitem as IExtendedLibManItemAttributes4).QualifiedOnly;
                }
                // A matched library context carries its namespace, whether it may only be used
                // qualified, and its display name.
                lstNamespaceContext.Add(new IAPreCompileContext(context, nameSpaces[key].Namespace, bQualifiedOnly, GetDisplayName(ilibmanitem)));
              }
            }
            else
            {
              lstStandaloneContext.Add(new IAPreCompileContext(context));
            }
          }
          else
          {
            if (applicationGuids == null)
              continue;

            // With an empty application list, only contexts without a library path that hold a
            // signature for the scope's object are taken.
            if (applicationGuids.Count > 0)
            {
              // belongs to device application?
              for (int i = 0; i < applicationGuids.Count; i++)
              {
                if (applicationGuids[i] == context.ApplicationGuid)
                {
                  // Inserted at the front, so matching contexts end up in reverse of the order
                  // AllPreCompileContexts returned. Example: A then B give B, A.
                  lstApplicationContext.Insert(0, new IAPreCompileContext(context));
                  break;
                }
              }
            }
            else
            {
              // library manager, no applications, belongs to device?
              if (String.IsNullOrEmpty(context.LibraryPath) && (context.GetSignature(iaScope.ObjectGuid) != null))
                lstApplicationContext.Insert(0, new IAPreCompileContext(context));
            }
          }
        }
        catch
        {
          // any error
        }
      }

      // Merged in priority order; ContainsKey keeps the first IAPreCompileContext added for a PCC.
      liaContexts = new LDictionary<IPreCompileContext, IAPreCompileContext>();
      foreach (IAPreCompileContext iac in lstApplicationContext)
      {
        if (!liaContexts.ContainsKey(iac.PCC))
        {
          liaContexts[iac.PCC] = iac;
        }
      }
      foreach (IAPreCompileContext iac in lstStandaloneContext)
      {
        if (!liaContexts.ContainsKey(iac.PCC))
        {
          liaContexts[iac.PCC] = iac;
        }
      }
      foreach (IAPreCompileContext iac in lstNamespaceContext)
      {
        if (!liaContexts.ContainsKey(iac.PCC))
        {
          liaContexts[iac.PCC] = iac;
        }
      }
      return liaContexts;
    }
    
    private void UpdateTextSearch()
    {
      // Searches for the typed text under the chosen filter. A stopped search shows its partial
      // count with an error mark on the label; otherwise the count is shown and the mark cleared.
      try
      {
        _textSearchView.BeginUpdate();
        this.Cursor = Cursors.WaitCursor;

        bool stopped = false;
        TextSearchFilterItem filterItem = (_comboBoxFilterTextSearch.SelectedItem as TextSearchFilterItem);
        int resultCount = _textSearchModel.Find(_findWhatTextBox.Text, filterItem, out stopped);
        if (stopped)
        {
          _resultLabelTextSearch.Text = String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SearchStopped"), resultCount);
          _errorProvider.SetError(_resultLabelTextSearch, _resultLabelTextSearch.Text);
        }
        else
        {
          _resultLabelTextSearch.Text = String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ResultCount"), resultCount);
          _errorProvider.SetError(_resultLabelTextSearch, null);
        }

        // The first result is selected and focused, then the view's first node again; with no
        // results the documentation is cleared. OK is enabled only when there are results.
        if (_textSearchView.Nodes.Count > 0)
        {
          TreeTableViewNode node = _textSearchView.GetViewNode(_textSearchModel.Sentinel.GetChild(0));
          Debug.Assert(node != null);
          node.Selected = true;
          node.Focus(0);
          node.EnsureVisible(0);

          _textSearchView.Nodes[0].Selected = true;
          _textSearchView.Nodes[0].Focus(0);
        }
        else
        {
          UpdateDocumentation(null);
        }

        _okButton.Enabled = (_textSearchView.Nodes.Count > 0);
      }
      finally
      {
        // The cursor and view updates are restored even when the search throws.
        this.Cursor = Cursors.Default;
        _textSearchView.EndUpdate();
      }
    }

    private void OnFindWhatTextBox_TextChanged(object sender, System.EventArgs e)
    {
      // Every change of the text runs a full search.
      UpdateTextSearch();
    }

    private void _itemsViewImages_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      // Same insert-and-close as OnItemsViewDoubleClick, for the image view.
      if (InsertIntoTarget())
      {
        Close();
      }
    }

    private void _itemsViewTexts_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      // Same insert-and-close as OnItemsViewDoubleClick, for the text list view.
      if (InsertIntoTarget())
      {
        Close();
      }
    }

    private void _itemsViewImages_DrawItem(object sender, DrawListViewItemEventArgs e)
    {
      // The text strip is one font line tall, or two when the text is wider than the cell. A cell
      // no taller than that is left undrawn, without even its background.
      int iconHeight = _itemsViewImages.Font.Height;
      SizeF stringSize = e.Graphics.MeasureString(e.Item.Text, _itemsViewImages.Font);

      if (stringSize.Width > e.Bounds.Width)
      {
        iconHeight *= 2;
      }

      if (e.Bounds.Height <= iconHeight)
        return;

      Rectangle iconBounds = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
      Rectangle iconBoundsText = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height - iconHeight);

      if (_itemsViewImages.View == View.LargeIcon)
      {
        // In LargeIcon mode the cell is treated as 128 pixels tall regardless of its bounds; the
        // image area is the cell minus the text strip.
        iconBounds = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, 128);
        iconBoundsText = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, 128 - iconHeight);
      }

      Rectangle imageBounds = new Rectangle();
      // The text strip sits below the image area, inset 2 pixels on each side.
      Rectangle textBounds = iconBounds;
      textBounds.X += 2;
      textBounds.Width -= 4;
      textBounds.Y += iconBoundsText.Height;
      textBounds.Height = iconHeight;

      e.DrawBackground();

      IInputAssistantItem6 item = _htImageItems[e.Item.Text] as IInputAssistantItem6;
      Image imageToDraw = null;

      if ((item != null) && (item.Image != null))
      {
        imageToDraw = item.Image;
        GraphicsUnit units = GraphicsUnit.Pixel;
        imageBounds = Rectangle.Truncate(imageToDraw.GetBounds(ref units));
        // Images larger than the area shrink by their larger ratio, keeping the aspect. Example:
        // 200 x 100 in a 96 x 64 area gives ratios 2.08 and 1.56, so 96 x 48. Equal ratios above 1
        // take the last branch, scaling each side by its own ratio; smaller images keep their
        // size. The result is centered in the image area.
        double widthRatio = 1.0 * imageBounds.Width / iconBoundsText.Width;
        double heightRatio = 1.0 * imageBounds.Height / iconBoundsText.Height;

        if (widthRatio > heightRatio && widthRatio > 1.0)
        {
          imageBounds.Width = (int)(imageBounds.Width / widthRatio);
          imageBounds.Height = (int)(imageBounds.Height / widthRatio);
        }
        else if (heightRatio > widthRatio && heightRatio > 1.0)
        {
          imageBounds.Width = (int)(imageBounds.Width / heightRatio);
          imageBounds.Height = (int)(imageBounds.Height / heightRatio);
        }
        else if (widthRatio > 1.0 || heightRatio > 1.0)
        {
          imageBounds.Width = (int)(imageBounds.Width / widthRatio);
          imageBounds.Height = (int)(imageBounds.Height / heightRatio);
        }
        Center(ref imageBounds, ref iconBoundsText);

        Image resizedImage = imageToDraw;

        if (widthRatio > 1.0 || heightRatio > 1.0)
        {
          // A scaled bitmap is made only for shrunk images, once per item, and reused from
          // _ImageCache on later paints; unscaled images are drawn directly.
          if (!_ImageCache.TryGetValue(item, out resizedImage))
          {
            Bitmap bitmap = new Bitmap(imageBounds.Width, imageBounds.Height);
            Graphics graph = Graphics.FromImage(bitmap);
            graph.DrawImage(imageToDraw, 0, 0, imageBounds.Width, imageBounds.Height);
            graph.Dispose();
            resizedImage = bitmap;
            _ImageCache.Add(item, resizedImage);
          }
        }

        e.Graphics.DrawImage(resizedImage, imageBounds);
      }

      bool bSelected = false;
      // A selected entry gets a half-transparent tint (alpha 128) over its image and the same
      // colour opaque behind its text, and the text turns white instead of black.
      if ((e.State & ListViewItemStates.Selected) != 0)
      {
        Brush imageBrush = new SolidBrush(Color.FromArgb(128, 0x33, 0x99, 0xff));
        Brush textBrush = new SolidBrush(Color.FromArgb(255, 0x33, 0x99, 0xff));

        if (imageToDraw != null)
        {
          e.Graphics.FillRectangle(imageBrush, imageBounds);
        }

        e.Graphics.FillRectangle(textBrush, textBounds);
        bSelected = true;
      }

      // draw the item text
      StringFormat sf = new StringFormat();
      // Text is centered, aligned to the bottom of its strip and cut with an ellipsis when too
      // long.
      sf.Trimming = StringTrimming.EllipsisCharacter;
      sf.Alignment = StringAlignment.Center;
      sf.LineAlignment = StringAlignment.Far;
      e.Graphics.DrawString(e.Item.Text, _itemsViewImages.Font, new SolidBrush(bSelected ? Color.White : Color.Black), textBounds, sf);
    }
  }
}
