/*
 * Runs a CANopen configuration check on a manager device and shows a status row for COB-ID
 * conflicts, timing conflicts and, when safety is supported, CRC errors. RefreshView builds a new
 * CheckCANbusSettings, runs the check, then sets each row's icon, label text and fix-button state
 * from the result. It runs when the form is first shown and again after each fix action, so the
 * rows always show the latest check. The fix handlers read _checksettings from the last
 * RefreshView, so that field stays null until the Shown event has run.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
	/// <summary>
	/// Dialog that implements the CANopen configuration check.
	/// </summary>
	[AssociatedOnlineHelpTopic("core_CANbus_Configuration_Editor.chm::/_can_edt_canopen_manager_general.htm")]
	[AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/canopen_manager_dialog.htm")]
	public partial class CheckAndFix : Form
	{
		/// <summary>
		/// Constructor of the CANopen configuration check Dialog.
		/// </summary>
		public CheckAndFix(IDeviceObject managerdevice)
		{
			InitializeComponent();
			// Every check run and the COB-ID conflicts dialog work on this device.
			this._managerdevice = managerdevice;
		}

		private IDeviceObject _managerdevice;
		/// <summary>
		/// Result of the most recent check, replaced on each RefreshView; the timing and CRC fix
		/// handlers read their error lists and cycle time from it.
		/// </summary>
		private CheckCANbusSettings _checksettings;

		/// <summary>
		/// This function is called, when the COB-ID Conflicts button was clicked. This opens the COB-ID Conflicts dialog
		/// </summary>
		/// <param name="sender">The trigger of the event</param>
		/// <param name="e">EventArguments</param>
		private void _btCOBIDConflicts_Click(object sender, EventArgs e)
		{
			using (COBIDConflictsForm dlg = new COBIDConflictsForm(this._managerdevice))
			{
				dlg.ShowDialog(this);
				// Runs whatever the dialog result was, so the status reflects any changes made
				// inside the COB-ID dialog.
				this.RefreshView();
			}
		}

		/// <summary>
		/// This function is called, when the Dialog is shown the first time. Starts the CANopen configuration check and fill the arrays
		/// </summary>
		/// <param name="sender">The trigger of the event</param>
		/// <param name="e">EventArguments</param>
		private void CheckAndFix_Shown(object sender, EventArgs e)
		{
			this.RefreshView();
		}

		/// <summary>
		/// This function is called, to refresh the view of the dialog. The check of the configuration is started here
		/// </summary>
		private void RefreshView()
		{
			bool bResetCursor = false;
			try
			{
				// The cursor is only reset if this call set it. The fix handlers set the wait
				// cursor before calling here, so this call leaves it alone and their own finally
				// blocks restore it.
				if (Cursor.Current != Cursors.WaitCursor)
				{
			    	Cursor.Current = Cursors.WaitCursor;
			    	bResetCursor = true;
				}

				this._checksettings = new CheckCANbusSettings();
				CheckCANbusSettings.CheckSpecification sSpecification = new CheckCANbusSettings.CheckSpecification();
				sSpecification.bNodeIDCheck = true;
				sSpecification.bCOBIDCheck = true;
				sSpecification.bTimingCheck = true;

				this._checksettings.CheckErrors(this._managerdevice, sSpecification);

				// The COB-ID row covers three results added together: duplicate node IDs,
				// duplicate COB-IDs and wrong COB-IDs. For example, counts of 0, 1 and 0 give 1,
				// which shows the error state.
				if ((this._checksettings.DoubleNodeIdbyName.Count + this._checksettings.htDoubleCobID.Count + this._checksettings.htWrongCobID.Count) > 0)
				{
					this._picCOBIDConflict.Image = IconHelper.sErrorBmpSmall;
					this._btFixCOBIDs.Enabled = true;
					this._lblCOBIDConflict.Text = Strings.Errors;
				}
				else
				{
					this._picCOBIDConflict.Image = IconHelper.sOKBmpSmall;
					this._btFixCOBIDs.Enabled = false;
					this._lblCOBIDConflict.Text = Strings.NoError;
				}

				if (this._checksettings.liTimingErrors.Count > 0)
				{
					this._picTimingConflict.Image = IconHelper.sErrorBmpSmall;
					this._btFixTimings.Enabled = true;
					this._lblTimingConflict.Text = Strings.Errors;
				}
				else
				{
					this._picTimingConflict.Image = IconHelper.sOKBmpSmall;
					this._btFixTimings.Enabled = false;
					this._lblTimingConflict.Text = Strings.NoError;
				}

                // A null connector means the manager device has no safety support, so the CRC row
                // is hidden instead of filled in.
                if (CANHelper.GetSafetyManagerConnector(this._managerdevice) != null) // safety is supported
                {
                    if (this._checksettings.Safetycheck.CRCErrors.Count > 0)
                    {
                        this._picCRCErrors.Image = IconHelper.sErrorBmpSmall;
                        this._btFixCRCs.Enabled = true;
                        this._lblCRCErrors.Text = Strings.Errors;
                    }
                    else
                    {
                        this._picCRCErrors.Image = IconHelper.sOKBmpSmall;
                        this._btFixCRCs.Enabled = false;
                        this._lblCRCErrors.Text = Strings.NoError;
                    }
                }
                else
                {
                    this._lblCRCErrors.Visible = false;
                    this._btFixCRCs.Visible = false;
                    this.tableLayoutPanel4.Visible = false;
                    this.label4.Visible = false;
                    // Reduces the layout to the COB-ID and timing rows once the CRC row's controls
                    // are hidden.
                    this.tableLayoutPanel1.RowCount = 2;
                }
			}
			finally
			{
				if (bResetCursor)
			    {
			    	Cursor.Current = Cursors.Default;
			    }
			}
		}

		private void _btFixTimings_Click(object sender, EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				// Corrects timings using the cycle time from the last check, then checks again. If
				// timing errors remain, exactly one more pass is made. Errors left after that
				// second pass stay visible in the timing row.
				TimingCorrector.FixTimings(this._checksettings, this._checksettings.CycleTime);
				this.RefreshView();

				if (this._checksettings.liTimingErrors.Count > 0)
				{
					TimingCorrector.FixTimings(this._checksettings, this._checksettings.CycleTime);
					this.RefreshView();
				}
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

        private void _btFixCRCs_Click(object sender, EventArgs e)
        {
            try
            {
                // The primary project's handle selects the undo manager that records the CRC
                // fixes.
                int iPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                Cursor.Current = Cursors.WaitCursor;

                var undoManager = APEnvironment.ObjectMgr.GetUndoManager(iPrimaryProjectHandle);
                try
                {
                    // All CRC fixes form one compound undo action. Ending it in the finally block
                    // closes the group even if a fix throws.
                    undoManager.BeginCompoundAction(Strings.FixTimings);

                    foreach (var crcErrorDevice in this._checksettings.Safetycheck.CRCErrors)
                    {
                        CRCCorrector.FixCRCs(crcErrorDevice.ObjectGuid);
                    }
                }
                finally
                {
                    undoManager.EndCompoundAction();
                }


                // The check runs again only after the undo group has been closed.
                this.RefreshView();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
	}
}
