/*
 * Presents an EtherCAT slave's process data objects as two checkable lists: receive PDOs appear
 * under outputs and transmit PDOs under inputs. Checking a PDO's header row assigns it to its
 * expected sync manager, and unchecking sets its iSm to -1. Data flows from the connector through
 * SyncManager and LoadSavePDOData into _PDOItems, then into the lists through ShowOutputs and
 * ShowInputs, back into _PDOItems through the ItemCheck handlers, and to the connector again in
 * Save. A ParameterChanged event only sets _bReload, and the rebuild runs on the next
 * Application.Idle, so the frame must be attached through ConnectorEditorFrame first. Each PDO
 * takes one header row plus one row per entry, and every method that maps a row number to a PDO
 * relies on that layout.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ControlsContrib.Common;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Editor page that holds a working copy of the PDO assignment in _PDOItems from Reload until
	/// Save writes it back; the attributes link it to its help topics.
	/// </summary>
	[AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_process_data.htm")]
	[AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/Process_Data.htm")]
	[AssociatedOnlineHelpTopic("ELREVIA.chm::/Expert_Process_Data.htm")]
	[AssociatedOnlineHelpTopic("core.DeviceEditorEtherCat.Editor.chm::/Process_Data.htm")]
	public class EthercatProcessDataSimplePage : UserControl, IEditorPage, IEditorPageAppearance3
	{
		/// <summary>
		/// Supplies the connector; assigning it through ConnectorEditorFrame also subscribes or
		/// removes the reload triggers.
		/// </summary>
		IConnectorEditorFrame	   _ParentFrame;
		/// <summary>
		/// Passed to every GetConnector call to select the connector this page edits.
		/// </summary>
		Int32					   _ConnectorId;
		
		System.Windows.Forms.Label label2;
		System.Windows.Forms.Label label1;
		System.Windows.Forms.SplitContainer splitContainer1;
		/// <summary>
		/// Upper pane: receive PDOs (PDOTYPE.RX), matched against the output sync managers.
		/// </summary>
		private EthercatProcessDataSimplePage.MultiCheckedListView _lvOutputs;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		/// <summary>
		/// Lower pane: transmit PDOs (PDOTYPE.TX), matched against the input sync managers.
		/// </summary>
		private EthercatProcessDataSimplePage.MultiCheckedListView _lvInputs;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// May stay null, in which case ShowOutputs and ShowInputs never use the IDN display.
		/// </summary>
		private EthercatSlaveConnectorEditor	_editor;
		public EthercatProcessDataSimplePage()
		{
			InitializeComponent();
		}

		#region IEditorPage Member

		public Control Control
		{
			get
			{
				return this;
			}
		}

		public System.Drawing.Icon Icon
		{
			get
			{
				return null;
			}
		}

		public string PageName
		{
			get
			{
				return Strings.EtherCATProcessDataPageName;
			}
		}

		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get
			{
				return _ParentFrame;
			}
			set
			{
				// Setting null detaches the handlers and clears _ParentFrame; any non-null
				// value attaches them again, so assigning a frame twice without a null in between
				// subscribes twice.
				if (value == null)
				{
					if (_ParentFrame != null)
						_ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
					Application.Idle -= new EventHandler(OnIdle);
					_ParentFrame = null;
				}
				else
				{
					_ParentFrame = value;
					_ParentFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
					// OnIdle then runs on every idle pass of the UI thread, but it only reloads
					// when _bReload is set.
					Application.Idle += new EventHandler(OnIdle);
				}
			}
		}

		public int ConnectorId
		{
			get
			{
				return _ConnectorId;
			}
			set
			{
				_ConnectorId = value;
			}
		}

		#endregion

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthercatProcessDataSimplePage));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this._lvOutputs = new PELTELOR.ElreVia.Ethercat.EthercatProcessDataSimplePage.MultiCheckedListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this._lvInputs = new PELTELOR.ElreVia.Ethercat.EthercatProcessDataSimplePage.MultiCheckedListView();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this._lvOutputs);
			this.splitContainer1.Panel1.Controls.Add(this.label2);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.label1);
			this.splitContainer1.Panel2.Controls.Add(this._lvInputs);
			// 
			// _lvOutputs
			// 
			resources.ApplyResources(this._lvOutputs, "_lvOutputs");
			this._lvOutputs.CheckOnClick = true;
			this._lvOutputs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
			this._lvOutputs.ForeColor = System.Drawing.SystemColors.WindowText;
			this._lvOutputs.FullRowSelect = true;
			this._lvOutputs.GridLines = true;
			this._lvOutputs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._lvOutputs.Name = "_lvOutputs";
			this._lvOutputs.OwnerDraw = true;
			this._lvOutputs.ReadOnly = false;
			this._lvOutputs.UseCompatibleStateImageBehavior = false;
			this._lvOutputs.View = System.Windows.Forms.View.Details;
			this._lvOutputs.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this._lvOutputs_ItemCheck);
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// columnHeader2
			// 
			resources.ApplyResources(this.columnHeader2, "columnHeader2");
			// 
			// columnHeader3
			// 
			resources.ApplyResources(this.columnHeader3, "columnHeader3");
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _lvInputs
			// 
			resources.ApplyResources(this._lvInputs, "_lvInputs");
			this._lvInputs.CheckOnClick = true;
			this._lvInputs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6});
			this._lvInputs.FullRowSelect = true;
			this._lvInputs.GridLines = true;
			this._lvInputs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._lvInputs.Name = "_lvInputs";
			this._lvInputs.OwnerDraw = true;
			this._lvInputs.ReadOnly = false;
			this._lvInputs.UseCompatibleStateImageBehavior = false;
			this._lvInputs.View = System.Windows.Forms.View.Details;
			this._lvInputs.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this._lvInputs_ItemCheck);
			// 
			// columnHeader4
			// 
			resources.ApplyResources(this.columnHeader4, "columnHeader4");
			// 
			// columnHeader5
			// 
			resources.ApplyResources(this.columnHeader5, "columnHeader5");
			// 
			// columnHeader6
			// 
			resources.ApplyResources(this.columnHeader6, "columnHeader6");
			// 
			// EthercatProcessDataSimplePage
			// 
			this.Controls.Add(this.splitContainer1);
			resources.ApplyResources(this, "$this");
			this.Name = "EthercatProcessDataSimplePage";
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
				
		/// <summary>
		/// Only marks the page stale, so several parameter changes in a row lead to a single Reload
		/// on the next idle pass.
		/// </summary>
		void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
		{
			_bReload = true;
		}

		/// <summary>
		/// Positions in _syncs of sync managers whose byType is 1; a receive PDO counts as assigned
		/// when its iSm is in this list.
		/// </summary>
		ArrayList	_iOutputSync	= new ArrayList();
		/// <summary>
		/// Positions in _syncs of sync managers whose byType is 0, used the same way for transmit
		/// PDOs.
		/// </summary>
		ArrayList	_iInputSync		= new ArrayList();
		/// <summary>
		/// Starts true so the first idle pass after a frame is attached fills the lists.
		/// </summary>
		bool		_bReload		= true;

		private void OnIdle(object sender, EventArgs e)
		{
			if (_bReload)
			{
				try
				{
					// Cleared before the call so that a Reload which throws is not retried on
					// every idle pass.
					_bReload = false;
					Reload();
				}
				catch
				{
					// Reload sets _bReloadActive at its start; clearing it here keeps the
					// ItemCheck handlers working after a failed reload.
					_bReloadActive = false;
				}
			}
		}

		internal EthercatSlaveConnectorEditor Editor
		{
			get { return _editor; }
			set { _editor = value; }
		}

		/// <summary>
		/// Moves the PDO assignment and mapping between the connector and _PDOItems.
		/// </summary>
		LoadSavePDOData _loadsave = new LoadSavePDOData();
		/// <summary>
		/// Sync managers as last read by Reload; their array positions are the numbers stored in
		/// _iOutputSync, _iInputSync and PDOITEM.iSm.
		/// </summary>
		ETCStructSyncChannel[]	_syncs;
		/// <summary>
		/// Rebuilt on each Reload and edited by the check handlers until Save.
		/// </summary>
		ArrayList				_PDOItems;
		/// <summary>
		/// Rebuilds _PDOItems and both lists from the connector and needs ConnectorEditorFrame to
		/// be set. Example: sync managers with byType 0, 0, 1, 1 in that order give _iInputSync {0,
		/// 1} and _iOutputSync {2, 3}.
		/// </summary>
		public void Reload()
		{
			// Both ItemCheck handlers return at once while this is set, so filling the lists is
			// not taken as a user edit.
			_bReloadActive = true;

			_PDOItems = new ArrayList();
			_syncs = SyncManager.GetSyncManagersFromDevice(ConnectorEditorFrame.GetConnector(ConnectorId, false));
			int j = 0;
			_iOutputSync.Clear();
			_iInputSync.Clear();
			foreach (ETCStructSyncChannel e in _syncs)
			{
				if (e.byType == 1) //output
				{
					_iOutputSync.Add(j);
				}
				if (e.byType == 0) //input
				{
					_iInputSync.Add(j);
				}
				j++;
			}

			_loadsave.LoadDataFromConfig(_PDOItems,ConnectorEditorFrame.GetConnector(ConnectorId, false));
			// Receive PDOs are given the output positions and transmit PDOs the input positions;
			// the check handlers later copy iExpectedSm into iSm.
			_loadsave.SetExcpectedSyncMan(_PDOItems, PDOTYPE.RX, _iOutputSync);
			_loadsave.SetExcpectedSyncMan(_PDOItems, PDOTYPE.TX, _iInputSync);

			// Both fill methods read _PDOItems and the sync lists that were just built.
			ShowInputs();
			ShowOutputs();

			_bReloadActive = false;
		}


		/// <summary>
		/// Set by either check handler; Save writes nothing while it is false.
		/// </summary>
		bool _bChange = false;

		/// <summary>
		/// Writes back only when bCommit is true and a check box changed since the last save. The
		/// flag is cleared before the connector is fetched, so if GetConnector returns null nothing
		/// is written and no change remains pending.
		/// </summary>
		public void Save(bool bCommit)
		{
			if (bCommit)
				if (_bChange)
				{
					_bChange = false;
					PELTELOR.ElreVia.DeviceObject.IConnector cConnector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
					if (cConnector != null)
					{
						foreach (PDOITEM	ipPDOItem in _PDOItems)
						{
							// The sync manager assignment and the mapping are written for every
							// PDO, not only for changed ones, and SaveMappingToConfig also
							// receives the whole list.
							_loadsave.SaveSMToConfig(ipPDOItem, cConnector);
							_loadsave.SaveMappingToConfig(_PDOItems, ipPDOItem, cConnector);
						}
					}
				}
		}

		/// <summary>
		/// Scans the PDOs that are currently assigned, meaning receive PDOs on an output sync
		/// manager or transmit PDOs on an input one. It returns true, with uiExcluded set to the
		/// index of the first such PDO whose Exclude list holds ActPdo.uiIndex; otherwise it
		/// returns false with uiExcluded 0.
		/// </summary>
		private bool PDODisableState(PDOITEM ActPdo, out uint uiExcluded)
		{
			foreach (PDOITEM PdoItem in _PDOItems)
			{
				if (((_iOutputSync.Contains(PdoItem.iSm) && (int)PdoItem.Type == (int)PDOTYPE.RX) || 
					(_iInputSync.Contains(PdoItem.iSm) && (int)PdoItem.Type == (int)PDOTYPE.TX)))
				{
					foreach (uint uiIndex in PdoItem.Exclude)
					{
						if (ActPdo.uiIndex == uiIndex)
						{
							uiExcluded = PdoItem.uiIndex;
							return true;
						}
					}
				}
			}
			uiExcluded = 0;
			return false;
		}

		/// <summary>
		/// Adds a header row per receive PDO with its index and name, then one three-column row per
		/// entry, and checks the header when the PDO sits on an output sync manager.
		/// </summary>
		private void ShowOutputs()
		{
			int				index = 0;
			bool			bIsSercos = false;
			if (_editor != null)
			{
				bIsSercos = _editor.XmlHelper.HasSercos();
			}

			this.SuspendLayout();
			_lvOutputs.Items.Clear();
			
			foreach (PDOITEM PdoItem in _PDOItems)
			{
				if (PdoItem.Type == PDOTYPE.RX)
				{
					// Converter to Hex readable Value
					IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
					string stHexValue = String.Empty;

					if (bIsSercos)
					{
						IDN idn = new IDN();
						// The cast keeps only the low 16 bits of uiIndex for the IDN.
						idn.Bin = (ushort)PdoItem.uiIndex;
						stHexValue = idn.ToString();
					}
					else
					{
						stHexValue = converter.GetInteger(PdoItem.uiIndex, TypeClass.Int);
					}

					string[] item = new string[1] { stHexValue + " " + PdoItem.sName };
					_lvOutputs.Items.Add(new ListViewItem(item));

					int indexEntries = 0;
					// Entries are shown up to iPdoEntryCount, but only as far as Entry actually
					// holds them; index then advances by the rows really added.
					for (int j = 0;j < PdoItem.iPdoEntryCount;j++)
					{
						if (j < PdoItem.Entry.Count)
						{
							PDOITEMENTRY PdoEntryItem = PdoItem.Entry[j];
							// An entry with index 0 becomes a placeholder row with "---" and empty
							// type and address columns.
							if (PdoEntryItem.uiIndex != 0)
							{
								if (bIsSercos)
								{
									IDN idn = new IDN();
									idn.Bin = (ushort)PdoEntryItem.uiIndex;
									item = new string[3] {
															PdoEntryItem.sName,
															PdoEntryItem.sDataType,
															idn.ToString()
														 };
								}
								else
								{
									string stHexIndex = converter.GetInteger(PdoEntryItem.uiIndex, TypeClass.Int);
									string stHexSubIndex = PdoEntryItem.usSubIndex.ToString();
									// The sub-index is decimal text padded to two digits, so 5
									// becomes "05" and 12 stays "12", joined to the hex index with
									// a colon.
									stHexSubIndex = stHexSubIndex.PadLeft(2, '0');
									stHexIndex = stHexIndex + ":" + stHexSubIndex;
									item = new string[3] {
															PdoEntryItem.sName,
															PdoEntryItem.sDataType,
															stHexIndex
														 };
								}
							}
							else
							{
								item = new string[3] { "---", "", "" };
							}
							if (item != null)
							{
								_lvOutputs.Items.Add(new ListViewItem(item));
								// index + j + 1 is the row just added, because the header sits at
								// index.
								_lvOutputs.SetIndexDisabledState(index + j + 1, false);
								indexEntries++;
							}
						}
					}
					_lvOutputs.SetIndexDisabledState(index, false);
					if (_iOutputSync.Contains(PdoItem.iSm))
					{
						_lvOutputs.Items[index].Checked = true;
					}
					else
					{
						_lvOutputs.Items[index].Checked = false;
					}
					index += indexEntries + 1;
				}
			}
			// Runs after all rows exist, because it rewrites header rows and disabled states by
			// row position.
			ActualizeOutputs();
			this.ResumeLayout();
		}

		/// <summary>
		/// Refreshes header text and greyed state for receive PDOs. Unassigned PDOs that an
		/// assigned PDO excludes get the exclusion note and are greyed along with their entry rows.
		/// Mandatory PDOs are greyed in every case, which also makes OnItemCheck refuse to toggle
		/// them.
		/// </summary>
		private void ActualizeOutputs()
		{
			this.SuspendLayout();
			int index = 0;
			foreach (PDOITEM PdoItem in _PDOItems)
			{
				if (PdoItem.Type == PDOTYPE.RX)
				{
					if (!_iOutputSync.Contains(PdoItem.iSm))
					{
						bool bDisable;
						uint uiExcluded;

						// Converter to Hex readable Value
						IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
						bDisable = PDODisableState(PdoItem, out uiExcluded);
						try
						{
							string stHexIndex = converter.GetInteger(PdoItem.uiIndex, TypeClass.Int);
							stHexIndex = stHexIndex + " " + PdoItem.sName;
							if (bDisable)
							{
								string stHexValue = converter.GetInteger(uiExcluded, TypeClass.Int);
								stHexIndex = stHexIndex + " (" + Strings.ProcessDataExcluded + " " + stHexValue + ")";
							}
							// Replaces only the header item, so the entry rows below keep their
							// positions.
							_lvOutputs.Items[index] = new ListViewItem(stHexIndex);
							// j runs from 0 to iPdoEntryCount inclusive, which covers the header
							// and every entry row.
							for (int j = 0; j <= PdoItem.iPdoEntryCount; j++)
							{
								_lvOutputs.SetIndexDisabledState(index + j, bDisable);
							}
						}
						catch
						{
						}
					}
					if (PdoItem.bMandatory)
					{
						for (int j = 0; j <= PdoItem.iPdoEntryCount; j++)
						{
							_lvOutputs.SetIndexDisabledState(index + j, true);
						}
					}
					// Advances by the header plus iPdoEntryCount rows, which matches what
					// ShowOutputs added when Entry holds at least iPdoEntryCount items. Example:
					// PDOs with 2 and 1 entries occupy rows 0 to 2 and rows 3 to 4.
					index += PdoItem.iPdoEntryCount + 1;
				}
			}
			this.ResumeLayout();
		}

		/// <summary>
		/// True while Reload runs.
		/// </summary>
		bool _bReloadActive = false;
		/// <summary>
		/// Maps the toggled row back to its receive PDO by walking the same row layout; index only
		/// ever lands on header rows, so entry rows match nothing. Example: with PDOs of 2 and 1
		/// entries, index goes 0 then 3, so row 3 selects the second PDO.
		/// </summary>
		private void _lvOutputs_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			if (_bReloadActive)
				return;
			if (e.NewValue != e.CurrentValue)
			{
				PELTELOR.ElreVia.DeviceObject.IConnector cConnector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
				_bChange = true;
				int index = 0;
				foreach (PDOITEM PdoItem in _PDOItems)
				{
					if (PdoItem.Type == PDOTYPE.RX)
					{
						if (e.Index == index)
						{
							if (e.NewValue == CheckState.Checked)
							{
								// Checking assigns the sync manager chosen in Reload. Unchecking
								// stores -1, which is in neither sync list and so reads as
								// unassigned everywhere else.
								PdoItem.iSm = PdoItem.iExpectedSm;
							}
							else
							{
								PdoItem.iSm = -1;
							}
						}
						index += PdoItem.iPdoEntryCount + 1;
					}
				}
				// A new assignment can exclude other PDOs or release them, so all greyed rows are
				// recomputed.
				ActualizeOutputs();
			}
		}


		/// <summary>
		/// Input counterpart of ShowOutputs for transmit PDOs and input sync managers; here item is
		/// reset on each pass and a row is added only when an entry exists.
		/// </summary>
		private void ShowInputs()
		{
			int				index = 0;
			bool			bIsSercos = false;

			if (_editor != null)
			{
				bIsSercos = _editor.XmlHelper.HasSercos();
			}

			this.SuspendLayout();
			_lvInputs.Items.Clear();
			foreach (PDOITEM PdoItem in _PDOItems)
			{
				if (PdoItem.Type == PDOTYPE.TX)
				{
					// Converter to Hex readable Value
					IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
					string stHexValue = String.Empty;

					if (bIsSercos)
					{
						IDN idn = new IDN();
						idn.Bin = (ushort)PdoItem.uiIndex;
						stHexValue = idn.ToString();
					}
					else
					{
						stHexValue = converter.GetInteger(PdoItem.uiIndex, TypeClass.Int);
					}
					string[] item = new string[1] { stHexValue + " " + PdoItem.sName };
					_lvInputs.Items.Add(new ListViewItem(item));

					int indexEntries = 0;
					for (int j = 0;j < PdoItem.iPdoEntryCount;j++)
					{
						item = null;
						if (j < PdoItem.Entry.Count)
						{
							PDOITEMENTRY PdoEntryItem = PdoItem.Entry[j];
							if (PdoEntryItem.uiIndex != 0)
							{
								if (bIsSercos)
								{
									IDN idn = new IDN();
									idn.Bin = (ushort)PdoEntryItem.uiIndex;
									item = new string[3] {
															PdoEntryItem.sName,
															PdoEntryItem.sDataType,
															idn.ToString()
														 };
								}
								else
								{
									string stHexIndex = converter.GetInteger(PdoEntryItem.uiIndex, TypeClass.Int);
									string stHexSubIndex = PdoEntryItem.usSubIndex.ToString();
									stHexSubIndex = stHexSubIndex.PadLeft(2, '0');
									stHexIndex = stHexIndex + ":" + stHexSubIndex;
									item = new string[3] {
														 PdoEntryItem.sName, 
														 PdoEntryItem.sDataType, 
														 stHexIndex
														 };
								}
							}
							else
							{
								item = new string[3] { "---", "", "" };
							}
						}
						if (item != null)
						{
							_lvInputs.Items.Add(new ListViewItem(item));
							_lvInputs.SetIndexDisabledState(index + j + 1, false);
							indexEntries++;
						}
					}
					_lvInputs.SetIndexDisabledState(index, false);
					if (_iInputSync.Contains(PdoItem.iSm))
					{
						_lvInputs.Items[index].Checked = true;
					}
					else
					{
						_lvInputs.Items[index].Checked = false;
					}
					index += indexEntries + 1;
				}
			}
			// Must follow the filling, because ActualizeInputs addresses rows by position.
			ActualizeInputs();
			this.ResumeLayout();
		}

		/// <summary>
		/// Input counterpart of ActualizeOutputs. PDODisableState looks at assigned PDOs of both
		/// kinds, so an assigned receive PDO can also grey a transmit PDO.
		/// </summary>
		private void ActualizeInputs()
		{
			this.SuspendLayout();
			int index = 0;

			foreach (PDOITEM PdoItem in _PDOItems)
			{
				if (PdoItem.Type == PDOTYPE.TX)
				{
					if (!_iInputSync.Contains(PdoItem.iSm))
					{
						bool bDisable;
						uint uiExcluded;

						// Converter to Hex readable Value
						IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
						bDisable = PDODisableState(PdoItem, out uiExcluded);
						try
						{
							string stHexIndex = converter.GetInteger(PdoItem.uiIndex, TypeClass.Int);
							stHexIndex = stHexIndex + " " + PdoItem.sName;
							if (bDisable)
							{
								string stHexValue = converter.GetInteger(uiExcluded, TypeClass.Int);
								stHexIndex = stHexIndex + " (" + Strings.ProcessDataExcluded + " " + stHexValue + ")";
							}
							_lvInputs.Items[index] = new ListViewItem(stHexIndex);
							for (int j = 0; j <= PdoItem.iPdoEntryCount; j++)
							{
								_lvInputs.SetIndexDisabledState(index + j, bDisable);
							}
						}
						catch
						{
						}
					}
					if (PdoItem.bMandatory)
					{
						for (int j = 0; j <= PdoItem.iPdoEntryCount; j++)
						{
							_lvInputs.SetIndexDisabledState(index + j, true);
						}
					}
					index += PdoItem.iPdoEntryCount + 1;
				}
			}
			this.ResumeLayout();
		}

		/// <summary>
		/// Same row-to-PDO mapping as _lvOutputs_ItemCheck, applied to transmit PDOs and the input
		/// sync managers.
		/// </summary>
		private void _lvInputs_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			if (_bReloadActive)
				return;
			if (e.NewValue != e.CurrentValue)
			{
				int index = 0;

				PELTELOR.ElreVia.DeviceObject.IConnector cConnector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
				_bChange = true;
				foreach (PDOITEM PdoItem in _PDOItems)
				{
					if (PdoItem.Type == PDOTYPE.TX)
					{
						if (e.Index == index)
						{
							if (e.NewValue == CheckState.Checked)
							{
								PdoItem.iSm = PdoItem.iExpectedSm;
							}
							else
							{
								PdoItem.iSm = -1;
							}

						}

						index += PdoItem.iPdoEntryCount + 1;
					}
				}

				ActualizeInputs(); ;
			}
		}

		/// <summary>
		/// ListView that paints its rows itself. Header rows (one sub-item) get a check box and
		/// bold text, rows in a set of disabled indices are greyed, and checks toggle on click
		/// instead of through built-in check boxes.
		/// </summary>
		public class MultiCheckedListView : System.Windows.Forms.ListView
		{
			private const int SB_HORZ = 0;
			private const int SB_VERT = 1;
			/// <summary>
			/// Asks GetScrollInfo for the position field only.
			/// </summary>
			private const int SIF_POS = 0x0004;


			/// <summary>
			/// The layout must match the Win32 SCROLLINFO structure; cbSize carries its own
			/// marshalled size, as the API requires.
			/// </summary>
			[StructLayout(LayoutKind.Sequential)]
			public class SCROLLINFO
			{
				public int cbSize = Marshal.SizeOf(typeof(SCROLLINFO));
				public int fMask;
				public int nMin;
				public int nMax;
				public int nPage;
				public int nPos;
				public int nTrackPos;
			}

			[DllImport("user32.dll", CharSet = CharSet.Auto)]
			public static extern bool GetScrollInfo(IntPtr hWnd, int fnBar, SCROLLINFO scrollInfo);

			/// <summary>
			/// Returns the current position of the chosen scroll bar, or -1 when GetScrollInfo
			/// fails.
			/// </summary>
			public static int GetScrollPosition(System.Windows.Forms.ListView lv, bool horizontalBar)
			{
				int bar = horizontalBar ? SB_HORZ : SB_VERT;
				SCROLLINFO si = new SCROLLINFO();
				si.fMask = SIF_POS;
				if (GetScrollInfo(lv.Handle, bar, si))
				{
					return si.nPos;
				}

				return -1;
			}


			private bool _checkOnClick;
			private bool _bReadOnly;
			/// <summary>
			/// Row indices that are drawn greyed and refused by OnItemCheck; each index is held at
			/// most once.
			/// </summary>
			private System.Collections.ArrayList _disabledIndices = new System.Collections.ArrayList();
			/// <summary>
			/// Keeps each context menu item's Enabled state while ReadOnly is true so it can be
			/// restored later.
			/// </summary>
			private LDictionary<MenuItem, bool> _dictEnable = new LDictionary<MenuItem, bool>();
			/// <summary>
			/// Last row clicked; a second click on the same row toggles it even when CheckOnClick
			/// is false.
			/// </summary>
			private int _prevSelectedIndex = -1;

			public MultiCheckedListView()
			{
				// The page's InitializeComponent later sets OwnerDraw to true. Header drawing is
				// handed back to the default renderer, while UserPaint routes row drawing through
				// OnPaint.
				OwnerDraw = false;
				DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(this_DrawColumnHeader);
				this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
				this.SetStyle(ControlStyles.DoubleBuffer, true);
				this.SetStyle(ControlStyles.UserPaint, true);
			}

			private void this_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
			{
				e.DrawDefault = true;
			}

			protected override void OnKeyDown(KeyEventArgs e)
			{
				// Toggle check state with the enter key
				if (e.KeyValue == 13)
				{
					// Sends Enter through the same toggle path as a left click; OnMouseClick
					// ignores the click position.
					System.Windows.Forms.MouseEventArgs me = new System.Windows.Forms.MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
					OnMouseClick(me);
				}
				if (e.KeyValue == 38)
				{
					// The Up key triggers a full repaint of the custom-drawn rows.
					this.Invalidate(this.ClientRectangle);
				}
				base.OnKeyDown(e);
			}

			// Get / Set Property
			public int[] GetDisabledIndices()
			{
				return (int[])_disabledIndices.ToArray(typeof(int));
			}

			public bool GetIndexDisabledState(int index)
			{
				return _disabledIndices.Contains(index);
			}

			/// <summary>
			/// Adding an index already present, or removing one that is absent, leaves the set
			/// unchanged; the control is repainted in every case.
			/// </summary>
			public void SetIndexDisabledState(int index, bool isDisabled)
			{
				if (isDisabled)
				{
					if (_disabledIndices.Contains(index) == false)
						_disabledIndices.Add(index);
				}
				else
				{
					_disabledIndices.Remove(index);
				}
				this.Invalidate(this.ClientRectangle);
			}

			protected override void WndProc(ref System.Windows.Forms.Message m)
			{
				// After default handling, scroll and wheel messages invalidate the whole client
				// area so the custom-drawn rows are repainted at their new positions.
				base.WndProc(ref m);
				if (m.Msg == 0x115)//WM_VSCROLL
				{
					this.Invalidate(this.ClientRectangle);
				}
				if (m.Msg == 0x114)//WM_HSCROLL
				{
					this.Invalidate(this.ClientRectangle);
				}
				if (m.Msg == 522)//WM_MOUSEWHEEL
				{
					this.Invalidate(this.ClientRectangle);
				}

			}

			/// <summary>
			/// Paints only the rows that fall inside the clip rectangle, lets the base class paint,
			/// then draws vertical grid lines.
			/// </summary>
			protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
			{
				int min = 0, max = 0;
				if (TopItem != null)
				{
					e.Graphics.FillRectangle(SystemBrushes.Window, e.ClipRectangle);			

					if (TopItem.Bounds.Height != 0)
					{
						// First row to draw is the clip top divided by row height, offset by
						// TopItem.Index, less two rows of margin. Example: clip Y 40, row height
						// 16 and TopItem.Index 10 give 2 + 10 - 2 = 10.
						min = e.ClipRectangle.Y / TopItem.Bounds.Height + TopItem.Index - 2;
					}
					else
					{
						min = 0;
					}
					if (min < 0)
					{
						min = 0;
					}
					if (TopItem.Bounds.Height != 0)
					{
						// Clip height in rows plus one. With a clip height of 100 this gives 7,
						// and because the loop includes max, rows 10 to 17 are drawn.
						max = e.ClipRectangle.Height / TopItem.Bounds.Height + 1;
					}
					else
					{
						max = 1;
					}
					for (int i = 0; i <= max; i++)
					{
						// Rows beyond the end of Items are skipped.
						if (min+i < Items.Count)
						{
							ListViewItem item = Items[min + i] as ListViewItem;
							ListViewItemStates states = 0;

							if (item.Selected)
							{
								states |= ListViewItemStates.Selected;
							}

							if (item.Checked)
							{
								states |= ListViewItemStates.Checked;
							}

							DrawListViewItemEventArgs args = new DrawListViewItemEventArgs(e.Graphics, item, item.Bounds, item.Index, states);
							RedrawItem(item, args);
						}
					}

				}
				base.OnPaint(e);
				if (GridLines && Columns.Count > 0)
				{
					// Calculate the scroll position since the Scroll event has not yet been raised
					int x = -GetScrollPosition(this, true);
					// Lines start at minus the horizontal scroll position; if GetScrollInfo fails,
					// -1 comes back and the lines start at 1.
					for (int i = 0; i < Columns.Count; i++)
					{
						// Calculate the width of the column
						int w = Columns[i].Width;

						// Create a rectangle with the size to be drawn
						Rectangle rect = new Rectangle(x, e.ClipRectangle.Y, w - 2, e.ClipRectangle.Height);

						// Create a pen instance to be used for the drawing
						Pen pen = new Pen(SystemBrushes.Control);

						// Obtain the graphical drawing object and perform the drawing
						e.Graphics.DrawLine(pen, rect.Right, rect.Top, rect.Right, rect.Bottom);

						// Advance the x offset by the width of the column
						x += w;
					}
				}
			}

			/// <summary>
			/// Draws one row: the background band, the selection frame, each sub-item's text
			/// clipped to its column, a check box on header rows and the focus frame.
			/// </summary>
			private void RedrawItem(object sender, DrawListViewItemEventArgs e)
			{
				// Get the Item from the ListView
				ListViewItem itm = e.Item;

				// Create a Rectangle structure with the size to be drawn
				System.Drawing.Rectangle rct = new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height);

				// Ends true when any row up to and including this one is a header.
				bool _bItemIsTitle = false;
				bool bLightRow = false;
				if (Columns.Count > 1)
				{
					// the following code chunk considers title items for coloredItems - don't count titles as items
					for (int i = 0; i <= e.Item.Index; i++)
					{
						// is the item a title?
						if (Items[i].SubItems.Count == 1)
						{
							// Each header flips the band, so a header and its entry rows share one
							// shade. Example: headers at rows 0 and 3 make rows 0 to 2 light and
							// rows 3 and 4 dark.
							_bItemIsTitle = true;
							// title items change the color flag for following items
							bLightRow = !bLightRow;
						}
					}
				}

				// in listviews without titles every second item is colored
				if (! _bItemIsTitle)
				{
					// When there are no headers, even rows are light and odd rows are dark.
					bLightRow = (e.Item.Index % 2 == 0);
				}


				// Check if the item is a light item
				if (bLightRow)
				{
					e.Graphics.FillRectangle(SystemBrushes.Window, rct);
				}
				// Otherwise the item is a dark item
				else
				{
					e.Graphics.FillRectangle(SystemBrushes.Control, rct);
				}

				// Make rectangle for after checkBox
				Rectangle rectCheck = new Rectangle(e.Bounds.Left, e.Bounds.Top, 15, 15);
				// The check box is 13 by 13 pixels, one pixel in from the row corner, and the text
				// area starts at its right edge.
				rectCheck.Inflate(-1, -1);
				Rectangle newrect = new Rectangle(rectCheck.Right, e.Bounds.Top, e.Bounds.Width - rectCheck.Width - 1, e.Bounds.Height);

				Color color = SystemColors.ControlText;
				if (_disabledIndices.Contains(e.Item.Index))
				{
					// Disabled rows use a much lighter text colour, and ReadOnly lightens it
					// again.
					color = ControlPaint.LightLight(SystemColors.ControlText);
				}

				Brush brush;
				if (_bReadOnly)
				{
					brush = new SolidBrush(ControlPaint.LightLight(color));
				}
				else
				{
					brush = new SolidBrush(color);
				}


				if ((e.State & ListViewItemStates.Selected) != 0)
				{
					// Selection fills only the text area, leaving the check box column unfilled.
					Brush brush1 = new SolidBrush(ColorHelper.GetVSNetSelectionColor());
					e.Graphics.FillRectangle(brush1, newrect);
					Pen pen = new Pen(SystemColors.Highlight);
					e.Graphics.DrawRectangle(pen, newrect.X, newrect.Y, newrect.Width - 1, newrect.Height - 1);
				}
 
				int x, y;
				x = newrect.X;
				y = newrect.Y;

				// Retrieve the information from the Items' collection
				for (int i = 0; i < e.Item.SubItems.Count; i++)
				{
					if (i >= Columns.Count)
						break;
					StringAlignment DataAlignment = StringAlignment.Near;
					Font font;

					if (e.Item.SubItems.Count == 1 && Columns.Count > 1)
					{
						// Header rows in a multi-column list are drawn bold.
						font = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, System.Drawing.FontStyle.Bold);
					}
					else
					{
						font = this.Font;
					}

					// Get the TextAlign value of each header column.
					int WidthDataTextArea;
					try
					{
						System.Windows.Forms.ColumnHeader ch = Columns[i];
						switch (ch.TextAlign)
						{
							case HorizontalAlignment.Left:
								DataAlignment = StringAlignment.Near;
								break;
							case HorizontalAlignment.Center:
								DataAlignment = StringAlignment.Center;
								break;
							case HorizontalAlignment.Right:
								DataAlignment = StringAlignment.Far;
								break;
						}
						WidthDataTextArea = ch.Width;
						// The first column gives up 16 pixels to the check box area.
						if (i == 0)
							WidthDataTextArea = WidthDataTextArea - 16;
					}
					catch
					{
						// Fallback width used if reading the column fails.
						WidthDataTextArea = 100;
					}

					// Create a Rectangle structure to hold and hide the extra information

					Rectangle r = new Rectangle(
						x + 1,
						y, // Height, spacing in between items
						WidthDataTextArea - 1, // Width of the data area space
						Font.Height);

					// Retrieve the item
					string drawStr = e.Item.SubItems[i].Text;

					// Determine the string alignment to use
					if (DataAlignment != StringAlignment.Near)
					{
						// Determine the alignment to use in order to draw the Item text
						System.Drawing.StringFormat drawFormat = new System.Drawing.StringFormat();
						drawFormat.Alignment = DataAlignment;

						// Draw the Item string to the surface
						e.Graphics.DrawString(drawStr, font, brush, r, drawFormat);
					}
					else
					{
						// Just draw the Item regularly
						e.Graphics.DrawString(drawStr, font, brush, r);
					}

					// Move the X offset to the right
					x += WidthDataTextArea;
				}

				//Make the options for DrawCheckbox
				ButtonState buttonState = ButtonState.Flat;
				if (itm.Checked)
				{
					buttonState |= ButtonState.Checked;
				}
				if (_bReadOnly)
				{
					buttonState |= ButtonState.Inactive;
				}

				// Draw CheckBox
				if (itm.SubItems.Count == 1)
				{
					// Only header rows get a check box, in line with OnMouseClick, which toggles
					// only rows with at most one sub-item.
					ControlPaint.DrawCheckBox(e.Graphics, rectCheck, buttonState);
				}

				// boolean and operation
				if ((e.State & ListViewItemStates.Focused) != 0)
				{
					// Draw a focus rectangle if the item is focused
					ControlPaint.DrawFocusRectangle(e.Graphics, newrect);
				}
			}

			public bool CheckOnClick
			{
				get { return _checkOnClick; }
				set { _checkOnClick = value; }
			}

			/// <summary>
			/// Setting true disables every context menu item after storing its previous Enabled
			/// state; setting false restores the stored states. Painting, clicks and double clicks
			/// also honour this flag.
			/// </summary>
			public bool ReadOnly
			{
				get { return _bReadOnly; }
				set
				{
					if (this.ContextMenu != null && this.ContextMenu.MenuItems != null)
					{
						foreach (MenuItem item in this.ContextMenu.MenuItems)
						{
							if (value)
							{
								if (!_dictEnable.ContainsKey(item))
								{
									// Stored only when not already present, so setting true twice
									// keeps the original state.
									_dictEnable.Add(item, item.Enabled);
									item.Enabled = false;
								}
							}
							else
							{
								bool bEnable = true;
								if (_dictEnable.TryGetValue(item, out bEnable))
								{
									_dictEnable.Remove(item);
									item.Enabled = bEnable;
								}
							}
						}
					}
					_bReadOnly = value;
				}
			}

			/// <summary>
			/// For a disabled row, the new value is reset to the current one and base.OnItemCheck
			/// is skipped, so ItemCheck subscribers such as the page handlers never see the
			/// attempt.
			/// </summary>
			protected override void OnItemCheck(ItemCheckEventArgs ice)
			{
				if (_disabledIndices.Contains(ice.Index))
				{
					ice.NewValue = ice.CurrentValue;
				}
				else
				{
					base.OnItemCheck(ice);
				}

				this.Invalidate(this.ClientRectangle);
			}

			protected override void OnMouseClick(MouseEventArgs e)
			{
				// Toggles the first selected row on a left click, either at once when CheckOnClick
				// is set or on a second click of the same row.
				if (e.Button == MouseButtons.Left && SelectedIndices.Count > 0)
				{
					// Toggle check state with the mouse when a single item is selected
					int myidx = SelectedIndices[0];
					if (_checkOnClick || _prevSelectedIndex == myidx)
					{
						if (!_bReadOnly)
						{
							if (Items[myidx].SubItems.Count <= 1)//Only CheckabledItems
							{
								CheckState tmp;
								CheckState oldValue = Items[myidx].Checked ? CheckState.Checked : CheckState.Unchecked;
								if (oldValue == CheckState.Checked)
								{
									tmp = CheckState.Unchecked;
								}
								else
								{
									tmp = CheckState.Checked;
								}

								// Calling OnItemCheck first lets a disabled row veto the change;
								// the item then takes whatever NewValue comes back.
								ItemCheckEventArgs itemArg = new ItemCheckEventArgs(myidx, tmp, oldValue);
								OnItemCheck(itemArg);
								Items[myidx].Checked = itemArg.NewValue == CheckState.Checked;
							}
						}
					}
					// Recorded whether or not a toggle happened.
					_prevSelectedIndex = myidx;
				}
			}

			/// <summary>
			/// Double clicks are swallowed in read-only mode.
			/// </summary>
			protected override void OnDoubleClick(EventArgs e)
			{
				if (!_bReadOnly)
					base.OnDoubleClick(e);
			}

			protected override void OnMouseDoubleClick(MouseEventArgs e)
			{
				if (!_bReadOnly)
					base.OnMouseDoubleClick(e);
			}

		}




		#region IEditorPageAppearance Member
		public string PageIdentifier
		{
			get { return "EthercatProcessDataSimpleEditorPage"; }
		}

		/// <summary>
		/// Builds a new list on each get that names both list views.
		/// </summary>
		public System.Collections.Generic.IList<Control> OnlineModeExcludeList
		{
			get 
			{
				return new System.Collections.Generic.List<Control>()
				{
					this._lvInputs, this._lvOutputs,
				};
			}
		}

		protected bool _bIsOnline;
		/// <summary>
		/// Going online makes both lists read-only, which also disables their context menus;
		/// setting the same value again does nothing.
		/// </summary>
		public bool IsOnline
		{
			set
			{
				if (_bIsOnline != value)
				{
					_lvInputs.ReadOnly = value;
					_lvOutputs.ReadOnly = value;
					_bIsOnline = value;
				}
			}
		}

		#endregion

		#region IEditorPageAppearance Member


		public bool HasOnlineMode
		{
			get { return false; }
		}
		#endregion
	}
}
