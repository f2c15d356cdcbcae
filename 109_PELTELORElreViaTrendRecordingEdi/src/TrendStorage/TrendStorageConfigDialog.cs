/*
 * Lets the user pick the storage limit of a trend recording: none, a maximum number of records, or
 * a maximum size with a unit. The constructor builds the form and preselects the option that
 * matches the object's current limit by testing its type. When the dialog closes with OK,
 * CreateLimit turns the checked radio button and its fields into a new limit object from
 * APEnvironment, and that limit is written back to the recording. Closing any other way leaves the
 * object untouched.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TrendRecordingObjects;

namespace PELTELOR.ElreVia.TrendRecordingEditors.TrendStorage
{
	/// <summary>
	/// The dialog of the trend storage of a trend recording: no limit, a limit of the number of
	/// records, or a limit of the storage size in a unit. OK puts the chosen limit into the object.
	/// </summary>
	internal sealed class TrendStorageConfigDialog : Form
	{
		private readonly ITrendRecordingObject2 _trendRecordingObject;
		private readonly RadioButton _rbNoLimit = new RadioButton { Text = "No limit", AutoSize = true };
		private readonly RadioButton _rbCountRecords = new RadioButton { Text = "Number of records", AutoSize = true };
		private readonly RadioButton _rbStorageSize = new RadioButton { Text = "Storage size", AutoSize = true };
		private readonly IntegerTextBox _tbCountRecords = new IntegerTextBox();
		private readonly IntegerTextBox _tbStorageSize = new IntegerTextBox();
		/// <summary>
		/// The drop-down list style keeps the unit to one of the three StorageSizeUnit values added
		/// in the constructor.
		/// </summary>
		private readonly ComboBox _cbUnit = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

		internal TrendStorageConfigDialog(ITrendRecordingObject2 trendRecordingObject)
		{
			_trendRecordingObject = trendRecordingObject;
			Text = Strings.CompareTrendStorage_Text;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = false;
			_cbUnit.Items.AddRange(new object[] { StorageSizeUnit.KByte, StorageSizeUnit.MByte, StorageSizeUnit.GByte });

			var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, AutoSize = true };
			layout.Controls.Add(_rbNoLimit, 0, 0);
			layout.Controls.Add(_rbCountRecords, 0, 1);
			layout.Controls.Add(_tbCountRecords, 1, 1);
			layout.Controls.Add(_rbStorageSize, 0, 2);
			layout.Controls.Add(_tbStorageSize, 1, 2);
			layout.Controls.Add(_cbUnit, 2, 2);
			// Each button carries its DialogResult, so clicking it closes the modal dialog with
			// that result, which OnFormClosing then checks.
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			layout.Controls.Add(ok, 1, 3);
			layout.Controls.Add(cancel, 2, 3);
			Controls.Add(layout);
			AcceptButton = ok;
			CancelButton = cancel;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;

			// The current limit of the object is shown; a storage size without unit is in MByte.
			_cbUnit.SelectedItem = StorageSizeUnit.MByte;
			// The limit is tested as a record count first and then as a storage size; any other
			// limit, including null, ends up as No limit.
			ICountRecordsLimit countRecords = trendRecordingObject.Limit as ICountRecordsLimit;
			IStorageSizeLimit storageSize = trendRecordingObject.Limit as IStorageSizeLimit;
			if (null != countRecords)
			{
				_rbCountRecords.Checked = true;
				_tbCountRecords.Text = countRecords.CountRecords.ToString();
			}
			else if (null != storageSize)
			{
				_rbStorageSize.Checked = true;
				_tbStorageSize.Text = storageSize.Size.ToString();
				_cbUnit.SelectedItem = storageSize.Unit;
			}
			else
			{
				_rbNoLimit.Checked = true;
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			// Only an OK close writes a limit, and each OK builds a fresh limit object instead of
			// editing the old one.
			if (DialogResult.OK == DialogResult)
			{
				_trendRecordingObject.Limit = CreateLimit();
			}
		}

		/// <summary>
		/// The limit the dialog shows; an empty number field counts as 0.
		/// </summary>
		internal IFileLimit CreateLimit()
		{
			// Example: with Storage size checked, text "512" and GByte selected, the result is a
			// 512 GByte storage size limit; text "abc" or "-1" would give size 0.
			if (_rbCountRecords.Checked)
			{
				ICountRecordsLimit limit = APEnvironment.CreateCountRecordsLimit();
				limit.CountRecords = ParseNumber(_tbCountRecords.Text);
				return limit;
			}
			if (_rbStorageSize.Checked)
			{
				IStorageSizeLimit limit = APEnvironment.CreateStorageSizeLimit();
				limit.Size = ParseNumber(_tbStorageSize.Text);
				limit.Unit = (StorageSizeUnit)_cbUnit.SelectedItem;
				return limit;
			}
			return APEnvironment.CreateNoLimit();
		}

		/// <summary>
		/// ulong.TryParse rejects negative numbers, letters and values above ulong.MaxValue; all of
		/// these give 0 instead of an exception.
		/// </summary>
		private static ulong ParseNumber(string stText)
		{
			ulong ulValue;
			return ulong.TryParse(stText, out ulValue) ? ulValue : 0;
		}
	}
}
