/*
 * Shows a modal dialog with two tree views: one for the application's menu configuration and one
 * for its toolbar configuration. The caller reads the result after the dialog closes: GetPopup
 * returns a popup menu and where to insert it, and GetCommandGuid returns the chosen command. The
 * constructor stores the initial value and builds the controls. OnLoad reads the current
 * configurations from the engine frame into tree models and preselects the initial nodes. After
 * that, the selection-changed, combo box and click handlers keep the target node, the anchor, the
 * button states and the OK button in step. When the position-selection check box is on, the next
 * click in the menu tree picks the command or popup that anchors the insertion, instead of
 * changing the target. Both structures can be loaded from or saved to files through the
 * environment's XML archive reader and writer.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// The OK and Cancel buttons close the form with DialogResult.OK and DialogResult.Cancel. The
	/// caller reads the result through GetPopup or GetCommandGuid, depending on which selection
	/// mode it passed in.
	/// </summary>
	public class MenuSelectionDialog : Form
	{
		/// <summary>
		/// Built in OnLoad, and replaced each time a menu file is loaded or reset. Every lookup and
		/// edit on the menu page goes through whichever instance is current.
		/// </summary>
		private MenuTreeTableModel _menuTreeTableModel;
		private ToolbarTreeTableModel _toolbarTreeTableModel;
		/// <summary>
		/// The popup passed in by the caller. OnLoad uses it to preselect the target popup, the
		/// Where value and the anchor.
		/// </summary>
		private IPopup _initalPopup;
		/// <summary>
		/// Passed to every GetTreeTableNodeByString lookup so that each search runs against the
		/// same parent popup.
		/// </summary>
		private IPopup _parentPopup;
		/// <summary>
		/// The Where values (After and Before) that are meaningful only with an anchor command or
		/// popup. CheckOkButton and the Where combo handler test membership in this list. Init
		/// fills it.
		/// </summary>
		private List<Where> _whereCommandList = new List<Where>();
		private CustomizationSelectionMode _selectionMode;
		/// <summary>
		/// Guid.Empty means no command is chosen. The value starts as the caller's Guid and is then
		/// replaced by selection changes outside menu selection mode. GetCommandGuid returns
		/// whatever value it holds last.
		/// </summary>
		private Guid _commandGuid = Guid.Empty;
		/// <summary>
		/// Becomes true only at the end of OnLoad. Before then, the Where combo handler does not
		/// turn on position selection or clear the anchor, so setting up the initial values during
		/// load leaves them intact.
		/// </summary>
		private bool _bFormLoaded;
		private IFrame7 _frame7;
		/// <summary>
		/// The popup node that GetPopup turns into the result. It is set through the
		/// MenuTreeTableSelectedNode property so that the name label stays in step.
		/// </summary>
		private ITreeTableNode _menuTreeTableSelectedNode;
		private CommandTreeTableNode2 _menuTreeTableSelectedCommandForInsertionPosition;
		/// <summary>
		/// At most one of this field and the command anchor is set by a click in position-selection
		/// mode. The click handler clears the other one first.
		/// </summary>
		private PopupMenuTreeTableNode _stSelectedPopupForInsertionPosition;

		/// <summary>
		/// The designer container. Dispose releases it when the form is disposed.
		/// </summary>
		private IContainer components;
		private TabControl _tabControl;
		private TabPage _menuTabPage;
		private Button _menuLoadButton;
		private Button _menuMoveDownButton;
		private Button _menuMoveUpButton;
		private Button _menuDeleteButton;
		private Button _menuEditPopupMenuButton;
		private Button _menuAddPopupMenuButton;
		private TreeTableView _menuTreeTableView;
		private TabPage _toolbarsTabPage;
		private Button _toolbarAddToolbarButton;
		private Button _toolbarLoadButton;
		private Button _toolbarResetButton;
		private Button _toolbarMoveDownButton;
		private Button _toolbarMoveUpButton;
		private Button _toolbarDeleteButton;
		private TreeTableView _toolbarTreeTableView;
		private Button _okButton;
		private Button _cancelButton;
		private ComboBox _cboMenuWhere;
		private OpenFileDialog _loadMenuFileDialog;
		private Button _menuResetButton;
		private SaveFileDialog _saveMenuFileDialog;
		private OpenFileDialog _loadToolbarsFileDialog;
		private SaveFileDialog _saveToolbarsFileDialog;
		private Button _menuSaveButton;
		private Button _toolbarSaveButton;
		private Label _lbSelection;
		private GroupBox _gbPopup;
		private Label _lbSelectedPopup;
		private Label lbNameText;
		private Label _lbWhereText;
		private Label _lbSelectionText;
		/// <summary>
		/// Backs IsPositionSelectionMode. Because the user can also tick the box by hand,
		/// position-selection mode can start without a Where change.
		/// </summary>
		private CheckBox _cbPositionSelection;

		/// <summary>
		/// Assigning this property also relabels the selection caption as a command and shows the
		/// trimmed command name. Assigning null empties the name label but still sets the command
		/// caption.
		/// </summary>
		private CommandTreeTableNode2 SelectedCommandForInsertionPosition
		{
			get { return _menuTreeTableSelectedCommandForInsertionPosition; }
			set
			{
				_menuTreeTableSelectedCommandForInsertionPosition = value;
				_lbSelectionText.Text = Resources.LabelSelectionTextCommand;
				if (value != null)
					_lbSelection.Text = value.Name.Trim();
				else
					_lbSelection.Text = string.Empty;
			}
		}

		/// <summary>
		/// Works like the command anchor property but uses the popup caption and the popup's
		/// trimmed default name.
		/// </summary>
		private PopupMenuTreeTableNode SelectedPopupForInsertionPosition
		{
			get { return _stSelectedPopupForInsertionPosition; }
			set
			{
				_stSelectedPopupForInsertionPosition = value;
				_lbSelectionText.Text = Resources.LabelSelectionTextPopup;
				if (value == null)
					_lbSelection.Text = string.Empty;
				else
					_lbSelection.Text = value.Item.DefaultName.Trim();
			}
		}

		/// <summary>
		/// While this is true, mouse moves over the menu tree preview the hovered item, a click
		/// picks the anchor, and menu selection changes in menu selection mode stop updating the
		/// target.
		/// </summary>
		private bool IsPositionSelectionMode
		{
			get { return _cbPositionSelection.Checked; }
			set { _cbPositionSelection.Checked = value; }
		}

		#region Implementation of Dialog interface.

		/// <summary>
		/// initialValue is read as an IPopup or as a Guid. A value of any other type leaves both
		/// the initial popup and the command Guid unset. The fields are assigned before Init
		/// because Init reads _selectionMode.
		/// </summary>
		public MenuSelectionDialog(CustomizationSelectionMode selectionMode, Object initialValue, IPopup parentPopup)
		{
			if (initialValue is IPopup)
				_initalPopup = (IPopup) initialValue;
			else if (initialValue is Guid) _commandGuid = (Guid) initialValue;

			_parentPopup = parentPopup;

			_selectionMode = selectionMode;


			Init();
		}

		/// <summary>
		/// Builds the controls and then enables the position check box and the popup group only in
		/// MenuSelectionMode. In every other mode those controls stay disabled, so the anchor
		/// workflow cannot start.
		/// </summary>
		private void Init()
		{
			InitializeComponent();

			if (_selectionMode == CustomizationSelectionMode.MenuSelectionMode)
			{
				_cbPositionSelection.Enabled = true;
				_gbPopup.Enabled = true;
			}
			else
			{
				_cbPositionSelection.Enabled = false;
				_gbPopup.Enabled = false;
			}
			_whereCommandList.Add(Where.After);
			_whereCommandList.Add(Where.Before);
		}

		#endregion


		#region Construction and Destruction

		/// <summary>
		/// Runs Init first and stores the popup afterwards. The popup is only read later in OnLoad,
		/// so this order still lets OnLoad preselect it.
		/// </summary>
		public MenuSelectionDialog(IPopup popup)
		{
			Init();
			_initalPopup = popup;
		}

		/// <summary>
		/// Index 0 is the menu tab and index 1 is the toolbars tab, following the order in which
		/// InitializeComponent adds the pages.
		/// </summary>
		public void SetTabControlSelectedIndex(int nIndex)
		{
			_tabControl.SelectedIndex = nIndex;
		}

		/// <summary>
		/// Creates a separate ToolTip component on each call. ShowAlways shows the tip even when
		/// the form is not the active window.
		/// </summary>
		private void SetToolTip(Control control, String stText)
		{
			ToolTip toolTip = new ToolTip();
			toolTip.ShowAlways = true;
			toolTip.SetToolTip(control, stText);
		}

		/// <summary>
		/// Runs on Form.Load. It expects the engine frame to implement IFrame7, and passes null
		/// arguments to load the current menu and toolbar configurations. Each model must be
		/// attached to its view before any node can be looked up or selected in that view.
		/// UpdateControlStates runs before _bFormLoaded is set.
		/// </summary>
		private void OnLoad(object sender, EventArgs e)
		{

			_frame7 = APEnvironment.Engine.Frame as IFrame7;
			IMenuConfiguration menuConfig = _frame7.Configuration.LoadMenuConfiguration(null, null);
            ToolTip toolTip = new ToolTip();
            toolTip.ShowAlways = true;
            toolTip.SetToolTip(_cboMenuWhere, PropertyGridStrings.PropertyGridPopupInsertionPositionDescriptionAttributeWhere);

			SetToolTip(_cboMenuWhere, PropertyGridStrings.PropertyGridPopupInsertionPositionDescriptionAttributeWhere);
			SetToolTip(_lbSelection, PropertyGridStrings.PropertyGridPopupInsertionPositionDescriptionAttributeCommand);
			_menuTreeTableModel = new MenuTreeTableModel(menuConfig);
			_menuTreeTableView.Model = _menuTreeTableModel;
			// Preselection happens only when the initial popup has both a name and an insertion
			// position. Otherwise the dialog opens with no target chosen.
			if (_initalPopup != null &&  _initalPopup.Name != null && _initalPopup.InsertionPosition != null)
			{
				// The target popup is found by its localized name. The next line scrolls the view
				// to that node, selects it and focuses it; if no node matches, nothing is
				// selected.
				MenuTreeTableSelectedNode = _menuTreeTableModel.GetTreeTableNodeByString<PopupMenuTreeTableNode>(_initalPopup.Name.LocalizedString, _parentPopup);
				SelectTreeTableViewNode(_menuTreeTableView.GetViewNode(MenuTreeTableSelectedNode));
				if (_initalPopup.InsertionPosition != null)
				{
					// Setting the combo raises its SelectedIndexChanged handler. Because
					// _bFormLoaded is still false, the handler neither enters position-selection
					// mode nor clears the anchor set on the next line.
					_cboMenuWhere.SelectedItem = _initalPopup.InsertionPosition.Where;
					// The anchor command is looked up by the string form of its Guid.
					SelectedCommandForInsertionPosition =  (CommandTreeTableNode2)_menuTreeTableModel.GetTreeTableNodeByString<CommandTreeTableNode2>(_initalPopup.InsertionPosition.CommandGuid.ToString(), _parentPopup);
					
					// The anchor popup is looked up by its neutral name, while the target popup is
					// looked up by its localized name.
					if (_initalPopup.InsertionPosition.PopupName != null)
					SelectedPopupForInsertionPosition = (PopupMenuTreeTableNode)_menuTreeTableModel.GetTreeTableNodeByString<PopupMenuTreeTableNode>(_initalPopup.InsertionPosition.PopupName.NeutralString, _parentPopup);
				}
			}

			// In the command selection modes, this scrolls to and selects the node for the initial
			// command Guid, if the model has one.
			if (_commandGuid != Guid.Empty)
			{
				ITreeTableNode stCommandNode = (CommandTreeTableNode2)_menuTreeTableModel.GetTreeTableNodeByString<CommandTreeTableNode2>(_commandGuid.ToString(), _parentPopup);
				SelectTreeTableViewNode(_menuTreeTableView.GetViewNode(stCommandNode));
			}

			IToolbarConfiguration toolbarConfig = _frame7.Configuration.LoadToolbarConfiguration(null, null);
			_toolbarTreeTableModel = new ToolbarTreeTableModel(toolbarConfig);
			_toolbarTreeTableView.Model = _toolbarTreeTableModel;

			UpdateControlStates();

			_bFormLoaded = true;
		}

		/// <summary>
		/// A null view node means the lookup found nothing, and the method returns without changing
		/// the view.
		/// </summary>
		private static void SelectTreeTableViewNode(TreeTableViewNode ttvn)
		{
			if (ttvn != null)
			{
				ttvn.EnsureVisible(0);
				ttvn.Selected = true;
				ttvn.Focus(0);
			}
		}

		/// <summary>
		/// Writes the popup's names into the package string table under its trimmed default name
		/// and returns a localized string whose key is that name prefixed with "$". For example,
		/// the default name " Tools " gives the table id "Tools" and the returned key "$Tools". An
		/// empty names dictionary first gets an English entry holding the default name.
		/// </summary>
		private ILocalizedString CreateLocalizedString(PopupMenuTreeTableNode popupnode)
		{
			string neutralText = popupnode.Item.DefaultName.Trim();

			IDictionary<CultureInfo, string> languages = popupnode.Item.LocalizedNames;
			if (languages != null && languages.Count == 0)
				languages.Add(new CultureInfo("en"), neutralText);
			FillStringTable(languages, neutralText);
			neutralText = "$" + neutralText;
			return AbstractLocalizedString.Create(neutralText, Manager.Package.StringTable);
		}

		/// <summary>
		/// Returns null unless a Where value is chosen and the target node is a popup. A missing
		/// anchor command is encoded as Guid.Empty, and a missing anchor popup as a null name. Each
		/// call writes the names to the string table again through CreateLocalizedString.
		/// </summary>
		public IPopup GetPopup()
		{
			Where currentWhere;
			Popup popup = null;
			PopupInsertionPosition popupInsertionPosition = null;

			if (_cboMenuWhere.SelectedItem != null && MenuTreeTableSelectedNode != null)
			{
				// Parses the Where value back from the combo item's text. If parsing fails,
				// currentWhere keeps the enum's default value.
				Enum.TryParse(_cboMenuWhere.SelectedItem.ToString(), out currentWhere);

				if (MenuTreeTableSelectedNode is PopupMenuTreeTableNode)
				{
					ILocalizedString popStName = CreateLocalizedString((PopupMenuTreeTableNode)MenuTreeTableSelectedNode);

					ILocalizedString popupPopStName = null;
					if (SelectedPopupForInsertionPosition != null)
						popupPopStName = CreateLocalizedString(SelectedPopupForInsertionPosition);

					popupInsertionPosition = new PopupInsertionPosition(currentWhere, SelectedCommandForInsertionPosition == null ? Guid.Empty : SelectedCommandForInsertionPosition.CommandGuid, popupPopStName);
					popup = new Popup(popStName, popupInsertionPosition);
				}
			}
			return popup;
		}

		/// <summary>
		/// For each culture, this stores the localized text. The neutral string is set to that text
		/// when the culture name is exactly "en" and to the id otherwise. Every pair overwrites the
		/// neutral string, so the last pair enumerated decides it: with entries en "Tools" then de
		/// "Werkzeuge" under id "Tools", the neutral string ends as "Tools", which is the id.
		/// </summary>
		private static void FillStringTable(IDictionary<CultureInfo, string> cultures, string stId)
		{
			foreach (KeyValuePair<CultureInfo, string> kvp in cultures)
			{
				Manager.Package.StringTable.SetLocalizedString(stId, kvp.Key, kvp.Value);
				Manager.Package.StringTable.SetNeutralString(stId, kvp.Key.Name == "en" ? kvp.Value : stId);
			}
		}

		#endregion


		#region Menu page

		/// <summary>
		/// Loads a menu file only when the user confirms the open-file dialog.
		/// </summary>
		private void OnMenuLoadButtonClick(object sender, EventArgs e)
		{
			if (_loadMenuFileDialog.ShowDialog(this) == DialogResult.OK)
				LoadMenuFile(_loadMenuFileDialog.FileName);
		}

		/// <summary>
		/// Replaces the menu model with the structure read from the file. Any exception, whether
		/// from opening, parsing or the type cast, is shown through the message service, and the
		/// previous model stays in place.
		/// </summary>
		private void LoadMenuFile(string path)
		{
			try
			{
				using (Stream stream = AuthFile.OpenRead(path))
				{
					IMenuConfiguration menuConfig = LoadMenuStructure(stream);
					_menuTreeTableModel = new MenuTreeTableModel(menuConfig);
					_menuTreeTableView.Model = _menuTreeTableModel;
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}

		/// <summary>
		/// Works like LoadMenuFile but for the toolbar page: on any error the current toolbar model
		/// is kept and the message is shown.
		/// </summary>
		private void LoadToolbarsFile(string path)
		{
			try
			{
				using (Stream stream = AuthFile.OpenRead(path))
				{
					IToolbarConfiguration toolbarConfig = LoadToolbarStructure(stream);
					_toolbarTreeTableModel = new ToolbarTreeTableModel(toolbarConfig);
					_toolbarTreeTableView.Model = _toolbarTreeTableModel;
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}

		/// <summary>
		/// Throws ArgumentNullException for a null stream. If the archive's root object is not an
		/// IMenuConfiguration, the cast throws InvalidCastException, which LoadMenuFile catches.
		/// </summary>
		public IMenuConfiguration LoadMenuStructure(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			IArchiveReader stArchiveReader = APEnvironment.CreateXmlArchiveReader();
			Debug.Assert(stArchiveReader != null);
			stArchiveReader.Initialize(stream);

			return (IMenuConfiguration)stArchiveReader.Load();
		}

		/// <summary>
		/// Uses the same archive steps as LoadMenuStructure, but casts the loaded object to
		/// IToolbarConfiguration.
		/// </summary>
		public IToolbarConfiguration LoadToolbarStructure(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			IArchiveReader stArchiveReader = APEnvironment.CreateXmlArchiveReader();
			Debug.Assert(stArchiveReader != null);
			stArchiveReader.Initialize(stream);

			return (IToolbarConfiguration)stArchiveReader.Load();
		}

        private void UpdateControlStates()
		{
			UpdateMenuControlStates();
			UpdateToolbarControlStates();
		}

        /// <summary>
        /// Derives the enabled state of every menu button and the Where combo from the current
        /// selection in the menu tree. Edit is allowed only for a single selected popup; Add only
        /// for exactly one selected node of any kind.
        /// </summary>
        private void UpdateMenuControlStates()
		{
			bool stItemHasBeenSelected = _menuTreeTableView.SelectedNodes.Count == 1;
			bool stSelectedItemIsPopup = false;
			if (stItemHasBeenSelected)
			{
				ITreeTableNode selectedTreed = _menuTreeTableView.GetModelNode(_menuTreeTableView.SelectedNodes[0]);
				if (selectedTreed is PopupMenuTreeTableNode)
					stSelectedItemIsPopup = true;
			}

			// Delete is allowed as soon as any selected node is a command, a missing command, a
			// separator or a popup.
			bool stItemForDeleteHasBeenSelected = false;
			foreach (TreeTableViewNode node in _menuTreeTableView.SelectedNodes)
			{
				ITreeTableNode modelNode = _menuTreeTableView.GetModelNode(node);
				if (modelNode is CommandTreeTableNode2 ||
					modelNode is MissingCommandTreeTableNode ||
					modelNode is SeparatorTreeTableNode ||
					modelNode is PopupMenuTreeTableNode)

				{
					stItemForDeleteHasBeenSelected = true;
					break;
				}
			}

			// Moving is possible only where deleting is. Each selected node can then narrow the
			// result, and one node that cannot move in a direction disables that direction for the
			// whole selection.
			bool stItemsMoveUpPossible = stItemForDeleteHasBeenSelected;
			bool stItemsMoveDownPossible = stItemForDeleteHasBeenSelected;

			foreach (TreeTableViewNode treeTableViewNode in _menuTreeTableView.SelectedNodes)
			{
				ITreeTableNode n1 = _menuTreeTableView.GetModelNode(treeTableViewNode);
				int index;
				int min;
				int max;
				// Top-level nodes have no parent, so their position is taken from the model's
				// sentinel root.
				if (n1.Parent == null)
				{
					index = (int)_menuTreeTableModel.Sentinel.GetIndex(n1);
					min = 0;
					// max is ChildCount minus 2, and a node may move down only if index plus 1
					// does not exceed it. With 4 siblings, max is 2: the node at index 1 may move
					// down, but the node at index 2 may not. A node moves up only when index minus
					// 1 is at least 0.
					max = _menuTreeTableModel.Sentinel.ChildCount - 2;
				}
				else
				{
					index = (int)n1.Parent.GetIndex(n1);
					min = 0;
					max = n1.Parent.ChildCount - 2;
				}
				// A negative index means the node was not found under its parent, so neither
				// direction is allowed.
				if (index < 0)
				{
					stItemsMoveUpPossible = false;
					stItemsMoveDownPossible = false;
				}
				if ((index - 1) < min)
					stItemsMoveUpPossible = false;
				if ((index + 1) > max)
					stItemsMoveDownPossible = false;
				// Once both directions are ruled out, the remaining nodes cannot change the
				// result, so the loop stops.
				if (stItemsMoveUpPossible == false && stItemsMoveDownPossible == false)
					break;
			}

			// The Where combo is enabled and refilled only for a single selection. Refilling also
			// switches position-selection mode off.
			if (_menuTreeTableView.SelectedNodes.Count == 1)
			{
				_cboMenuWhere.Enabled = true;
				FillComboBox(_menuTreeTableView.GetModelNode(_menuTreeTableView.SelectedNodes[0]), _cboMenuWhere);
			}
			else
				_cboMenuWhere.Enabled = false;

			_menuAddPopupMenuButton.Enabled = stItemHasBeenSelected;
			_menuEditPopupMenuButton.Enabled = stSelectedItemIsPopup;
			_menuDeleteButton.Enabled = stItemForDeleteHasBeenSelected;
			_menuMoveUpButton.Enabled = stItemsMoveUpPossible;
			_menuMoveDownButton.Enabled = stItemsMoveDownPossible;
			_menuLoadButton.Enabled = true;
		}

		/// <summary>
		/// Applies the menu page's rules to the toolbar tree. Adding a toolbar requires exactly one
		/// selected top-level node, and a top-level toolbar node also counts as deletable.
		/// </summary>
		private void UpdateToolbarControlStates()
		{
			bool stItemHasBeenSelected = _toolbarTreeTableView.SelectedNodes.Count == 1;
			bool stSelectedItemIsToolbar = false;
			if (stItemHasBeenSelected)
			{
				ITreeTableNode selectedTreed = _toolbarTreeTableView.GetModelNode(_toolbarTreeTableView.SelectedNodes[0]);
				if (selectedTreed.Parent == null)
					stSelectedItemIsToolbar = true;
			}

			bool stItemForDeleteHasBeenSelected = false;
			foreach (TreeTableViewNode node in _toolbarTreeTableView.SelectedNodes)
			{
				ITreeTableNode modelNode = _toolbarTreeTableView.GetModelNode(node);
				if (modelNode is CommandTreeTableNode2 ||
					modelNode is MissingCommandTreeTableNode ||
					modelNode is SeparatorTreeTableNode ||
					modelNode is ToolbarTreeTableNode)
				{
					stItemForDeleteHasBeenSelected = true;
					break;
				}
			}

			bool stItemsMoveUpPossible = stItemForDeleteHasBeenSelected;
			bool stItemsMoveDownPossible = stItemForDeleteHasBeenSelected;

			foreach (TreeTableViewNode treeTableViewNode in _toolbarTreeTableView.SelectedNodes)
			{
				ITreeTableNode n1 = _toolbarTreeTableView.GetModelNode(treeTableViewNode);
				int index;
				int min;
				int max;
				if (n1.Parent == null)
				{
					index = (int) _toolbarTreeTableModel.Sentinel.GetIndex(n1);
					min = 0;
					max = _toolbarTreeTableModel.Sentinel.ChildCount - 2;
				}
				else
				{
					index = (int) n1.Parent.GetIndex(n1);
					min = 0;
					max = n1.Parent.ChildCount - 2;
				}
				if (index < 0)
				{
					stItemsMoveUpPossible = false;
					stItemsMoveDownPossible = false;
				}
				if ((index - 1) < min)
					stItemsMoveUpPossible = false;
				if ((index + 1) > max)
					stItemsMoveDownPossible = false;
				if (stItemsMoveUpPossible == false && stItemsMoveDownPossible == false)
					break;
			}

			_toolbarAddToolbarButton.Enabled = stSelectedItemIsToolbar;
			_toolbarDeleteButton.Enabled = stItemForDeleteHasBeenSelected;
			_toolbarMoveUpButton.Enabled = stItemsMoveUpPossible;
			_toolbarMoveDownButton.Enabled = stItemsMoveDownPossible;
			_toolbarResetButton.Enabled = true;
			_toolbarLoadButton.Enabled = true;
		}

		/// <summary>
		/// Setting this also shows the trimmed popup default name or command name in the name
		/// label. Any other node type, or null, empties the label.
		/// </summary>
		private ITreeTableNode MenuTreeTableSelectedNode
		{
			get { return _menuTreeTableSelectedNode; }
			set
			{
				_menuTreeTableSelectedNode = value;
				if (value is PopupMenuTreeTableNode || value is CommandTreeTableNode2)
					_lbSelectedPopup.Text = value is PopupMenuTreeTableNode ? ((PopupMenuTreeTableNode)value).Item.DefaultName.Trim() : ((CommandTreeTableNode2)value).Name.Trim();
				else _lbSelectedPopup.Text = string.Empty;
			}
		}

		/// <summary>
		/// In menu selection mode outside position selection, only a popup node becomes the new
		/// target, and doing so clears the anchor command but keeps any anchor popup. In the other
		/// modes, a selected command sets _commandGuid and any other node sets it to Guid.Empty. An
		/// empty selection leaves the Guid unchanged.
		/// </summary>
		private void OnMenuTreeTableViewSelectionChanged(object sender, EventArgs e)
		{
			if (_selectionMode == CustomizationSelectionMode.MenuSelectionMode)
			{
				if (!IsPositionSelectionMode)
				{
					UpdateControlStates();
					if (_menuTreeTableView.SelectedNodes != null && _menuTreeTableView.SelectedNodes.Count > 0)
					{
						ITreeTableNode selectedTreeNode = _menuTreeTableView.GetModelNode(_menuTreeTableView.SelectedNodes[0]);
						if (selectedTreeNode is PopupMenuTreeTableNode)
						{
							MenuTreeTableSelectedNode = selectedTreeNode;
							SelectedCommandForInsertionPosition = null;
						}
					}
				}
			}
			else
			{
				UpdateControlStates();
				if (_menuTreeTableView.SelectedNodes != null && _menuTreeTableView.SelectedNodes.Count > 0)
				{
					ITreeTableNode selectedTreeNode = _menuTreeTableView.GetModelNode(_menuTreeTableView.SelectedNodes[0]);
					if (selectedTreeNode is CommandTreeTableNode2)
						_commandGuid = ((CommandTreeTableNode2)selectedTreeNode).CommandGuid;
					else _commandGuid = Guid.Empty;
				}
			}
			CheckOkButton();
		}

		/// <summary>
		/// Remembers the current Where choice, turns position selection off, and fills the combo
		/// with every Where value. The remembered choice is restored only if one existed; if none
		/// did, the combo stays without a selection.
		/// </summary>
		private void FillComboBox(ITreeTableNode node, ComboBox cbo)
		{
			bool stHasBeenSelected = false;
			Where stInitialWhereField = Where.After;
			if (cbo.SelectedItem != null)
			{
				Enum.TryParse(_cboMenuWhere.SelectedItem.ToString(), out stInitialWhereField);
				stHasBeenSelected = true;
			}
			cbo.Items.Clear();

			IsPositionSelectionMode = false;

			cbo.Items.AddRange(Enum.GetValues(typeof (Where)).Cast<Where>().Cast<Object>().ToArray());
			if (stHasBeenSelected)
				cbo.SelectedItem = stInitialWhereField;
		}

		/// <summary>
		/// In menu selection mode, OK needs a target node and a Where value. After or Before
		/// additionally need an anchor command or popup, while any other Where value is enough on
		/// its own. In the other modes, OK needs a non-empty command Guid.
		/// </summary>
		private void CheckOkButton()
		{
			bool okButtonEnabled = false;
			if (_selectionMode == CustomizationSelectionMode.MenuSelectionMode)
			{
				if (MenuTreeTableSelectedNode != null && _cboMenuWhere.SelectedItem != null)
				{
					Where selectedWhere;
					Enum.TryParse(_cboMenuWhere.SelectedItem.ToString(), out selectedWhere);
					if (_whereCommandList.Contains(selectedWhere))
					{
						if (SelectedCommandForInsertionPosition == null && SelectedPopupForInsertionPosition == null)
							okButtonEnabled = false;
						else okButtonEnabled = true;
					}
					else
						okButtonEnabled = true;
				}
				else okButtonEnabled = false;
			}
			else
			{
				if (_commandGuid != Guid.Empty)
					okButtonEnabled = true;
				else okButtonEnabled = false;

			}

			SetOkButton(okButtonEnabled);


		}
        
        /// <summary>
        /// After the form has loaded, choosing After or Before turns on position selection so that
        /// the next click picks the anchor. Any other value turns it off and drops the anchor
        /// command. The anchor popup is not cleared here.
        /// </summary>
        private void OnCboMenuWhereSelectedIndexChanged(object sender, EventArgs e)
        {
            Where selectedWhere;
            Enum.TryParse(_cboMenuWhere.SelectedItem.ToString(), out selectedWhere);
            if (_whereCommandList.Contains(selectedWhere) && _bFormLoaded)
            {
                IsPositionSelectionMode = true;
            }
            else
            {
                IsPositionSelectionMode = false;
				if (SelectedCommandForInsertionPosition != null && _bFormLoaded)
					SelectedCommandForInsertionPosition = null;
            }
	    	CheckOkButton();
        }

		/// <summary>
		/// Returns the value it assigned, which lets a caller use the call as an expression.
		/// </summary>
		private bool SetOkButton(bool bValue)
		{
			return (_okButton.Enabled = bValue);
		}

		private ITreeTableNode SelectedSingleMenuNode
		{
			get { return GetSelectedSingleNode(_menuTreeTableView); }
		}

		/// <summary>
		/// When the selection count is not exactly one, this passes null to GetModelNode, so the
		/// result for that case is whatever GetModelNode returns for null.
		/// </summary>
		private static ITreeTableNode GetSelectedSingleNode(TreeTableView view)
		{
			TreeTableViewNode selectedNode = view.SelectedNodes.Count == 1 ? view.SelectedNodes[0] : null;
			return view.GetModelNode(selectedNode);
		}

		/// <summary>
		/// The model adds the new popup relative to the single selected node. The nodes it returns
		/// are then selected and scrolled into view.
		/// </summary>
		private void OnMenuAddPopupMenuButtonClick(object sender, EventArgs e)
		{
			PopupMenuDialog dialog = new PopupMenuDialog();
			dialog.InitializeAdd();
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				string name;
				IDictionary<CultureInfo, string> names;
				dialog.GetResult(out name, out names);
				IEnumerable<ITreeTableNode> newNodes = _menuTreeTableModel.AddPopupMenu(name, names, SelectedSingleMenuNode);
				SetSelectedMenuNodes(newNodes);
			}
		}

		private void SetSelectedMenuNodes(IEnumerable<ITreeTableNode> nodes)
		{
			SetSelectedNodes(_menuTreeTableView, nodes);
		}

		private void SetSelectedToolbarNodes(IEnumerable<ITreeTableNode> nodes)
		{
			SetSelectedNodes(_toolbarTreeTableView, nodes);
		}

		/// <summary>
		/// Nodes with no view node are skipped. The last one that is found receives focus and is
		/// scrolled into view, and the tree itself then takes keyboard focus.
		/// </summary>
		private static void SetSelectedNodes(TreeTableView view, IEnumerable<ITreeTableNode> nodes)
		{
			view.DeselectAll();
			TreeTableViewNode nodeToFocus = null;
			foreach (ITreeTableNode node in nodes)
			{
				nodeToFocus = view.GetViewNode(node);
				if (nodeToFocus != null)
					nodeToFocus.Selected = true;
			}
			if (nodeToFocus != null)
			{
				nodeToFocus.Focus(0);
				nodeToFocus.EnsureVisible(0);
			}
			view.Select();
			view.Focus();
		}

		/// <summary>
		/// Copies the popup's localized names into a new dictionary, using GetLocalizedText with
		/// false for each culture the popup has. The edit dialog therefore works on a copy, and the
		/// model changes only when the dialog returns OK.
		/// </summary>
		private void OnMenuEditPopupMenuButtonClick(object sender, EventArgs e)
		{
            PopupMenuTreeTableNode selectedPopup = SelectedSingleMenuNode as PopupMenuTreeTableNode;
            if (selectedPopup == null) return;
			string stDefaultName = selectedPopup.Item.DefaultName;
			IDictionary<CultureInfo, string> dictNames = new LDictionary<CultureInfo, string>();

			foreach (CultureInfo culture in selectedPopup.Item.LocalizedNames.Keys) 
			{
				string stLocalizedName = selectedPopup.Item.GetLocalizedText(culture, false);
				dictNames[culture] = stLocalizedName;
			}

			PopupMenuDialog dialog = new PopupMenuDialog();
			dialog.InitializeEdit(stDefaultName, dictNames);
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				dialog.GetResult(out stDefaultName, out dictNames);
                // The selection is read again here rather than reusing selectedPopup. If it is no
                // longer a single popup, the model receives null.
                _menuTreeTableModel.ChangePopupMenu(SelectedSingleMenuNode as PopupMenuTreeTableNode, stDefaultName, dictNames);
			}
		}

		private void OnMenuDeleteButtonClick(object sender, EventArgs e)
		{
			ITreeTableNode[] stNodes = GetSelectedMenuNodes();
			_menuTreeTableModel.Delete(stNodes);
		}

		private ITreeTableNode[] GetSelectedMenuNodes()
		{
			return GetSelectedNodes(_menuTreeTableView);
		}
		
		private ITreeTableNode[] GetSelectedToolbarNodes()
		{
			return GetSelectedNodes(_toolbarTreeTableView);
		}

		/// <summary>
		/// Selected view nodes with no model node are left out, so the returned array may be
		/// shorter than the selection.
		/// </summary>
		private static ITreeTableNode[] GetSelectedNodes(TreeTableView view)
		{
			LList<ITreeTableNode> selectedNodes = new LList<ITreeTableNode>();
			foreach (TreeTableViewNode node in view.SelectedNodes)
			{
				ITreeTableNode modelNode = view.GetModelNode(node);
				if (modelNode != null) 
					selectedNodes.Add(modelNode);
			}
		    return selectedNodes.ToArray();
		}
		
		/// <summary>
		/// After moving, the same model nodes are selected again so the moved items stay selected
		/// in the view.
		/// </summary>
		private void OnMenuMoveUpButtonClick(object sender, EventArgs e)
		{
			ITreeTableNode[] stNodes = GetSelectedMenuNodes();
			_menuTreeTableModel.MoveUp(stNodes);
			SetSelectedMenuNodes(stNodes);
		}

		private void OnMenuMoveDownButtonClick(object sender, EventArgs e)
		{
			ITreeTableNode[] stNodes = GetSelectedMenuNodes();
			_menuTreeTableModel.MoveDown(stNodes);
			SetSelectedMenuNodes(stNodes);
		}

		/// <summary>
		/// Reloads the menu from the standard menu file path, using the same error handling as a
		/// user-chosen file.
		/// </summary>
		private void OnMenuResetButtonClick(object sender, EventArgs e)
		{
			string stMenuPath = Common.GetStandardOptMenuPath(null, true);
		    LoadMenuFile(stMenuPath);
		}

		#endregion


		#region Toolbar page

		private void OnToolbarMoveUpButtonClick(object sender, EventArgs e)
		{
			ITreeTableNode[] stNodes = GetSelectedToolbarNodes();
			_toolbarTreeTableModel.MoveUp(stNodes);
			SetSelectedToolbarNodes(stNodes);
		}

		private void OnToolbarMoveDownButtonClick(object sender, EventArgs e)
		{
			ITreeTableNode[] stNodes = GetSelectedToolbarNodes();
			_toolbarTreeTableModel.MoveDown(stNodes);
			SetSelectedToolbarNodes(stNodes);
		}

		private void OnToolbarDeleteButtonClick(object sender, EventArgs e)
		{
			ITreeTableNode[] stNodes = GetSelectedToolbarNodes();
			_toolbarTreeTableModel.Delete(stNodes);
		}

		/// <summary>
		/// Reloads the toolbars from the standard toolbar file path. A failure is reported and the
		/// current toolbars are kept.
		/// </summary>
		private void OnToolbarResetButtonClick(object sender, EventArgs e)
		{
			String stToolbarsPath = Common.GetStandardOptTbarPath(null, true);
		    LoadToolbarsFile(stToolbarsPath);
		}

		private void OnToolbarLoadButtonClick(object sender, EventArgs e)
		{
			if (_loadToolbarsFileDialog.ShowDialog(this) == DialogResult.OK)
				LoadToolbarsFile(_loadToolbarsFileDialog.FileName);
		}

		private ITreeTableNode SelectedSingleToolbarNode
		{
			get { return GetSelectedSingleNode(_toolbarTreeTableView); }
		}

		/// <summary>
		/// After adding, if exactly one node ends up selected, an in-place edit starts on it so the
		/// user can name the new toolbar.
		/// </summary>
		private void OnToolbarAddToolbarButton(object sender, EventArgs e)
		{
			IEnumerable<ITreeTableNode> newNodes = _toolbarTreeTableModel.AddToolbar(SelectedSingleToolbarNode);
			SetSelectedToolbarNodes(newNodes);
			if (_toolbarTreeTableView.SelectedNodes.Count == 1)
				_toolbarTreeTableView.SelectedNodes[0].BeginEdit(0);
		}

		/// <summary>
		/// Only in Toolbar mode does the toolbar selection choose the command Guid. In every mode
		/// it refreshes the button states and the OK button.
		/// </summary>
		private void OnToolbarTreeTableViewSelectionChanged(object sender, EventArgs e)
		{
			if (_selectionMode == CustomizationSelectionMode.Toolbar)
			{
				if (_toolbarTreeTableView.SelectedNodes != null && _toolbarTreeTableView.SelectedNodes.Count > 0)
				{
					ITreeTableNode selectedTreeNode = _toolbarTreeTableView.GetModelNode(_toolbarTreeTableView.SelectedNodes[0]);
					if (selectedTreeNode is CommandTreeTableNode2)
						_commandGuid = ((CommandTreeTableNode2)selectedTreeNode).CommandGuid;
					else _commandGuid = Guid.Empty;
				}
			}
			UpdateControlStates();
			CheckOkButton();
		}

		private void OnCboToolbarWhereSelectedIndexChanged(object sender, EventArgs e)
		{
			if (_selectionMode == CustomizationSelectionMode.Toolbar)
			{
				if (_commandGuid == Guid.Empty) 
					SetOkButton(false);
				else SetOkButton(true);
			}
		}

		public Guid GetCommandGuid()
		{
			return _commandGuid;
		}

		#endregion

		/// <summary>
		/// Writes the current menu structure as a Unicode XML archive to the chosen file. Any
		/// exception, including from file creation, is shown through the message service.
		/// </summary>
		private void OnMenuSaveButtonClick(object sender, EventArgs e)
		{
			try
			{
				if (_saveMenuFileDialog.ShowDialog(this) == DialogResult.OK)
				{
					using (Stream stream = AuthFile.Create(_saveMenuFileDialog.FileName))
					{
						if (stream == null)
							throw new ArgumentNullException("stream");

						IArchiveWriter stArchiveWriter = APEnvironment.CreateXmlArchiveWriter();
						Debug.Assert(stArchiveWriter != null);
						stArchiveWriter.Initialize(stream, Encoding.Unicode);

						stArchiveWriter.Save(_menuTreeTableModel.MenuStructure);
					}
				}
			}
			catch (Exception exception)
			{
				APEnvironment.Engine.MessageService.Error(exception.Message);
			}
		}

		/// <summary>
		/// Uses the same steps as the menu save, but writes the toolbar structure.
		/// </summary>
		private void OnToolbarSaveButtonClick(object sender, EventArgs e)
		{
			try
			{
				if (_saveToolbarsFileDialog.ShowDialog(this) == DialogResult.OK)
				{
					using (Stream stream = AuthFile.Create(_saveToolbarsFileDialog.FileName))
					{
						if (stream == null)
							throw new ArgumentNullException("stream");

						IArchiveWriter stArchiveWriter = APEnvironment.CreateXmlArchiveWriter();
						Debug.Assert(stArchiveWriter != null);
						stArchiveWriter.Initialize(stream, Encoding.Unicode);

						stArchiveWriter.Save(_toolbarTreeTableModel.ToolbarStructure);
					}
				}
			}
			catch (Exception exception)
			{
				APEnvironment.Engine.MessageService.Error(exception.Message);
			}
		}

		/// <summary>
		/// Only previews the item under the pointer in the selection labels and changes the cursor
		/// to a hand. The stored anchor stays unchanged until a click.
		/// </summary>
		private void OnMenuTreeTableViewMouseMove(object sender, MouseEventArgs e)
		{
			if (IsPositionSelectionMode)
			{
				TreeTableViewNode nodeAt = _menuTreeTableView.GetNodeAt(e.X, e.Y);
				ITreeTableNode selectedModelNode = _menuTreeTableView.GetModelNode(nodeAt);
				if (selectedModelNode is CommandTreeTableNode2)
				{
					_lbSelectionText.Text = Resources.LabelSelectionTextCommand;
					_lbSelection.Text = ((CommandTreeTableNode2)selectedModelNode).Name.Trim();
					Cursor.Current = Cursors.Hand;
				}
				else if (selectedModelNode is PopupMenuTreeTableNode)
				{
					_lbSelectionText.Text = Resources.LabelSelectionTextPopup;
					_lbSelection.Text = ((PopupMenuTreeTableNode)selectedModelNode).Item.DefaultName.Trim();
					Cursor.Current = Cursors.Hand;
				}
				else
				{
					_lbSelection.Text = string.Empty;
					Cursor.Current = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Click carries no coordinates, so the screen mouse position is converted to tree client
		/// coordinates. Clicking a command or popup stores it as the anchor, clears the other kind
		/// and leaves position-selection mode. Clicking elsewhere clears only the command anchor
		/// and keeps the mode on.
		/// </summary>
		private void OnMenuTreeTableViewClick(object sender, EventArgs e)
		{
			if (IsPositionSelectionMode)
			{
				Point mousePosition = _menuTreeTableView.PointToClient(new Point(MousePosition.X, MousePosition.Y));
				TreeTableViewNode nodeAt = _menuTreeTableView.GetNodeAt(mousePosition.X, mousePosition.Y);
				ITreeTableNode selectedModelNode = _menuTreeTableView.GetModelNode(nodeAt);
				if (selectedModelNode is CommandTreeTableNode2)
				{
					SelectedPopupForInsertionPosition = null;
					SelectedCommandForInsertionPosition = (CommandTreeTableNode2)selectedModelNode;
					IsPositionSelectionMode = false;
				}
				else if (selectedModelNode is PopupMenuTreeTableNode)
				{
					SelectedCommandForInsertionPosition = null;
					SelectedPopupForInsertionPosition = (PopupMenuTreeTableNode)selectedModelNode;
					IsPositionSelectionMode = false;
				}
				else
				{
					SelectedCommandForInsertionPosition = null;
				}
				CheckOkButton();
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Disposes the designer container when disposing is true, then lets the base Form dispose
		/// itself and its controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates every control, applies localized layout from the form's resources and wires the
		/// handlers. The menu tree allows one selection at a time, and the toolbar tree allows
		/// several and opens an editor on double-click. OK and Cancel are the form's accept and
		/// cancel buttons.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MenuSelectionDialog));
			this._tabControl = new TabControl();
			this._menuTabPage = new TabPage();
			this._cbPositionSelection = new CheckBox();
			this._gbPopup = new GroupBox();
			this._lbSelection = new Label();
			this._lbSelectionText = new Label();
			this._cboMenuWhere = new ComboBox();
			this._lbWhereText = new Label();
			this._lbSelectedPopup = new Label();
			this.lbNameText = new Label();
			this._menuSaveButton = new Button();
			this._menuResetButton = new Button();
			this._menuLoadButton = new Button();
			this._menuMoveDownButton = new Button();
			this._menuMoveUpButton = new Button();
			this._menuDeleteButton = new Button();
			this._menuEditPopupMenuButton = new Button();
			this._menuAddPopupMenuButton = new Button();
			this._menuTreeTableView = new TreeTableView();
			this._toolbarsTabPage = new TabPage();
			this._toolbarSaveButton = new Button();
			this._toolbarAddToolbarButton = new Button();
			this._toolbarLoadButton = new Button();
			this._toolbarResetButton = new Button();
			this._toolbarMoveDownButton = new Button();
			this._toolbarMoveUpButton = new Button();
			this._toolbarDeleteButton = new Button();
			this._toolbarTreeTableView = new TreeTableView();
			this._okButton = new Button();
			this._cancelButton = new Button();
			this._loadMenuFileDialog = new OpenFileDialog();
			this._saveMenuFileDialog = new SaveFileDialog();
			this._loadToolbarsFileDialog = new OpenFileDialog();
			this._saveToolbarsFileDialog = new SaveFileDialog();
			this._tabControl.SuspendLayout();
			this._menuTabPage.SuspendLayout();
			this._gbPopup.SuspendLayout();
			this._toolbarsTabPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// _tabControl
			// 
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Controls.Add(this._menuTabPage);
			this._tabControl.Controls.Add(this._toolbarsTabPage);
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			// 
			// _menuTabPage
			// 
			this._menuTabPage.Controls.Add(this._cbPositionSelection);
			this._menuTabPage.Controls.Add(this._gbPopup);
			this._menuTabPage.Controls.Add(this._menuSaveButton);
			this._menuTabPage.Controls.Add(this._menuResetButton);
			this._menuTabPage.Controls.Add(this._menuLoadButton);
			this._menuTabPage.Controls.Add(this._menuMoveDownButton);
			this._menuTabPage.Controls.Add(this._menuMoveUpButton);
			this._menuTabPage.Controls.Add(this._menuDeleteButton);
			this._menuTabPage.Controls.Add(this._menuEditPopupMenuButton);
			this._menuTabPage.Controls.Add(this._menuAddPopupMenuButton);
			this._menuTabPage.Controls.Add(this._menuTreeTableView);
			resources.ApplyResources(this._menuTabPage, "_menuTabPage");
			this._menuTabPage.Name = "_menuTabPage";
			this._menuTabPage.UseVisualStyleBackColor = true;
			// 
			// _cbPositionSelection
			// 
			resources.ApplyResources(this._cbPositionSelection, "_cbPositionSelection");
			this._cbPositionSelection.Name = "_cbPositionSelection";
			this._cbPositionSelection.UseVisualStyleBackColor = true;
			// 
			// _gbPopup
			// 
			resources.ApplyResources(this._gbPopup, "_gbPopup");
			this._gbPopup.Controls.Add(this._lbSelection);
			this._gbPopup.Controls.Add(this._lbSelectionText);
			this._gbPopup.Controls.Add(this._cboMenuWhere);
			this._gbPopup.Controls.Add(this._lbWhereText);
			this._gbPopup.Controls.Add(this._lbSelectedPopup);
			this._gbPopup.Controls.Add(this.lbNameText);
			this._gbPopup.Name = "_gbPopup";
			this._gbPopup.TabStop = false;
			// 
			// _lbSelection
			// 
			resources.ApplyResources(this._lbSelection, "_lbSelection");
			this._lbSelection.Name = "_lbSelection";
			// 
			// _lbSelectionText
			// 
			resources.ApplyResources(this._lbSelectionText, "_lbSelectionText");
			this._lbSelectionText.Name = "_lbSelectionText";
			// 
			// _cboMenuWhere
			// 
			this._cboMenuWhere.DropDownStyle = ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._cboMenuWhere, "_cboMenuWhere");
			this._cboMenuWhere.FormattingEnabled = true;
			this._cboMenuWhere.Name = "_cboMenuWhere";
			this._cboMenuWhere.SelectedIndexChanged += new EventHandler(this.OnCboMenuWhereSelectedIndexChanged);
			// 
			// _lbWhereText
			// 
			resources.ApplyResources(this._lbWhereText, "_lbWhereText");
			this._lbWhereText.Name = "_lbWhereText";
			// 
			// _lbSelectedPopup
			// 
			resources.ApplyResources(this._lbSelectedPopup, "_lbSelectedPopup");
			this._lbSelectedPopup.Name = "_lbSelectedPopup";
			// 
			// lbNameText
			// 
			resources.ApplyResources(this.lbNameText, "lbNameText");
			this.lbNameText.Name = "lbNameText";
			// 
			// _menuSaveButton
			// 
			resources.ApplyResources(this._menuSaveButton, "_menuSaveButton");
			this._menuSaveButton.Name = "_menuSaveButton";
			this._menuSaveButton.UseVisualStyleBackColor = true;
			this._menuSaveButton.Click += new EventHandler(this.OnMenuSaveButtonClick);
			// 
			// _menuResetButton
			// 
			resources.ApplyResources(this._menuResetButton, "_menuResetButton");
			this._menuResetButton.Name = "_menuResetButton";
			this._menuResetButton.UseVisualStyleBackColor = true;
			this._menuResetButton.Click += new EventHandler(this.OnMenuResetButtonClick);
			// 
			// _menuLoadButton
			// 
			resources.ApplyResources(this._menuLoadButton, "_menuLoadButton");
			this._menuLoadButton.Name = "_menuLoadButton";
			this._menuLoadButton.UseVisualStyleBackColor = true;
			this._menuLoadButton.Click += new EventHandler(this.OnMenuLoadButtonClick);
			// 
			// _menuMoveDownButton
			// 
			resources.ApplyResources(this._menuMoveDownButton, "_menuMoveDownButton");
			this._menuMoveDownButton.Name = "_menuMoveDownButton";
			this._menuMoveDownButton.UseVisualStyleBackColor = true;
			this._menuMoveDownButton.Click += new EventHandler(this.OnMenuMoveDownButtonClick);
			// 
			// _menuMoveUpButton
			// 
			resources.ApplyResources(this._menuMoveUpButton, "_menuMoveUpButton");
			this._menuMoveUpButton.Name = "_menuMoveUpButton";
			this._menuMoveUpButton.UseVisualStyleBackColor = true;
			this._menuMoveUpButton.Click += new EventHandler(this.OnMenuMoveUpButtonClick);
			// 
			// _menuDeleteButton
			// 
			resources.ApplyResources(this._menuDeleteButton, "_menuDeleteButton");
			this._menuDeleteButton.Name = "_menuDeleteButton";
			this._menuDeleteButton.UseVisualStyleBackColor = true;
			this._menuDeleteButton.Click += new EventHandler(this.OnMenuDeleteButtonClick);
			// 
			// _menuEditPopupMenuButton
			// 
			resources.ApplyResources(this._menuEditPopupMenuButton, "_menuEditPopupMenuButton");
			this._menuEditPopupMenuButton.Name = "_menuEditPopupMenuButton";
			this._menuEditPopupMenuButton.UseVisualStyleBackColor = true;
			this._menuEditPopupMenuButton.Click += new EventHandler(this.OnMenuEditPopupMenuButtonClick);
			// 
			// _menuAddPopupMenuButton
			// 
			resources.ApplyResources(this._menuAddPopupMenuButton, "_menuAddPopupMenuButton");
			this._menuAddPopupMenuButton.Name = "_menuAddPopupMenuButton";
			this._menuAddPopupMenuButton.UseVisualStyleBackColor = true;
			this._menuAddPopupMenuButton.Click += new EventHandler(this.OnMenuAddPopupMenuButtonClick);
			// 
			// _menuTreeTableView
			// 
			this._menuTreeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this._menuTreeTableView, "_menuTreeTableView");
			this._menuTreeTableView.AutoRestoreSelection = false;
			this._menuTreeTableView.BackColor = SystemColors.Window;
			this._menuTreeTableView.BorderStyle = BorderStyle.Fixed3D;
			this._menuTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._menuTreeTableView.ForceFocusOnClick = false;
			this._menuTreeTableView.GridLines = false;
			this._menuTreeTableView.HeaderStyle = ColumnHeaderStyle.None;
			this._menuTreeTableView.HideSelection = false;
			this._menuTreeTableView.ImmediateEdit = false;
			this._menuTreeTableView.Indent = 20;
			this._menuTreeTableView.KeepColumnWidthsAdjusted = true;
			this._menuTreeTableView.Model = null;
			this._menuTreeTableView.MultiSelect = false;
			this._menuTreeTableView.Name = "_menuTreeTableView";
			this._menuTreeTableView.NoSearchStrings = false;
			this._menuTreeTableView.OnlyWhenFocused = false;
			this._menuTreeTableView.OpenEditOnDblClk = false;
			this._menuTreeTableView.ReadOnly = false;
			this._menuTreeTableView.Scrollable = true;
			this._menuTreeTableView.ShowLines = false;
			this._menuTreeTableView.ShowPlusMinus = true;
			this._menuTreeTableView.ShowRootLines = true;
			this._menuTreeTableView.ToggleOnDblClk = false;
			this._menuTreeTableView.SelectionChanged += new EventHandler(this.OnMenuTreeTableViewSelectionChanged);
			this._menuTreeTableView.Click += new EventHandler(this.OnMenuTreeTableViewClick);
			this._menuTreeTableView.MouseMove += new MouseEventHandler(this.OnMenuTreeTableViewMouseMove);
			// 
			// _toolbarsTabPage
			// 
			this._toolbarsTabPage.Controls.Add(this._toolbarSaveButton);
			this._toolbarsTabPage.Controls.Add(this._toolbarAddToolbarButton);
			this._toolbarsTabPage.Controls.Add(this._toolbarLoadButton);
			this._toolbarsTabPage.Controls.Add(this._toolbarResetButton);
			this._toolbarsTabPage.Controls.Add(this._toolbarMoveDownButton);
			this._toolbarsTabPage.Controls.Add(this._toolbarMoveUpButton);
			this._toolbarsTabPage.Controls.Add(this._toolbarDeleteButton);
			this._toolbarsTabPage.Controls.Add(this._toolbarTreeTableView);
			resources.ApplyResources(this._toolbarsTabPage, "_toolbarsTabPage");
			this._toolbarsTabPage.Name = "_toolbarsTabPage";
			this._toolbarsTabPage.UseVisualStyleBackColor = true;
			// 
			// _toolbarSaveButton
			// 
			resources.ApplyResources(this._toolbarSaveButton, "_toolbarSaveButton");
			this._toolbarSaveButton.Name = "_toolbarSaveButton";
			this._toolbarSaveButton.UseVisualStyleBackColor = true;
			this._toolbarSaveButton.Click += new EventHandler(this.OnToolbarSaveButtonClick);
			// 
			// _toolbarAddToolbarButton
			// 
			resources.ApplyResources(this._toolbarAddToolbarButton, "_toolbarAddToolbarButton");
			this._toolbarAddToolbarButton.Name = "_toolbarAddToolbarButton";
			this._toolbarAddToolbarButton.UseVisualStyleBackColor = true;
			this._toolbarAddToolbarButton.Click += new EventHandler(this.OnToolbarAddToolbarButton);
			// 
			// _toolbarLoadButton
			// 
			resources.ApplyResources(this._toolbarLoadButton, "_toolbarLoadButton");
			this._toolbarLoadButton.Name = "_toolbarLoadButton";
			this._toolbarLoadButton.UseVisualStyleBackColor = true;
			this._toolbarLoadButton.Click += new EventHandler(this.OnToolbarLoadButtonClick);
			// 
			// _toolbarResetButton
			// 
			resources.ApplyResources(this._toolbarResetButton, "_toolbarResetButton");
			this._toolbarResetButton.Name = "_toolbarResetButton";
			this._toolbarResetButton.UseVisualStyleBackColor = true;
			this._toolbarResetButton.Click += new EventHandler(this.OnToolbarResetButtonClick);
			// 
			// _toolbarMoveDownButton
			// 
			resources.ApplyResources(this._toolbarMoveDownButton, "_toolbarMoveDownButton");
			this._toolbarMoveDownButton.Name = "_toolbarMoveDownButton";
			this._toolbarMoveDownButton.UseVisualStyleBackColor = true;
			this._toolbarMoveDownButton.Click += new EventHandler(this.OnToolbarMoveDownButtonClick);
			// 
			// _toolbarMoveUpButton
			// 
			resources.ApplyResources(this._toolbarMoveUpButton, "_toolbarMoveUpButton");
			this._toolbarMoveUpButton.Name = "_toolbarMoveUpButton";
			this._toolbarMoveUpButton.UseVisualStyleBackColor = true;
			this._toolbarMoveUpButton.Click += new EventHandler(this.OnToolbarMoveUpButtonClick);
			// 
			// _toolbarDeleteButton
			// 
			resources.ApplyResources(this._toolbarDeleteButton, "_toolbarDeleteButton");
			this._toolbarDeleteButton.Name = "_toolbarDeleteButton";
			this._toolbarDeleteButton.UseVisualStyleBackColor = true;
			this._toolbarDeleteButton.Click += new EventHandler(this.OnToolbarDeleteButtonClick);
			// 
			// _toolbarTreeTableView
			// 
			this._toolbarTreeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this._toolbarTreeTableView, "_toolbarTreeTableView");
			this._toolbarTreeTableView.AutoRestoreSelection = false;
			this._toolbarTreeTableView.BackColor = SystemColors.Window;
			this._toolbarTreeTableView.BorderStyle = BorderStyle.Fixed3D;
			this._toolbarTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._toolbarTreeTableView.ForceFocusOnClick = false;
			this._toolbarTreeTableView.GridLines = false;
			this._toolbarTreeTableView.HeaderStyle = ColumnHeaderStyle.None;
			this._toolbarTreeTableView.HideSelection = false;
			this._toolbarTreeTableView.ImmediateEdit = false;
			this._toolbarTreeTableView.Indent = 20;
			this._toolbarTreeTableView.KeepColumnWidthsAdjusted = true;
			this._toolbarTreeTableView.Model = null;
			this._toolbarTreeTableView.MultiSelect = true;
			this._toolbarTreeTableView.Name = "_toolbarTreeTableView";
			this._toolbarTreeTableView.NoSearchStrings = false;
			this._toolbarTreeTableView.OnlyWhenFocused = false;
			this._toolbarTreeTableView.OpenEditOnDblClk = true;
			this._toolbarTreeTableView.ReadOnly = false;
			this._toolbarTreeTableView.Scrollable = true;
			this._toolbarTreeTableView.ShowLines = false;
			this._toolbarTreeTableView.ShowPlusMinus = true;
			this._toolbarTreeTableView.ShowRootLines = true;
			this._toolbarTreeTableView.ToggleOnDblClk = false;
			this._toolbarTreeTableView.SelectionChanged += new EventHandler(this.OnToolbarTreeTableViewSelectionChanged);
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = DialogResult.OK;
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _loadMenuFileDialog
			// 
			this._loadMenuFileDialog.DefaultExt = "*.opt.menu";
			resources.ApplyResources(this._loadMenuFileDialog, "_loadMenuFileDialog");
			// 
			// _saveMenuFileDialog
			// 
			this._saveMenuFileDialog.DefaultExt = "*.opt.menu";
			resources.ApplyResources(this._saveMenuFileDialog, "_saveMenuFileDialog");
			// 
			// _loadToolbarsFileDialog
			// 
			this._loadToolbarsFileDialog.DefaultExt = "*.opt.tbar";
			resources.ApplyResources(this._loadToolbarsFileDialog, "_loadToolbarsFileDialog");
			// 
			// _saveToolbarsFileDialog
			// 
			this._saveToolbarsFileDialog.DefaultExt = "*.opt.tbar";
			resources.ApplyResources(this._saveToolbarsFileDialog, "_saveToolbarsFileDialog");
			// 
			// MenuSelectionDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._tabControl);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MenuSelectionDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new EventHandler(this.OnLoad);
			this._tabControl.ResumeLayout(false);
			this._menuTabPage.ResumeLayout(false);
			this._menuTabPage.PerformLayout();
			this._gbPopup.ResumeLayout(false);
			this._gbPopup.PerformLayout();
			this._toolbarsTabPage.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
