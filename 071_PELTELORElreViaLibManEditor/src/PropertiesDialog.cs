/*
 * Shows and collects the properties of the selected library manager items in a fixed-layout
 * dialog. Initialize looks the items up by id, shows a namespace only when all items share it, and
 * turns each attribute into a three-state box through Combine. The version list is enabled only
 * for one managed library whose name parses, and the default library box only for one placeholder.
 * Initialize then snapshots what is shown, and HasChanges compares the current values with that
 * snapshot, so it must follow Initialize.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// The properties of the selected libraries of the library manager: namespace, the four
	/// attributes, and for one library its version (the installed versions of its title and
	/// company that no blacklist names, or "*" for the newest) or, for one placeholder, its
	/// default library. Where the selected libraries differ a value starts empty or
	/// indeterminate and stays as each library has it unless the user sets it.
	/// </summary>
	internal class PropertiesDialog : Form
	{
		private readonly TextBox _namespaceTextBox = new TextBox();
		/// <summary>
		/// Disabled until Initialize fills it; while disabled, Version returns empty.
		/// </summary>
		private readonly ComboBox _versionComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Enabled = false };
		private readonly TextBox _defaultLibraryTextBox = new TextBox { Enabled = false };
		private readonly CheckBox _hideCheckBox = new CheckBox { Text = "Hide when referenced as dependency", ThreeState = true };
		private readonly CheckBox _publishCheckBox = new CheckBox { Text = "Publish all symbols in the container", ThreeState = true };
		private readonly CheckBox _qualifiedCheckBox = new CheckBox { Text = "Qualified access only", ThreeState = true };
		private readonly CheckBox _optionalCheckBox = new CheckBox { Text = "Optional", ThreeState = true };

		/// <summary>
		/// Snapshots taken at the end of Initialize for HasChanges; null before it.
		/// </summary>
		private string _stInitialNamespace, _stInitialVersion, _stInitialDefaultLibrary;
		private CheckState[] _initialStates;

		public PropertiesDialog()
		{
			Text = Strings.Properties_Name;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(380, 290);
			AddRow(0, "Namespace:", _namespaceTextBox);
			AddRow(1, "Version:", _versionComboBox);
			AddRow(2, "Default library:", _defaultLibraryTextBox);
			CheckBox[] boxes = { _hideCheckBox, _publishCheckBox, _qualifiedCheckBox, _optionalCheckBox };
			for (int i = 0; i < boxes.Length; i++)
			{
				// The boxes sit below the three rows, 30 pixels apart: y = 105, 135, 165, 195.
				boxes[i].Location = new Point(10, 105 + i * 30);
				boxes[i].Size = new Size(360, 22);
				Controls.Add(boxes[i]);
			}
			Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(210, 255), Size = new Size(75, 23) };
			Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(295, 255), Size = new Size(75, 23) };
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			AcceptButton = okButton;
			CancelButton = cancelButton;
		}

		private void AddRow(int nRow, string stLabel, Control control)
		{
			// Rows are 30 pixels apart and the label sits 3 pixels lower than its control.
			Controls.Add(new Label { Text = stLabel, Location = new Point(10, 13 + nRow * 30), Size = new Size(100, 20) });
			control.Location = new Point(110, 10 + nRow * 30);
			control.Size = new Size(260, 20);
			Controls.Add(control);
		}

		private static CheckState Combine(IEnumerable<bool> values)
		{
			// [true, true] gives Checked, [true, false] Indeterminate; an empty list has no single
			// value and also gives Indeterminate.
			bool[] distinct = values.Distinct().ToArray();
			if (distinct.Length != 1)
				return CheckState.Indeterminate;
			return distinct[0] ? CheckState.Checked : CheckState.Unchecked;
		}

		public void Initialize(ILibManObject libManObject, long[] itemIds, IList<string> blacklisted)
		{
			// Ids the object cannot find are dropped; with none left the namespace is empty and
			// every box indeterminate.
			ILibManItem[] items = itemIds.Select(id => libManObject.Find(id)).Where(item => item != null).ToArray();
			string[] namespaces = items.Select(item => item.Namespace).Distinct().ToArray();
			_namespaceTextBox.Text = namespaces.Length == 1 ? namespaces[0] : string.Empty;

			ExtendedLibManItemAttributes[] attributes = items.Select(ExtendedLibManItemAttributes.CreateFromItem).ToArray();
			_hideCheckBox.CheckState = Combine(attributes.Select(a => a.HideWhenReferencedAsDependency));
			_publishCheckBox.CheckState = Combine(attributes.Select(a => a.PublishSymbolsInContainer));
			_qualifiedCheckBox.CheckState = Combine(attributes.Select(a => a.QualifiedOnly));
			_optionalCheckBox.CheckState = Combine(attributes.Select(a => a.Optional));

			if (items.Length == 1 && items[0] is IManagedLibManItem)
			{
				string stTitle, stCompany;
				AbstractVersion version;
				if (Common.ParseDisplayName(items[0].Name, out stTitle, out version, out stCompany))
				{
					// "*" comes first, then the matching installed versions, newest first.
					_versionComboBox.Items.Add("*");
					// Title and company are matched ignoring case against the trimmed parsed
					// parts; with a blacklist, blacklisted display names are left out.
					foreach (IManagedLibrary library in APEnvironment.ManagedLibraryMgr.GetAllLibraries(true)
						.Where(l => string.Equals(l.Title, stTitle.Trim(), StringComparison.OrdinalIgnoreCase) && string.Equals(l.Company, stCompany.Trim(), StringComparison.OrdinalIgnoreCase))
						.Where(l => blacklisted == null || !Common.IsLibraryBlacklistedInDeviceDescr(l.DisplayName, blacklisted))
						.OrderByDescending(l => l.Version))
						_versionComboBox.Items.Add(library.Version.ToString());
					string stVersion = version.ToString().Trim();
					// A version that is not installed or was filtered out is appended, so the
					// current one can still be selected.
					if (!_versionComboBox.Items.Contains(stVersion))
						_versionComboBox.Items.Add(stVersion);
					_versionComboBox.SelectedItem = stVersion;
					_versionComboBox.Enabled = true;
				}
			}
			else if (items.Length == 1 && items[0] is IPlaceholderLibManItem)
			{
				_defaultLibraryTextBox.Text = ((IPlaceholderLibManItem)items[0]).DefaultResolution;
				_defaultLibraryTextBox.Enabled = true;
			}

			// Taken after all controls are filled, so the snapshot matches what the user first
			// sees.
			_stInitialNamespace = _namespaceTextBox.Text;
			_stInitialVersion = Version;
			_stInitialDefaultLibrary = DefaultLibrary;
			_initialStates = CheckStates;
		}

		private CheckState[] CheckStates
		{
			// The order hide, publish, qualified, optional must stay the same as when
			// _initialStates was taken.
			get { return new[] { HideWhenReferencedAsDependency, PublishSymbolsInContainer, QualifiedAccessOnly, Optional }; }
		}

		/// <summary>The namespace, or empty when the selected libraries differ and it was left so.</summary>
		public string Namespace
		{
			get { return _namespaceTextBox.Text.Trim(); }
		}

		/// <summary>The version chosen for the one managed library, else empty.</summary>
		public string Version
		{
			get { return _versionComboBox.Enabled && _versionComboBox.SelectedItem != null ? (string)_versionComboBox.SelectedItem : string.Empty; }
		}

		/// <summary>The default library of the one placeholder, else empty.</summary>
		public string DefaultLibrary
		{
			get { return _defaultLibraryTextBox.Enabled ? _defaultLibraryTextBox.Text.Trim() : string.Empty; }
		}

		public CheckState HideWhenReferencedAsDependency
		{
			get { return _hideCheckBox.CheckState; }
		}

		public CheckState PublishSymbolsInContainer
		{
			get { return _publishCheckBox.CheckState; }
		}

		public CheckState QualifiedAccessOnly
		{
			get { return _qualifiedCheckBox.CheckState; }
		}

		public CheckState Optional
		{
			get { return _optionalCheckBox.CheckState; }
		}

		public bool HasChanges
		{
			get
			{
				// Namespaces are compared trimmed on both sides; the states are compared position
				// by position.
				return Namespace != _stInitialNamespace.Trim() || Version != _stInitialVersion || DefaultLibrary != _stInitialDefaultLibrary
					|| !CheckStates.SequenceEqual(_initialStates);
			}
		}
	}
}
