/*
 * Drives the dialog that edits a popup menu's default text and its per-culture translations. The
 * caller sets it up with InitializeAdd or InitializeEdit, shows it, and then reads the outcome
 * with GetResult. The add button opens a three-level culture menu: installed cultures first, other
 * neutral cultures under a More item, then the remaining specific cultures under a further More
 * item. The three culture lists are computed once and kept in static fields shared by every
 * instance, while each dialog builds its own menu items lazily on first use. Choosing a culture
 * finds or adds its row and starts editing its text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	public partial class PopupMenuDialog : Form
	{
		public PopupMenuDialog()
		{
			InitializeComponent();
			_localizedTextsModel = new LocalizedTextsTreeTableModel();
			// The model is attached after InitializeComponent, because the designer code sets the
			// view's Model to null.
			_treeTableView.Model = _localizedTextsModel;
		}

		/// <summary>
		/// Only the caption is set here. The default text and the table start empty, so OK stays
		/// disabled until text is typed.
		/// </summary>
		internal void InitializeAdd()
		{
			this.Text = Properties.Resources.AddPopupMenu;
		}

		internal void InitializeEdit(string defaultText, IDictionary<CultureInfo, string> localizedTexts)
		{
			this.Text = Properties.Resources.EditPopupMenuCaption;
			_defaultText = defaultText;
			// Setting the box also fires OnDefaultTextChanged, which stores the same value and
			// refreshes the button states.
			_defaultTextBox.Text = defaultText;
			_localizedTextsModel.Initialize(localizedTexts);
		}

		internal void GetResult(out string defaultText, out IDictionary<CultureInfo, string> localizedTexts)
		{
			// Convert the data retrieved from the model back into the orig. data format
			defaultText = _defaultText;
			// Rows whose text is null or empty are left out, so a culture that was added but never
			// filled in does not reach the result. Example: rows German "Datei" and French "" give
			// a dictionary holding German only.
			localizedTexts = new LDictionary<CultureInfo, string>();
			for (int i = 0; i < _localizedTextsModel.Sentinel.ChildCount; i++)
			{
				LocalizedTextTreeTableNode node = _localizedTextsModel.Sentinel.GetChild(i) as LocalizedTextTreeTableNode;
				if (node != null)
				{
					if (!string.IsNullOrEmpty(node.Text))
					{
						localizedTexts[node.CultureInfo] = node.Text;
					}
				}
			}
		}

		private void OnAddLanguageButtonClick(object sender, EventArgs e)
		{
			// The lists are built on the first click in any dialog and then reused. The wait
			// cursor covers the scan and is reset in finally even if the scan throws.
			if (null == s_firstLevelLanguages || null == s_secondLevelLanguages || null == s_thirdLevelLanguages)
			{
				try
				{
					// All installed cultures are first-level-languages
					Cursor = Cursors.WaitCursor;
					LHashSet<CultureInfo> installedCultures = new LHashSet<CultureInfo>();
					LHashSet<CultureInfo> firstLevelLanguages = new LHashSet<CultureInfo>();
					LHashSet<CultureInfo> secondLevelLanguages = new LHashSet<CultureInfo>();

					foreach (Guid uniqueId in ComponentManager.Singleton.PlugInCache.GetPlugInsFast())
					{
						// For each plug-in, the version chosen by the profile's version constraint
						// decides which cultures count as installed. Plug-ins without a
						// constraint, without versions or without a matching version are skipped.
						VersionConstraint versionConstraint = APEnvironment.Profile.GetVersionConstraint(uniqueId);
						IEnumerable<Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(uniqueId);
						if (versionConstraint != null && versions != null)
						{
							Version version = versionConstraint.FindVersionFast(versions);
							if (version != null)
							{
								PlugInName pluginName = new PlugInName(uniqueId, version);
								foreach (CultureInfo cultureInfo in ComponentManager.Singleton.PlugInCache.GetPlugInInformation(pluginName).CulturesFast)
								{
									// The invariant culture is excluded at each stage, so it never
									// appears in any menu.
									if (!CultureInfo.InvariantCulture.Equals(cultureInfo))
									{
										installedCultures.Add(cultureInfo);
									}
								}
							}
						}
					}
					// Cultures available in online help also count as installed, but only when the
					// service implements IOnlineHelpService2.
					IOnlineHelpService2 onlineHelpService = Common.CreateOnlineHelpService() as IOnlineHelpService2;
					if (onlineHelpService != null)
					{
						foreach (CultureInfo cultureInfo in onlineHelpService.GetAvailableCultures())
						{
							if (!CultureInfo.InvariantCulture.Equals(cultureInfo))
							{
								installedCultures.Add(cultureInfo);
							}
						}
					}

					foreach (CultureInfo cultureInfo in CultureInfo.GetCultures(CultureTypes.AllCultures))
					{
						if (!CultureInfo.InvariantCulture.Equals(cultureInfo))
						{
							if (!installedCultures.Contains(cultureInfo))
							{
								// Cultures that are not installed are split by parent. Those whose
								// parent is null or invariant, the neutral languages such as
								// English, go to the second menu level. The rest, such as English
								// (United States), go to the third.
								if (cultureInfo.Parent == null || CultureInfo.InvariantCulture.Equals(cultureInfo.Parent))
								{
									firstLevelLanguages.Add(cultureInfo);
								}
								else
								{
									secondLevelLanguages.Add(cultureInfo);
								}
							}
						}
					}

					// The names shift here: installed cultures become the first level, the neutral
					// set becomes the second, and the specific set becomes the third. Each is
					// stored as a sorted list.
					s_firstLevelLanguages = GetSortedCultureInfos(installedCultures);
					s_secondLevelLanguages = GetSortedCultureInfos(firstLevelLanguages);
					s_thirdLevelLanguages = GetSortedCultureInfos(secondLevelLanguages);
				}
				finally
				{
					Cursor = Cursors.Default;
				}
			}
			// The menu strip belongs to this dialog instance and is filled only once. Later clicks
			// just show it again.
			if (0 == _contextMenuStrip.Items.Count)
			{
				try
				{
					Cursor = Cursors.WaitCursor;

					foreach (CultureInfo cultureInfo in GetSortedCultureInfos(s_firstLevelLanguages))
					{
						ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(cultureInfo.DisplayName);
						toolStripMenuItem.Tag = cultureInfo;
						toolStripMenuItem.Click += OnAddCulture;
						_contextMenuStrip.Items.Add(toolStripMenuItem);
					}
					{
						ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(Properties.Resources.More);
						toolStripMenuItem.DropDownOpening += OnSecondLevelDropDownOpening;
						_contextMenuStrip.Items.Add(new ToolStripSeparator());
						_contextMenuStrip.Items.Add(toolStripMenuItem);
					}
				}
				finally
				{
					Cursor = Cursors.Default;
				}
			}
			// Opens the menu just past the add button's right edge, level with its top.
			_contextMenuStrip.Show(_addLanguageButton, new Point(_addLanguageButton.Width + 1, 0));
		}

		/// <summary>
		/// Collects the model nodes behind the selected view rows into a separate list before
		/// removing them from the model.
		/// </summary>
		private void OnRemoveLanguageButtonClick(object sender, EventArgs e)
		{
			LList<LocalizedTextTreeTableNode> nodes = new LList<LocalizedTextTreeTableNode>();
			foreach (TreeTableViewNode treeTableViewNode in _treeTableView.SelectedNodes)
			{
				LocalizedTextTreeTableNode localizedTextNode = _treeTableView.GetModelNode(treeTableViewNode) as LocalizedTextTreeTableNode;
				if (localizedTextNode != null)
				{
					nodes.Add(localizedTextNode);
				}
			}
			_localizedTextsModel.RemoveNodes(nodes);
		}

		/// <summary>
		/// Fills the first More submenu only on its first opening. The HasDropDownItems check keeps
		/// later openings from adding duplicate items.
		/// </summary>
		private void OnSecondLevelDropDownOpening(object sender, EventArgs e)
		{
			ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
			if (toolStripMenuItem != null)
			{
				if (!toolStripMenuItem.HasDropDownItems)
				{
					foreach (CultureInfo cultureInfo in GetSortedCultureInfos(s_secondLevelLanguages))
					{
						ToolStripMenuItem subToolStripMenuItem = new ToolStripMenuItem(cultureInfo.DisplayName);
						subToolStripMenuItem.Tag = cultureInfo;
						subToolStripMenuItem.Click += OnAddCulture;
						toolStripMenuItem.DropDownItems.Add(subToolStripMenuItem);
					}
					ToolStripMenuItem moreToolStripMenuItem = new ToolStripMenuItem(Properties.Resources.More);
					moreToolStripMenuItem.DropDownOpening += OnThirdLevelDropDownOpening;
					toolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());
					toolStripMenuItem.DropDownItems.Add(moreToolStripMenuItem);
				}
			}
		}

		/// <summary>
		/// Uses the same lazy fill for the deepest level, which has no further More item.
		/// </summary>
		private void OnThirdLevelDropDownOpening(object sender, EventArgs e)
		{
			ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
			if (toolStripMenuItem != null)
			{
				if (!toolStripMenuItem.HasDropDownItems)
				{
					foreach (CultureInfo cultureInfo in GetSortedCultureInfos(s_thirdLevelLanguages))
					{
						ToolStripMenuItem subToolStripMenuItem = new ToolStripMenuItem(cultureInfo.DisplayName);
						subToolStripMenuItem.Tag = cultureInfo;
						subToolStripMenuItem.Click += OnAddCulture;
						toolStripMenuItem.DropDownItems.Add(subToolStripMenuItem);
					}
				}
			}
		}

		/// <summary>
		/// Each menu item carries its culture in Tag. The row is found or created, then selected
		/// alone, focused and opened for editing in the text column, so the user can type the
		/// translation at once.
		/// </summary>
		private void OnAddCulture(object sender, EventArgs e)
		{
			ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
			CultureInfo cultureInfo = toolStripMenuItem != null ? toolStripMenuItem.Tag as CultureInfo : null;
			if (cultureInfo != null)
			{
				ITreeTableNode localizedTextNode = _localizedTextsModel.AddCulture(cultureInfo);
				TreeTableViewNode treeTableViewNode = _treeTableView.GetViewNode(localizedTextNode);
				if (treeTableViewNode != null)
				{
					_treeTableView.DeselectAll();
					treeTableViewNode.Selected = true;
					treeTableViewNode.Focus(1);
					treeTableViewNode.BeginEdit(1);
				}
			}
		}

		/// <summary>
		/// Copies the input into a new list and sorts it by display name with a case-sensitive,
		/// culture-aware comparison. The source collection is not changed.
		/// </summary>
		private static IEnumerable<CultureInfo> GetSortedCultureInfos(IEnumerable<CultureInfo> unsortedCollection)
		{
			LList<CultureInfo> sortedCultureInfos = new LList<CultureInfo>(unsortedCollection);
			sortedCultureInfos.Sort(
				new Comparison<CultureInfo>(delegate(CultureInfo ci1, CultureInfo ci2)
				{
					return string.Compare(ci1.DisplayName, ci2.DisplayName);
				}));
			return sortedCultureInfos;
		}

		private void OnDefaultTextChanged(object sender, EventArgs e)
		{
			_defaultText = _defaultTextBox.Text;
			UpdateControlStates();
		}

		/// <summary>
		/// OK requires a non-empty default text, and Remove requires at least one selected row.
		/// This runs on load, on text edits and on selection changes.
		/// </summary>
		private void UpdateControlStates()
		{
			// enable/disable buttons
			_okButton.Enabled = (!string.IsNullOrEmpty(_defaultTextBox.Text));
			_removeLanguageButton.Enabled = (0 < _treeTableView.SelectedNodes.Count);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			UpdateControlStates();
		}

		private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		#region fields

		private string _defaultText;
		private LocalizedTextsTreeTableModel _localizedTextsModel;

		/// <summary>
		/// These lists are static, so they are computed once per process and shared by all dialogs.
		/// A null value means they have not been built yet.
		/// </summary>
		static IEnumerable<CultureInfo> s_firstLevelLanguages = null;
		static IEnumerable<CultureInfo> s_secondLevelLanguages = null;
		static IEnumerable<CultureInfo> s_thirdLevelLanguages = null;
		#endregion
	}
}
