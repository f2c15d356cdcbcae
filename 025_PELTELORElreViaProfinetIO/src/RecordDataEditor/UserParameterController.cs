/*
 * Edits the user parameter record data of a PROFINET IO device, module or submodule and exchanges
 * that data with the live device. Register builds the tree model and update handler, and Init
 * works out which connectors describe the device and its module, then creates the read and write
 * services. LoadData reads the submodules and their record data from the connector and applies the
 * editor's parameter filter, and DisplayRecordData matches those submodules against the GSDML
 * description. Online reads and writes fill a queue that is sent one request at a time: each
 * callback stores its result and sends the next request. Once the queue is empty, the Finish
 * methods report errors and copy read data back into the matching records.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
	class UserParameterController
	{
		private UpdateHandler updateHandler;
		private IConnectorEditor editor;
		private bool _isOnline = false;
		private PNIOUsrPrmTreeModel parameterModel;
		private UserParameterControl userParameterControl;

		private ISO15745Profile gsd;
		private List<Submodule> submodules;
		private IDeviceIdentification deviceID;
		private bool isSubmoduleDevice;

		/// <summary>
		/// Number of record data entries found by the last LoadData; the controls are enabled only
		/// while it is above zero.
		/// </summary>
		private int totalRecordDataCounter;

		private RecordDataReadService recordDataReadService;
		private RecordDataWriteService recordDataWriteService;
		private Module module;
		private SlaveIdentification slaveCom;
		private SlaveParamters slaveParams;
		private ushort uuidInstance;

		/// <summary>
		/// Read queue state: commandQueueIndex points at the next command to send, and
		/// commandResponses collects callback results in arrival order. The write fields below work
		/// the same way but are separate, so a read batch and a write batch do not reset each
		/// other's queue.
		/// </summary>
		private List<RecordDataReadCommand> commandQueue = new List<RecordDataReadCommand>();
		private int commandQueueIndex;
		private List<RecordDataReadResult> commandResponses = new List<RecordDataReadResult>();

		private List<RecordDataWriteCommand> writeCommandQueue = new List<RecordDataWriteCommand>();
		private int writeQueueIndex;
		private List<RecordDataWriteCommand> writeResponses = new List<RecordDataWriteCommand>();

		internal UserParameterController(UserParameterControl userParameterControl)
		{
			this.userParameterControl = userParameterControl;
		}

		/// <summary>
		/// The model is attached to the control before the update handler is built on it.
		/// CheckOnline runs before the handler is subscribed so that IsOnline is correct from the
		/// start. Init only runs when the frame returns a connector; without one the services stay
		/// null and the online read and write methods return at once.
		/// </summary>
		internal void Register(IConnectorEditor editor)
		{	
			this.editor = editor;
			parameterModel = new PNIOUsrPrmTreeModel();
			parameterModel.Controller = this;
			userParameterControl.Model = ParameterModel;
			updateHandler = new UpdateHandler(editor, ParameterModel);

			CheckOnline();
			this.editor.ConnectorEditorFrame.OnlineStateChanged +=  new EventHandler(OnlineStateChanged);
			IConnector connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
			if (connector != null)
			{
				Init(connector);
			}
		}

		void OnlineStateChanged(object sender, EventArgs e)
		{
			CheckOnline();
			// The controls are re-enabled only if the last load found record data.
			EnableControl(totalRecordDataCounter > 0);
		}

		private void CheckOnline()
		{
			// The frame counts as online when its online application GUID is non-empty. A frame
			// that does not implement IHasOnlineMode leaves IsOnline at its previous value.
			IHasOnlineMode hasOnline = editor.ConnectorEditorFrame as IHasOnlineMode;
			if (hasOnline != null)
				IsOnline = hasOnline.OnlineState.OnlineApplication != Guid.Empty;
		}

		public bool IsOnline
		{
			get
			{
				return _isOnline;
			}
			private set
			{
				_isOnline = value;
			}
		}

		internal PNIOUsrPrmTreeModel ParameterModel
		{
			get { return parameterModel; }
			set { parameterModel = value; }
		}

		public UserParameterControl UserParameterControl
		{
			get { return userParameterControl; }
			set { userParameterControl = value; }
		}

		internal void Unregister(IConnectorEditor editor)
		{
			// A new EventHandler for the same target and method compares equal to the one added in
			// Register, so this removes that subscription.
			this.editor.ConnectorEditorFrame.OnlineStateChanged -= new EventHandler(OnlineStateChanged);
			updateHandler.Dispose();
		}

		public void Reload()
		{
			// Model events are switched off while the handler reloads, so each value change does
			// not raise its own notification. The display is refreshed once after events are
			// switched back on.
			parameterModel.EnableEvents = false;
			updateHandler.Reload();

			parameterModel.EnableEvents = true;
			this.UserParameterControl.DisplayRecordData();
		}

		internal void DisplayData()
		{
			this.UserParameterControl.UpdateValues();
		}

		internal void DisplayRecordData()
		{
			// A submodule connector is shown only when it holds exactly one submodule and the
			// GSDML yields exactly one submodule. In any other case nothing is displayed for it.
			List<GsdSubmodule> gsdSubmodules = GetGsdSubmodules(gsd, deviceID);
			if (isSubmoduleDevice)
			{
				if (submodules.Count == 1 && gsdSubmodules.Count == 1)
				{
					ParameterModel.DisplayRecordData(gsd, submodules[0], gsdSubmodules[0]);
					return;
				}
			}
			else
			{
				ParameterModel.DisplayRecordData(gsd, submodules, gsdSubmodules);
			}
		}
		internal void Save(bool bCommit)
		{
			updateHandler.Save(bCommit);
		}

		public void LoadData(IConnector con)
		{
			SubModuleData subModuleData = SubModuleDataFactory.CreateInstance(con);
			isSubmoduleDevice = con.ModuleType == ConnectorModuleType.PNIO_SUBMODULE_IDENT;
			submodules = subModuleData.ReadSubmodules(con);

			IDeviceObject node = editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
			deviceID = node.DeviceIdentification;
			gsd = GsdmlBuffer.GetGsdml(editor, node);

			// Each record gets a parameter ID built from its submodule number and its position
			// within that submodule. For example, a submodule with three records uses positions 0,
			// 1 and 2 and adds 3 to the total. Records the filter reports as logically mapped are
			// skipped by the online read and write loops.
			totalRecordDataCounter = 0;
			HideParameterDelegate filter = editor.GetParameterFilter();
			// loop over all submodules
			foreach (Submodule submodule in submodules)
			{
				uint counter = 0;
				foreach (RecordData recordData in submodule.recordData)
				{
					int paramID = ParamIDFactory.CreateRecordDataID(submodule.submoduleNr, (int)counter);
					if (filter != null)
					{
						recordData.isMappedLogical = filter(paramID, new string[0]);
					}
					counter++;
				}
				totalRecordDataCounter += (int)counter;
			}

			// enable controls if parameter editor is usable (was scanned)  
			EnableControl(totalRecordDataCounter > 0);
		}

		public void SaveData(IConnector con)
		{
			SubModuleData subModuleData = SubModuleDataFactory.CreateInstance(con);
			subModuleData.SaveSubmodules(con, submodules);
		}

		public void Init(IConnector connector)
		{	
			ConfigManager configManager = ConfigController.GetInstance().ConfigManager;
			IDeviceManager mg = ConfigController.GetInstance().DeviceManager;
			IConnector master = null;
			IConnector slave = null;
			// Resolves the slave connector (module data) and the master connector (device
			// identification and parameters) by walking up the device manager tree. A device
			// connector serves as both. A module connector's parent gives the slave child, and a
			// submodule goes up two levels.
			if (connector.ModuleType == ConnectorModuleType.PNIO_DEVICE)
			{
				slave = connector;
				master = connector;
			}
			else if (connector.ModuleType == ConnectorModuleType.PNIO_MODULE_IDENT)
			{
				slave = connector;
				IDeviceManagerInfo slaveConfigMG = mg.GetParent(slave);
				master = configManager.GetSlaveChildConnector(slaveConfigMG);
			}
			else if (connector.ModuleType == ConnectorModuleType.PNIO_SUBMODULE_IDENT)
			{
				IConnector submodule = connector;
				IDeviceManagerInfo moduleCfg = mg.GetParent(submodule);
				slave = configManager.GetModuleChildConnector(moduleCfg);
				IDeviceManagerInfo slaveCfg = mg.GetParent(slave);
				master = configManager.GetSlaveChildConnector(slaveCfg);
			}

			module = ModuleData.LoadModule(slave);
			slaveCom = SlaveData.LoadSlaveIdentification(master);
			slaveParams = SlaveData.LoadSlaveParameters(master);
			uuidInstance = SlaveData.GetUUIDInstance(master);

			// The request origin is addressed by the slave's IP address and the GUID of the
			// master's parent.
			byte[] ip = slaveCom.IPAddress;

			ProfinetServices origin = new ProfinetServices();

			origin.SlaveAddress = IPTool.ConvertIPBytes(ip);

			IDeviceManagerInfo info = mg.GetParent(master);
			origin.MasterGuid = info.ObjectGuid;
			// The services are only created on the first Init call. Later calls keep the services
			// and the origin they were first built with.
			if (recordDataReadService == null)
				recordDataReadService = new RecordDataReadService(origin);

			if (recordDataWriteService == null)
				recordDataWriteService = new RecordDataWriteService(origin);

			EnableControl(false);
		}

		internal void LoadOnlineRecordData()
		{
			if (recordDataReadService == null || gsd == null)
				return;

			// Builds one read command for each record that is not logically mapped, in submodule
			// and record order.
			List<RecordDataReadCommand> cmdList = new List<RecordDataReadCommand>();
			RecordDataReadCommand cmd;

			foreach (Submodule submodule in submodules)
			{
				foreach (RecordData recordData in submodule.recordData)
				{
					if (recordData.isMappedLogical)
						continue;

					cmd = CreateReadCommand(submodule, recordData);
					cmdList.Add(cmd);
				}
			}
			Process(cmdList);
		}

		internal void LoadOnlineRecordData(Submodule submodule, RecordData recordData)
		{
			List<RecordDataReadCommand> cmdList = new List<RecordDataReadCommand>();

			RecordDataReadCommand cmd = CreateReadCommand(submodule, recordData);
			cmdList.Add(cmd);
			Process(cmdList);
		}

		/// <summary>
		/// Returns GSDML submodule descriptions for the current identification, and an empty list
		/// rather than null when there is no GSDML or no match. If a single-submodule connector
		/// matches several SubmoduleList IDs, the last match is used, wrapped as the only entry
		/// with index 0. Other module identifications use the module item's configuration.
		/// Non-module identifications split the device description ID to find the access point and
		/// use its DAP configuration.
		/// </summary>
		internal List<GsdSubmodule> GetGsdSubmodules(ISO15745Profile gsd, IDeviceIdentification deviceID)
		{	
			if (gsd != null)
			{
				IModuleIdentification moduleID = deviceID as IModuleIdentification;
				if (moduleID != null)
				{
					if (isSubmoduleDevice && submodules.Count == 1)
					{
						SubmoduleItemT subModule = null;
						ObjectT[] gsdSubmodules = gsd.ProfileBody.ApplicationProcess.SubmoduleList;
						foreach (ObjectT sm in gsdSubmodules)
						{
							if (submodules != null && sm.ID == moduleID.ModuleId)
							{
								subModule = sm as SubmoduleItemT;
							}
						}
						if (subModule != null)
						{
							List<GsdSubmodule> subModuleList = new List<GsdSubmodule>();
							GsdSubmodule sm = RecordDataFactory.GetSubmodule((SubmoduleItemBaseT)subModule, 0);
							subModuleList.Add(sm);
							return subModuleList;
						}
					}
					else
					{
						String id = moduleID.ModuleId;
						ModuleItemT module = gsd.GetModuleItem(id);
						if (module != null)
						{
							List<GsdSubmodule> modSubModules = RecordDataFactory.GetModuleConfig(module);
							return modSubModules;
						}
					}
				}
				else
				{
					string vendorId = string.Empty;
					string deviceIdTmp = string.Empty;
					string accessPoint = string.Empty;
					if (ScanDialogController.SplitDevdescID(deviceID.Id, ref vendorId, ref deviceIdTmp, ref accessPoint))
					{
						DeviceAccessPointItemT dap = gsd.GetDeviceAccessPointItem(accessPoint);
						if (dap != null)
						{
							List<GsdSubmodule> moduleParams = RecordDataFactory.GetDAPConfig(dap);
							return moduleParams;
						}
					}
				}
			}
			return new List<GsdSubmodule>();
		}

		private void Process(List<RecordDataReadCommand> commands)
		{
			// Replaces any earlier queue and results. An empty list leaves the controls untouched
			// and sends nothing.
			commandQueueIndex = 0;
			commandQueue = commands;
			commandResponses.Clear();

			if (commands.Count > 0)
			{
				LockControl(true);
				ContinueProcessingRead();
			}
		}

		private void EnableControl(bool enable)
		{
			UserParameterControl.EnableControl(enable);
		}

		private void LockControl(bool lockControl)
		{
			// Locking sets the wait cursor and disables the control. Unlocking enables it again
			// whatever the record count is.
			UserParameterControl.UseWaitCursor = lockControl;
			UserParameterControl.EnableControl(!lockControl);
		}

		private void ContinueProcessingRead()
		{
			// Only one request is outstanding at any time. The index is incremented as the command
			// is handed to the service, and the callback for that command triggers the next send.
			if (commandQueueIndex < commandQueue.Count)
			{
				try
				{
					recordDataReadService.ReadRecordData(commandQueue[commandQueueIndex++], new RecordDataReadCallback(GetReadResult));
				}
				catch (Exception e)
				{
					SystemInstances.MessageService.Error(Strings.ErrorFailedSendingRequest + "\n" + e.Message, "UserParameters.ErrorSendRead", new object[0]);
					// If a send throws, the batch ends here and only the responses received so far
					// are evaluated.
					FinishProcessingRead();
				}
			}
			else
			{
				FinishProcessingRead();
			}
		}

		private void GetReadResult(RecordDataReadResult cmd)
		{
			commandResponses.Add(cmd);
			ContinueProcessingRead();
		}

		private void FinishProcessingRead()
		{
			// unlock
			LockControl(false);
			string strError = string.Empty;
			// write profinet status
			foreach (RecordDataReadResult cmd in commandResponses)
			{
				if (cmd.error)
				{
					RecordDataReadResponseHeader header = cmd.header;
					// A failed result whose header reports status 0 and a non-zero PNIO code is
					// reported with the parameter's GSDML name and its slot, subslot and index.
					// Any other failure uses the result's own error message.
					if (header != null && header.Status == 0 && header.Pnio != 0)
					{
						PNIOStatus pnioState = new PNIOStatus(header.Pnio);
						string errorText = PNIOStatus.CreateErrorMessage(pnioState);

						GsdRecordData gsdRecord = FindGsdRecordData(header.SubSlot, header.Index);
						string paramName = string.Empty;
						if (gsdRecord != null)
						{
							paramName = gsd.GetExternalText(gsdRecord.recordDataItem.Name.TextId);
						}
						string paramError = string.Format(Strings.ErrorReadRecordData, paramName, header.Slot, header.SubSlot, header.Index, errorText);
						strError += paramError + "\n";
					}
					else
					{
						strError += cmd.errorMessage + "\n";
					}
					continue;
				}
				RecordDataReadResponseHeader respHeader = cmd.header;
				// Read data is only accepted for records with the same subslot and index, and only
				// if its byte length equals the current data length. For example, 4 bytes received
				// for a 4-byte record replace it. A length mismatch adds the result's error
				// message to the report.
				if (respHeader.DataLength > 0)
				{
					foreach (Submodule submodule in submodules)
					{
						if (submodule.subslotNumber == respHeader.SubSlot)
						{
							foreach (RecordData recordData in submodule.recordData)
							{
								if (recordData.index == respHeader.Index)
								{
									byte[] readData = cmd.recordData.Bytes;
									if (readData.Length == recordData.data.Length)
									{
										recordData.data = readData;
										this.UserParameterControl.Model.NotifyValuesChanged();
									}
									else
									{
										strError += cmd.errorMessage + "\n";
									}
								}
							}
						}
					}
				}
			}
			// All errors from the batch are combined into one message, and the values are
			// redisplayed even when some reads failed.
			if (!string.IsNullOrEmpty(strError))
				SystemInstances.MessageService.Error(strError, "UserParameters.ErrorRecvRead", new object[0]);
			// display anyway
			DisplayData();
		}

		private GsdRecordData FindGsdRecordData(ushort subslot, ushort index)
		{
			List<GsdSubmodule> gsdSubmodules = GetGsdSubmodules(gsd, deviceID);
			foreach (GsdSubmodule sub in gsdSubmodules)
			{
				// For a submodule connector the subslot is not compared, so the first record with
				// a matching index in any returned submodule is used.
				if (sub.subslotNumber != subslot && !isSubmoduleDevice)
					continue;

				foreach (GsdRecordData recordData in sub.recordData)
				{
					if (recordData.index == index)
						return recordData;
				}
			}
			return null;
		}

		internal void WriteOnlineRecordData()
		{
			if (recordDataWriteService == null || gsd == null)
				return;

			// Writes send every record that is not logically mapped, using its current data bytes.
			List<RecordDataWriteCommand> cmdList = new List<RecordDataWriteCommand>();
			RecordDataWriteCommand cmd;

			foreach (Submodule submodule in submodules)
			{
				foreach (RecordData recordData in submodule.recordData)
				{
					if (recordData.isMappedLogical)
						continue;

					cmd = CreateWriteCommand(submodule, recordData);
					cmdList.Add(cmd);
				}
			}

			Process(cmdList);
		}

		private RecordDataWriteCommand CreateWriteCommand(Submodule submodule, RecordData recordData)
		{
			RecordDataWriteCommand cmd = new RecordDataWriteCommand();

			cmd.API = submodule.api;
			// The slot comes from the module loaded in Init, and the subslot and API come from the
			// submodule. Unlike the read command, the write command carries no device, vendor or
			// instance IDs.
			cmd.Slot = module.slotNumber;
			cmd.Subslot = submodule.subslotNumber;
			cmd.Index = recordData.index;
			cmd.WriteData = recordData.data;
			return cmd;
		}

		private RecordDataReadCommand CreateReadCommand(Submodule submodule, RecordData recordData)
		{
			RecordDataReadCommand cmd = new RecordDataReadCommand();
			cmd.API = submodule.api;
			cmd.Slot = module.slotNumber;
			cmd.Subslot = submodule.subslotNumber;
			cmd.Index = recordData.index;
			// Reads also carry the device and vendor IDs from the slave parameters and the UUID
			// instance from Init.
			cmd.DeviceID = slaveParams.deviceID;
			cmd.VendorID = slaveParams.vendorID;
			cmd.InstanceID = uuidInstance;
			return cmd;
		}

		internal void WriteOnlineRecordData(Submodule submodule, RecordData recordData)
		{
			List<RecordDataWriteCommand> cmdList = new List<RecordDataWriteCommand>();
			RecordDataWriteCommand cmd = CreateWriteCommand(submodule, recordData);
			cmdList.Add(cmd);
			Process(cmdList);
		}

		private void Process(List<RecordDataWriteCommand> commands)
		{
			writeQueueIndex = 0;
			writeCommandQueue = commands;
			writeResponses.Clear();

			if (commands.Count > 0)
			{
				LockControl(true);
				ContinueProcessingWrite();
			}
		}

		private void ContinueProcessingWrite()
		{
			if (writeQueueIndex < writeCommandQueue.Count)
			{
				try
				{
					// A send that returns false or throws unlocks the control and abandons the
					// remaining queue. FinishWriteProcessing is not called in that case, so
					// results already received are not evaluated.
					if (!recordDataWriteService.WriteRecordData(writeCommandQueue[writeQueueIndex++], new RecordDataWriteCallback(GetWriteResult)))
					{
						LockControl(false);
						SystemInstances.MessageService.Error(Strings.ErrorFailedSendingRequest, "UserParameters.ErrorSendWrite", new object[0]);
						writeQueueIndex = 0;
						writeCommandQueue.Clear();
						writeResponses.Clear();
					}
				}
				catch (Exception e)
				{
					LockControl(false);
					SystemInstances.MessageService.Error(e.Message, "UserParameters.ErrorSendWrite", new object[0]);
					writeQueueIndex = 0;
					writeCommandQueue.Clear();
					writeResponses.Clear();
				}
			}
			else
			{
				LockControl(false);
				FinishWriteProcessing();
			}
		}
		private void GetWriteResult(RecordDataWriteCommand cmd)
		{
			writeResponses.Add(cmd);
			ContinueProcessingWrite();
		}
		private void FinishWriteProcessing()
		{
			foreach (RecordDataWriteCommand cmd in writeResponses)
			{
				if (cmd.error != 0)
				{
					ShowServiceError(cmd.error);
				}

				// The response is decoded big-endian only when at least a full header was
				// returned. A non-zero status with PNIO 0 is reported as a stack error, and a
				// non-zero PNIO code is reported with the parameter's GSDML name and its slot,
				// subslot and index.
				if (cmd.bytes.Length >= RecordDataWriteResponse.HEADER_LENGTH)
				{
					ByteData data = new ByteData(cmd.bytes, TargetByteOrder.BigEndian);
					RecordDataWriteResponse response = RecordDataWriteResponse.Read(data);
					if (response.Status != 0 && response.Pnio == 0)
					{
						DisplayCifxError(response.Status);
					}
					else if (response.Pnio != 0)
					{
						PNIOStatus pnioState = new PNIOStatus(response.Pnio);
						string errorText = PNIOStatus.CreateErrorMessage(pnioState);
						
						GsdRecordData gsdRecord = FindGsdRecordData(response.SubSlot, response.Index);
						string paramName = string.Empty;
						if (gsdRecord != null)
						{
							paramName = gsd.GetExternalText(gsdRecord.recordDataItem.Name.TextId);
						}
						string paramError = string.Format(Strings.ErrorWriteRecordData, paramName, response.Slot, response.SubSlot, response.Index, errorText);
						SystemInstances.MessageService.Error(paramError, "UserParameters.ErrorRecvWrite", new object[0]);
						
					}
				}
			}
		}

		internal static void DisplayCifxError(uint status)
		{
			string strError = string.Empty;
			// Three status values map to fixed texts, and any other value is shown as eight hex
			// digits. For example, 0x1234 becomes "Stack reported error 0x00001234".
			switch (status)
			{
				case 0xC00C0032:
					strError = "Slave not projected !"; break;
				case 0xC00C0056:
					strError = "Service failed: Slave is not in cyclic data exchange !";
					break;
				case 0xC00C0061:
					strError = "The acyclic service failed.";
					break;
				default: strError = string.Format("Stack reported error 0x{0:X8}", status); break;
			}
			SystemInstances.MessageService.Error(strError, "CifxError", new object[0]);
		}

		private static void ShowServiceError(ushort error)
		{
			SystemInstances.MessageService.Error(Strings.ErrorServiceUnknown, "ErrorServiceUnknown", new object[0]);
		}
	}
}
