using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.TargetSettings;
using System.IO;
using System.Linq;
namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Implements the online and offline trace manager interfaces on top of one online device;
	/// device operations need the device and factory that only the two-argument constructor sets.
	/// </summary>
	[TypeGuid("{4611170C-E69B-434C-A029-1ACD3B5B31AB}")]
	public class DeviceTraceManager : IDeviceTraceManager6, IOfflineDeviceTraceManager
	{
		/// <summary>
		/// Device on which every request is created and executed; set once by the two-argument
		/// constructor.
		/// </summary>
		private IOnlineDevice _onlineDevice = null;
		/// <summary>
		/// Creates the packet and variable objects that RetrievePacketConfig and ReadVariable fill
		/// from device replies.
		/// </summary>
		private ITraceObjectFactory _traceObjectFactory = null;
		/// <summary>
		/// True only when the target settings enable LINT data types and do not map 64-bit integers
		/// to 32 bits; ReadStatus then reads the trace start and trigger tick stamps as 64-bit
		/// values instead of 32-bit ones.
		/// </summary>
		bool _bTargetSupports64Bit = false;

		#region CTOR

		/// <summary>
		/// Leaves the device and the factory unset, so this instance cannot reach a device.
		/// </summary>
		public DeviceTraceManager()
		{
		}

		/// <summary>
		/// Both arguments are required, and the device must also implement IOnlineDevice10, because
		/// its device object GUID selects the target settings that fix the timestamp width for the
		/// lifetime of this instance.
		/// </summary>
		public DeviceTraceManager(IOnlineDevice onlineDevice, ITraceObjectFactory traceObjectFactory)
		{
			if(onlineDevice == null)
				throw new ArgumentNullException("onlineDevice");
			if (traceObjectFactory == null)
				throw new ArgumentNullException("traceObjectFactory");

			this._onlineDevice = onlineDevice;
			this._traceObjectFactory = traceObjectFactory;
      ITargetSettings tsInfo = TMH.GetTargetSettings(((IOnlineDevice10)onlineDevice).DeviceObjectGuid);
      // For example, LINT types enabled and Int64AsInt32 off give true; LINT off or Int64AsInt32
      // on give false, and ticks are then read as 32 bits.
      this._bTargetSupports64Bit = LocalTargetSettings.LintDataTypes.GetBoolValue(tsInfo) &&
                                  !LocalTargetSettings.Int64AsInt32.GetBoolValue(tsInfo);
		}

		#endregion



		#region Client Tracemanagementservice

		/// <summary>
		/// Writes one variable's address description into writer: the address flags first, then the
		/// address tags chosen by those flags, and finally the name, type class and size, which are
		/// written for every flag combination. ReadVariable and ReadVariableInfo decode the same
		/// tags.
		/// </summary>
		private void AddVariableInfo(IComplexNodeWriter writer, string stName, ITraceMgrInfo tmi)
		{
			IDataNodeWriter dnw;
      writer.AddDataTag((ushort)DataTag.cmdgTraceAddressFlags, ContentAlignment.Align40).Write((uint)tmi.afAddressFlags);
			// Branch order matters: flags holding both the Addressing and Detailed bits take this
			// branch even when other bits such as MonitoringService are also set. The next two
			// branches test for exact flag values, so a combination like DirectAddress plus
			// another bit falls through to the last branch.
			if ((tmi.afAddressFlags & AddressFlags.Addressing) == AddressFlags.Addressing && (tmi.afAddressFlags & AddressFlags.Detailed) == AddressFlags.Detailed)
			{
				// %MB10.3
				dnw = writer.AddDataTag((ushort)DataTag.cmdgTraceUsArea, ContentAlignment.Align40);
				dnw.Write(tmi.usArea);
				dnw.AlignWithFillByte(0);
        writer.AddDataTag((ushort)DataTag.cmdgTraceUiOffset, ContentAlignment.Align40).Write(tmi.uiOffset);
			}
      else if (tmi.afAddressFlags == AddressFlags.DirectAddress)
			{
				// direct address
        writer.AddDataTag((ushort)DataTag.cmdgTraceUiAddress, ContentAlignment.Align40).Write(tmi.uiAddress);
			}
      else if (tmi.afAddressFlags == AddressFlags.LargeAddressing || tmi.afAddressFlags == AddressFlags.OffsetAddressing)
			{
        // Large and offset addressing both describe the variable by parameter id, module type and
        // instance plus an offset; the offset uses the same tag as the detailed branch.
        writer.AddDataTag((ushort)DataTag.cmdgTraceUiParameterId, ContentAlignment.Align40).Write(tmi.uiParameterId);
        writer.AddDataTag((ushort)DataTag.cmdgTraceUiModuleType, ContentAlignment.Align40).Write(tmi.uiModuleType);
        writer.AddDataTag((ushort)DataTag.cmdgTraceUiInstance, ContentAlignment.Align40).Write(tmi.uiInstance);
        writer.AddDataTag((ushort)DataTag.cmdgTraceUiOffset, ContentAlignment.Align40).Write(tmi.uiOffset);
			}
			// %MB10
			else if (tmi.afAddressFlags != (AddressFlags.Addressing))
			{
        // Access paths reuse the trace fields: usArea as the IO area, uiInstance as the instance,
        // uiAddress as the byte offset and uiOffset as the bit offset. The byte offset is sent as
        // 16 bits, so a uiAddress of 0x10002 goes out as 2.
        if (tmi.afAddressFlags == AddressFlags.AccessPath)
				{
          dnw = writer.AddDataTag((ushort)DataTag.cmdgTraceUiAP_IOArea, ContentAlignment.Align40);
					dnw.Write(tmi.usArea);
					dnw.AlignWithFillByte(0);
          writer.AddDataTag((ushort)DataTag.cmdgTraceUiAP_Instance, ContentAlignment.Align40).Write(tmi.uiInstance);
          dnw = writer.AddDataTag((ushort)DataTag.cmdgTraceUiAP_ByteOffset, ContentAlignment.Align40);
					dnw.Write((ushort)tmi.uiAddress);
					dnw.AlignWithFillByte(0);
          writer.AddDataTag((ushort)DataTag.cmdgTraceUiAP_BitOffset, ContentAlignment.Align40).Write(tmi.uiOffset);
				}
				// monitoring service
        else if ((tmi.afAddressFlags & AddressFlags.Addressing) == AddressFlags.Addressing && (tmi.afAddressFlags & AddressFlags.MonitoringService) == AddressFlags.MonitoringService)
        {
          // The cast requires the info object to implement ITraceMgrInfo2 whenever this flag is
          // set; ReadVariable reads this tag back as a 32-bit length followed by that many bytes.
          ITraceMgrInfo2 tmi2 = (ITraceMgrInfo2)tmi;
          writer.AddDataTag((ushort)DataTag.cmdgTraceMonitoringService, ContentAlignment.Align40).Write(tmi2.MonitoringService);
        }
        else if ((tmi.afAddressFlags & AddressFlags.Addressing) == AddressFlags.Addressing && (tmi.afAddressFlags & AddressFlags.Monitoring2) == AddressFlags.Monitoring2)
        {
          // The bytecode length is sent in its own tag before the bytes, and the readers rely on
          // that order: they keep the bytecode only when a nonzero size tag came first.
          ITraceMgrInfo3 tmi3 = (ITraceMgrInfo3)tmi;
          byte[] code = tmi3.Monitoring2ByteCode.ToArr();
          writer.AddDataTag((ushort)DataTag.cmdgTraceMonitoring2ByteCodeSize, ContentAlignment.Align40).Write((uint)code.Length);
          dnw = writer.AddDataTag((ushort)DataTag.cmdgTraceMonitoring2Bytecode, ContentAlignment.Align40);
          dnw.Write(code);
          dnw.AlignWithFillByte(0);
        }
      }
        // Written for every variable after any address tags; Encoding.ASCII turns characters
        // outside ASCII into question marks, so such names do not survive the round trip.
        IDataNodeWriter dnwName;
        dnwName = writer.AddDataTag((ushort)DataTag.cmdgTraceStVariableName, ContentAlignment.Align40);
        dnwName.Write(stName, Encoding.ASCII);
        dnwName.AlignWithFillByte(0);
        writer.AddDataTag((ushort)DataTag.cmdgTraceTClass, ContentAlignment.Align40).Write((uint)tmi.tcTypeClass);
        writer.AddDataTag((ushort)DataTag.cmdgTraceUiSize, ContentAlignment.Align40).Write(tmi.uiSize);
		}

		/// <summary>
		/// Adds the trigger configuration as a nested complex tag of sw; when the ActivateTrigger
		/// flag is clear nothing is written at all, so the device receives no trigger tag.
		/// </summary>
		public void AddTrigger(ITaggedServiceWriter sw, ITraceMgrPacket tracePacket)
		{
			if ((tracePacket.tfTriggerFlags & TriggerFlags.ActivateTrigger) == 0)
				return; // nothing to send, no trigger settings

			IComplexNodeWriter trigger = sw.AddComplexTag((ushort)ServiceTag.trace_trigger_config);

      // The trigger level is only sent for ITraceMgrPacket3 packets with a nonblank level on a
      // device implementing IOnlineDevice10; otherwise the trigger tag carries no level tag.
      ITraceMgrPacket3 tracePacket3 = tracePacket as ITraceMgrPacket3;
      IOnlineDevice10 device10 = _onlineDevice as IOnlineDevice10;
      if (tracePacket3 != null && 
				  tracePacket3.TriggerLevel.Trim() != string.Empty &&
				  device10 != null)
			{
        // conversion of device trigger level
        Guid appObj = TMH.GetApplicationGuid(device10.DeviceObjectGuid, tracePacket3.stApplicationName);
        // The literal is converted against the application named in the packet, so an unknown
        // application name throws here, before CreatePacket sends its request.
        if (appObj == Guid.Empty)
        {
          throw new OnlineManagerException(string.Format(Strings.ErrInvalidAppName_1, tracePacket3.stApplicationName));
        }
        // ConvertLiteralToRaw turns the literal into raw bytes for the trigger variable's type
        // class, and a null result means it could not be converted; IsTriggerLevelValid makes the
        // same call for callers that want to check first.
        byte[] rawTriggerLevel = TMH.ConvertLiteralToRaw(tracePacket3.TriggerLevel, tracePacket3.tmiTrigger.tcTypeClass, appObj);
        if (rawTriggerLevel == null)
        {
          throw new OnlineManagerException(string.Format(Strings.ErrInvalidTriggerLevel_1, tracePacket3.TriggerLevel));
        }
        IDataNodeWriter dnTriggerLevel = trigger.AddDataTag((ushort)DataTag.cmdgTraceStTriggerLevel, ContentAlignment.Align40);
        dnTriggerLevel.Write(rawTriggerLevel);
        dnTriggerLevel.AlignWithFillByte(0);

    	}
      
      IDataNodeWriter dnw = trigger.AddDataTag((ushort)DataTag.cmdgTraceTeTriggerEdge, ContentAlignment.Align40);
			dnw.Write((byte)tracePacket.teTriggerEdge);
			dnw.AlignWithFillByte(0);

      // The Signed flag chooses how the trigger point is placed: without it a one-byte trigger
      // position is written; with it the post-trigger sample count is written instead, but only
      // for ITraceMgrPacket3 packets, so older packet objects send neither.
      if ((tracePacket.tfTriggerFlags & TriggerFlags.Signed) == 0)
      {
        IDataNodeWriter triggerPosition = trigger.AddDataTag((ushort)DataTag.cmdgTraceByTriggerPosition, ContentAlignment.Align40);
        triggerPosition.Write(tracePacket.byTriggerPosition);
        triggerPosition.AlignWithFillByte(0);
      }
      else if (tracePacket3 != null)
      {
        trigger.AddDataTag((ushort)DataTag.cmdgTraceUiPostTriggerSamples, ContentAlignment.Align40).Write(tracePacket3.uiPostTriggerSamples);
      }
      // The flags go out unchanged, so ReadTrigger restores the same combination.
      trigger.AddDataTag((ushort)DataTag.cmsgTraceTfTriggerFlags, ContentAlignment.Align40).Write((uint)tracePacket.tfTriggerFlags);

      // The trigger variable sits in its own complex tag inside the trigger config, matching the
      // trace_trigger_variable case of ReadTrigger.
      IComplexNodeWriter triggerInfo = trigger.AddComplexTag((ushort)ServiceTag.trace_trigger_variable);
      AddVariableInfo(triggerInfo, tracePacket.stTriggerVariable, tracePacket.tmiTrigger);
		}

		/// <summary>
		/// Creates the packet on the device and, once the device returns a handle, adds every
		/// enabled variable with one request each and then completes the packet. On return
		/// nPacketHandle holds the device handle and each added variable's nHandle is set; a reply
		/// without a handle tag ends in ThrowResultException with Failed.
		/// </summary>
		public void CreatePacket(ITraceMgrPacket tracePacket)
		{
			// Initialize
			tracePacket.nPacketHandle = -1;

			// Write a "Create Packet" message to the device
			ITaggedServiceWriter sw = this._onlineDevice.CreateService((uint)ServiceId.TraceManagement, (ushort)TraceCommand.createPacket);

			// Each string field is ASCII with zero fill bytes up to the alignment; the fields
			// reach the device in the order written here.
			IDataNodeWriter dnw;
			dnw = ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceStPacketName, ContentAlignment.Align40);
			dnw.Write(tracePacket.stPacketName, Encoding.ASCII);
			dnw.AlignWithFillByte(0);

      dnw = ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceStComment, ContentAlignment.Align40);
			dnw.Write(tracePacket.stComment, Encoding.ASCII);
			dnw.AlignWithFillByte(0);

      dnw = ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceStApplicationName, ContentAlignment.Align40);
			dnw.Write(tracePacket.stApplicationName, Encoding.ASCII);
			dnw.AlignWithFillByte(0);

      dnw = ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceStTaskName, ContentAlignment.Align40);
			dnw.Write(tracePacket.stTaskName, Encoding.ASCII);
			dnw.AlignWithFillByte(0);

      ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceUiEveryNCycles, ContentAlignment.Align40).Write(tracePacket.uiEveryNCycles);
      ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceUiBufferEntries, ContentAlignment.Align40).Write(tracePacket.uiBufferEntries);
      ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTracePfPacketFlags, ContentAlignment.Align40).Write((uint)tracePacket.pfPacketFlags);

      // trigger config and variable
			AddTrigger(sw, tracePacket);

			// condition
      if ((tracePacket.pfPacketFlags & PacketFlags.UseCondition) != 0)
			{
        // The condition variable is only sent with UseCondition; RetrievePacketConfig reads it
        // back into tmiCondition and stCondition.
        IComplexNodeWriter cnwCond = ((IComplexNodeWriter)sw).AddComplexTag((ushort)ServiceTag.trace_condition_variable);
        AddVariableInfo(cnwCond, tracePacket.stCondition, tracePacket.tmiCondition);
      }

			// Reply tags are handled in arrival order: if the handle tag comes first, the
			// variables are added and the packet completed before any later result tag is looked
			// at.
			IServiceReader sr = this._onlineDevice.ExecuteService(sw);
			foreach (IServiceTagReader tr in sr)
			{
				switch (tr.TagId)
				{
					case (ushort)DataTag.cmdgTraceNPacketHandle:
						tracePacket.nPacketHandle = tr.ReadInt();

						// Variables not implementing ITraceMgrVariable4 count as enabled; disabled
						// ones get no request and their nHandle is left untouched.
						ITraceMgrVariable[] avars = tracePacket.Variables;
						for (int i = 0; i < avars.Length; i++)
						{
							ITraceMgrVariable traceVariable = avars[i];
							bool bEnabled = true;
							ITraceMgrVariable4 tmv4 = traceVariable as ITraceMgrVariable4;
							if (tmv4 != null)
								bEnabled = tmv4.Enabled;
							if (!bEnabled)
								continue;
							AddVariable(tracePacket.nPacketHandle, traceVariable);
						}

						// Runs only after every variable request has returned, so a variable whose
						// request throws stops CreatePacket before the packet is completed.
						this.CompletePacket(tracePacket.nPacketHandle);

						return; // All done

					// An Ok result arriving before the handle tag does not end the loop; only the
					// handle tag does.
					case (ushort)DataTag.cmdgIoCmnResult:
						ERROR error = (ERROR)tr.ReadShort();
						if (error != ERROR.Ok)
						{
							// Throw the error
							OnlineUtility.ThrowResultException(error);
						}
						break;
				}
			}

			// Failed
			OnlineUtility.ThrowResultException(ERROR.Failed);
		}

		/// <summary>
		/// Registers one variable with packet nPacketHandle and stores the device's variable handle
		/// in nHandle. The handle stays -1 when the reply has no handle tag or an Ok result arrives
		/// before it, and a reply with neither tag returns without error.
		/// </summary>
		private void AddVariable(Int32 nPacketHandle, ITraceMgrVariable traceVariable)
		{
			// Initialize
			traceVariable.nHandle = -1;

			// Write an "Add Variable" message to the device
			ITaggedServiceWriter sw = this._onlineDevice.CreateService((uint)ServiceId.TraceManagement, (ushort)TraceCommand.addVariable);

			IDataNodeWriter dnw;
			dnw = ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceNPacketHandle, ContentAlignment.Align40);
			dnw.Write(nPacketHandle);

      IComplexNodeWriter varInfo = ((IComplexNodeWriter)sw).AddComplexTag((ushort)ServiceTag.trace_variable_info);

      AddVariableInfo(varInfo, traceVariable.stVariableName, traceVariable.tmiVariableInfo);

      varInfo.AddDataTag((ushort)DataTag.cmdgTraceUiGraphType, ContentAlignment.Align40).Write(traceVariable.nGraphType);
      varInfo.AddDataTag((ushort)DataTag.cmdgTraceUiGraphColor, ContentAlignment.Align40).Write(traceVariable.nGraphColor);

      // Booleans travel as single bytes, 1 for true and 0 for false; ReadVariable treats any
      // nonzero byte as true.
      byte byTraceByteVal = 0;
			if ( traceVariable.bActivateMinWarning )
				byTraceByteVal = 1;

      dnw = varInfo.AddDataTag((ushort)DataTag.cmdgTraceBActivateMinWarning, ContentAlignment.Align40);
			dnw.Write(byTraceByteVal);
			dnw.AlignWithFillByte(0);

			byTraceByteVal = 0;
			if ( traceVariable.bActivateMaxWarning)
				byTraceByteVal =1;

      dnw = varInfo.AddDataTag((ushort)DataTag.cmdgTraceBActivateMaxWarning, ContentAlignment.Align40);
			dnw.Write(byTraceByteVal);
			dnw.AlignWithFillByte(0);

      // The Y axis index is cut to one byte, so for example 258 is sent as 2.
      dnw = varInfo.AddDataTag((ushort)DataTag.cmdgTraceUiYAxis, ContentAlignment.Align40);
			dnw.Write((byte)traceVariable.nYAxis);
			dnw.AlignWithFillByte(0);

			// Each float warning limit is stored in m_float and sent through m_uint0 of the same
			// Int64Union; ReadVariable does the reverse, writing m_uint0 and reading m_float.
			Int64Union iu = Int64Union.Empty();
			iu.m_float = traceVariable.fMinWarningArea;

      varInfo.AddDataTag((ushort)DataTag.cmdgTraceFMinWarningArea, ContentAlignment.Align40).Write(iu.m_uint0);
      varInfo.AddDataTag((ushort)DataTag.cmdgTraceMinColor, ContentAlignment.Align40).Write(traceVariable.nMinColor);

			iu.m_float = traceVariable.fMaxWarningArea;
      varInfo.AddDataTag((ushort)DataTag.cmdgTraceFMaxWarningArea, ContentAlignment.Align40).Write(iu.m_uint0);
      varInfo.AddDataTag((ushort)DataTag.cmdgTraceMaxColor, ContentAlignment.Align40).Write(traceVariable.nMaxColor);

			IServiceReader sr = this._onlineDevice.ExecuteService(sw);
			foreach (IServiceTagReader tr in sr)
			{
				switch (tr.TagId)
				{
					// The handle tag ends the request at once, without waiting for a result tag.
					case (ushort)DataTag.cmdgTraceNHandle:
						traceVariable.nHandle = tr.ReadInt();
						return; // All Done

					case (ushort)DataTag.cmdgIoCmnResult:
						ERROR error = (ERROR)tr.ReadShort();
						if (error != ERROR.Ok)
						{
							// Throw the error
							OnlineUtility.ThrowResultException(error);
						}
						else
						{
							return; // All done
						}
						break;
				}
			}
		}

		/// <summary>
		/// Starts recording for packet nPacketHandle; an error result goes to ThrowResultException,
		/// and a reply without any result tag returns without error.
		/// </summary>
		public void StartPacket(int nPacketHandle)
		{
			// Write an "Start Packet" message to the device
			ITaggedServiceWriter sw = this._onlineDevice.CreateService((uint)ServiceId.TraceManagement, (ushort)TraceCommand.startPacket);

			IDataNodeWriter dnw = ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceNPacketHandle, ContentAlignment.Align40);
			dnw.Write(nPacketHandle);

			IServiceReader sr = this._onlineDevice.ExecuteService(sw);
			foreach (IServiceTagReader tr in sr)
			{
				switch (tr.TagId)
				{
					case (ushort)DataTag.cmdgIoCmnResult:
						ERROR error = (ERROR)tr.ReadShort();
						if (error != ERROR.Ok)
						{
							// Throw the error
							OnlineUtility.ThrowResultException(error);
						}
						else
						{
							return; // All done
						}
						break;
				}
			}
		}

		/// <summary>
		/// Stops recording for packet nPacketHandle, with the same reply handling as StartPacket.
		/// </summary>
		public void StopPacket(int nPacketHandle)
		{
			// Write an "Stop Packet" message to the device
			ITaggedServiceWriter sw = this._onlineDevice.CreateService((uint)ServiceId.TraceManagement, (ushort)TraceCommand.stopPacket);

			IDataNodeWriter dnw = ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceNPacketHandle, ContentAlignment.Align40);
			dnw.Write(nPacketHandle);

			IServiceReader sr = this._onlineDevice.ExecuteService(sw);
			foreach (IServiceTagReader tr in sr)
			{
				switch (tr.TagId)
				{
					case (ushort)DataTag.cmdgIoCmnResult:
						ERROR error = (ERROR)tr.ReadShort();
						if (error != ERROR.Ok)
						{
							// Throw the error
							OnlineUtility.ThrowResultException(error);
						}
						else
						{
							return; // All done
						}
						break;
				}
			}
		}

		/// <summary>
		/// Ends the configuration of a packet; CreatePacket calls it after every enabled variable
		/// has been added.
		/// </summary>
		private void CompletePacket(int nPacketHandle)
		{
			// Write an "complete settings for Packet" message to the device
			ITaggedServiceWriter sw = this._onlineDevice.CreateService((uint)ServiceId.TraceManagement, (ushort)TraceCommand.completePacket);

			IDataNodeWriter dnw = ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceNPacketHandle, ContentAlignment.Align40);
			dnw.Write(nPacketHandle);

			IServiceReader sr = this._onlineDevice.ExecuteService(sw);
			foreach (IServiceTagReader tr in sr)
			{
				switch (tr.TagId)
				{
					case (ushort)DataTag.cmdgIoCmnResult:
						ERROR error = (ERROR)tr.ReadShort();
						if (error != ERROR.Ok)
						{
							// Throw the error
							OnlineUtility.ThrowResultException(error);
						}
						else
						{
							return; // All done
						}
						break;
				}
			}
		}

		/// <summary>
		/// Copies the sub-tags of a trace_mini_status tag into tms; unknown tags are skipped, and
		/// fields without a tag keep their earlier values.
		/// </summary>
		private void ReadStatus(IServiceTagReader tagParam, ITraceMgrStatus tms)
		{
			foreach (IServiceTagReader tag in tagParam)
			{
				switch (tag.TagId)
				{
					case (ushort)DataTag.cmdgTracePsPacketState:
						tms.psPacketState = (PacketState)tag.ReadUInt();
            break;
					case (ushort)DataTag.cmdgTraceTicksTraceStart:
            // The tick width follows the target flag set in the constructor; a 32-bit stamp is
            // widened into the same ulong field.
            if (this._bTargetSupports64Bit)
            {
              tms.ulTraceStartTimeStamp = tag.ReadULong();
            }
            else
            {
              tms.ulTraceStartTimeStamp = tag.ReadUInt();
            }
						break;
					case (ushort)DataTag.cmdgTraceTsTriggerState:
            tms.tsTriggerState = (TriggerState)tag.ReadUInt();
						break;
					case (ushort)DataTag.cmdgTraceTicksTriggerTime:
            if (this._bTargetSupports64Bit)
            {
              tms.ulTriggerTimeStamp = tag.ReadULong();
            }
            else
            {
              tms.ulTriggerTimeStamp = tag.ReadUInt();
            }
						break;
          case (ushort)DataTag.cmdgTraceDateTraceStart:
            UInt32 uiTriggerFrameSec = tag.ReadUInt();
						// convert seconds since 1970 to a date
						DateTime newDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
						// Seconds become 100 ns ticks by multiplying by ten million; for example
						// 86400 seconds give 864,000,000,000 ticks, one day after the epoch.
						// Casting to long before the multiplication keeps even the largest uint
						// from overflowing.
						TimeSpan dif10MicroSec = new TimeSpan((long)uiTriggerFrameSec * 1000 * 1000 * 10); // 100ns
						newDate = newDate.Add(dif10MicroSec);

            // Stored as a UTC DateTime, although the tag read is the trace start date.
            tms.dtTriggerStartDate = newDate;
						break;
				}
			}
		}

		/// <summary>
		/// Creates a trace management request for command usCmd; the read paths use it, while the
		/// other methods call the device directly with the same service id.
		/// </summary>
		private ITaggedServiceWriter CreateService(ushort usCmd)
		{
			return this._onlineDevice.CreateService((uint)ServiceId.TraceManagement, usCmd);
		}

		/// <summary>
		/// Reads all samples from timestamp 0 and turns a false result from ReadPacket2 into a
		/// NotInitialized error, so callers of this form only see exceptions.
		/// </summary>
		public void ReadPacket(ITraceMgrPacket tmp)
		{
			if (!ReadPacket2(tmp))
				// conversion from bool method
				OnlineUtility.ThrowResultException(ERROR.NotInitialized);
				
		}

		/// <summary>
		/// Reads the samples of one variable of the trace object from the time stamp on: the packet
		/// is asked by the handle of the variable. The raw samples (a 4 byte time stamp and the value
		/// each) are returned and read into the buffers of the variable, the offset is the start time
		/// of the trace. Without a handle, a connection or an answer of the device nothing is read
		/// (null).
		/// </summary>
		public void ReadTrVariableByTimestamp(object variable, ulong ulPacketTimeStamp, out uint dwOffsetTime, out byte[] bufData)
		{
			// Both outputs default to 0 and null; an error result in the reply returns at once and
			// keeps whatever earlier tags had set.
			dwOffsetTime = 0;
			bufData = null;
			ITraceMgrVariable traceVariable = variable as ITraceMgrVariable;
			ITraceVariable3 buffers = variable as ITraceVariable3;
			// The same object has to act as both ITraceMgrVariable and ITraceVariable3; if either
			// cast fails, the call returns with the defaults.
			if (traceVariable == null || buffers == null || traceVariable.nHandle == -1 || !_onlineDevice.IsConnected)
				return;

			// The request names the variable handle rather than a packet handle, and the 64-bit
			// timestamp is cut to its low 32 bits.
			ITaggedServiceWriter sw = CreateService((ushort)TraceCommand.readPacket);
			((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceNHandle, ContentAlignment.Align40).Write(traceVariable.nHandle);
			((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceTicksTmpPacket, ContentAlignment.Align40).Write((uint)ulPacketTimeStamp);
			foreach (IServiceTagReader tr in this._onlineDevice.ExecuteService(sw))
			{
				switch (tr.TagId)
				{
					case (ushort)DataTag.cmdgIoCmnResult:
						if ((ERROR)tr.ReadShort() != ERROR.Ok)
							return;
						break;
					case (ushort)ServiceTag.trace_mini_status:
						// The trace start tick is read as 32 bits here, whatever the target's
						// 64-bit setting is.
						foreach (IServiceTagReader tag in tr)
							if (tag.TagId == (ushort)DataTag.cmdgTraceTicksTraceStart)
								dwOffsetTime = tag.ReadUInt();
						break;
					case (ushort)ServiceTag.trace_buffer_data:
						// The raw bytes go back to the caller and are also decoded into the
						// variable's buffers, which are cleared first so they hold only this
						// reply.
						bufData = tr.ReadBytes();
						// CreateReader picks the decoder from the type class and size; an
						// unsupported size yields null, which goes to ThrowResultException with
						// Failed.
						IValReader varReader = this.CreateReader(traceVariable.tmiVariableInfo);
						if (varReader == null)
							OnlineUtility.ThrowResultException(ERROR.Failed);
						// The value buffer must be a List<object> for this cast, as in
						// FillReadResultPacket.
						List<object> values = (List<object>)buffers.ValueBuffer;
						buffers.TimeStampBuffer.Clear();
						values.Clear();
						using (BinaryReader binReader = new BinaryReader(new MemoryStream(bufData)))
						{
							// Each entry is a 4-byte timestamp followed by a value, and the loop
							// runs while more than four bytes remain. For example, with 10 bytes
							// of one-byte values, entries start at 0 and 5, and at Position 10 the
							// test 14 < 10 ends the loop.
							while (binReader.BaseStream.Position + 4 < binReader.BaseStream.Length)
							{
								buffers.TimeStampBuffer.Add(binReader.ReadUInt32());
								values.Add(varReader.Read(binReader));
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Same as ReadPacket3 from timestamp 0: true when the read ended Ok, false on
		/// NotInitialized.
		/// </summary>
		public bool ReadPacket2(ITraceMgrPacket tmp)
		{
			return ReadPacket3(tmp, 0);
		}

		/// <summary>
		/// Clears every variable's buffers once, then sends read requests until the device stops
		/// asking for more, appending each reply's samples. Each follow-up passes back the previous
		/// reply's last timestamp and record handle so the device can continue where that reply
		/// ended.
		/// </summary>
		public bool ReadPacket3(ITraceMgrPacket tmp, ulong ulPacketTimeStamp)
		{
			InitializePacketVariables(tmp);

			ReadResult rr = this.ReadPacketInternal(tmp, ulPacketTimeStamp, null, null);

			// Support up to 100 entries block in one call...
			// Note if bEntriesRemaining is true but we have a different error we ignore the entries remaining flag
			for (int count = 100; count != 0 && (rr.result == ERROR.Ok || rr.result == ERROR.EntriesRemaining) && rr.bEntriesRemaining; count--)
			{
				rr = this.ReadPacketInternal(tmp, ulPacketTimeStamp, rr.uiLastTimeStamp, rr.nRecordHandle);
			}

			return EvaluateReadPacketResult(rr);
		}

		/// <summary>
		/// Asks the device to store packet nPacketHandle in the file stFilename, named in ASCII;
		/// RestorePacket reads such a file back.
		/// </summary>
		public void StorePacket(Int32 nPacketHandle, string stFilename)
		{
			// Write an "Store packet" message to the device.
			ITaggedServiceWriter sw = this._onlineDevice.CreateService((uint)ServiceId.TraceManagement, (ushort)TraceCommand.storePacket);

			IDataNodeWriter dnw = ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceNPacketHandle, ContentAlignment.Align40);
			dnw.Write(nPacketHandle);

			dnw = ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceStFilename, ContentAlignment.Align40);
			dnw.Write(stFilename, Encoding.ASCII);
			dnw.AlignWithFillByte(0);

			IServiceReader sr = this._onlineDevice.ExecuteService(sw);
			foreach (IServiceTagReader tr in sr)
			{
				switch (tr.TagId)
				{
					case (ushort)DataTag.cmdgIoCmnResult:
						ERROR error = (ERROR)tr.ReadShort();
						if (error != ERROR.Ok)
						{
							// Throw the error
							OnlineUtility.ThrowResultException(error);
						}
						else
						{
							return; // All done
						}
						break;
				}
			}
		}

		/// <summary>
		/// Restores a packet from stFilename on the device and returns its new handle. Unlike most
		/// commands the loop goes on after an Ok result, so the handle is taken whether it comes
		/// before or after the result; without a handle tag, 0 is returned.
		/// </summary>
		public int RestorePacket(string stFilename)
		{
			// Initialize
			int nPacketHandle = 0;

			// Write an "Restore packet" message to the device.
			ITaggedServiceWriter sw = this._onlineDevice.CreateService((uint)ServiceId.TraceManagement, (ushort)TraceCommand.restorePacket);

			IDataNodeWriter dnw = ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceStFilename, ContentAlignment.Align40);
			dnw.Write(stFilename, Encoding.ASCII);
			dnw.AlignWithFillByte(0);

			IServiceReader sr = this._onlineDevice.ExecuteService(sw);
			foreach (IServiceTagReader tr in sr)
			{
				switch (tr.TagId)
				{
					case (ushort)DataTag.cmdgTraceNPacketHandle:
						nPacketHandle = tr.ReadInt();
						break;
					case (ushort)DataTag.cmdgIoCmnResult:
						ERROR error = (ERROR)tr.ReadShort();
						if (error != ERROR.Ok)
						{
							// Throw the error
							OnlineUtility.ThrowResultException(error);
						}
						break;
				}
			}

			// All done
			return nPacketHandle;
		}

		/// <summary>
		/// Reads a configuration stored in a file on the device without opening a packet; unlike
		/// ReadPacketConfig(int), nothing here sets nPacketHandle on the result.
		/// </summary>
		public ITraceMgrPacket GetConfigFromFile(string stFilename)
		{
			// Write an "Get config from file" message to the device.
			ITaggedServiceWriter sw = this._onlineDevice.CreateService((uint)ServiceId.TraceManagement, (ushort)TraceCommand.getConfigFromFile);

			IDataNodeWriter dnw = ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceStFilename, ContentAlignment.Align40);
			dnw.Write(stFilename, Encoding.ASCII);
			dnw.AlignWithFillByte(0);

			IServiceReader sr = this._onlineDevice.ExecuteService(sw);
			return this.RetrievePacketConfig(sr);
		}

    #region Extensions for ReadPacket (Async and safe code + reading the packet data only one time)
    /// <summary>
    /// The IAsyncResult given to BeginReadPacket callers; its wait handle and completion flags are
    /// copied from the device's latest asynchronous call, so during a chain of follow-up reads they
    /// describe the current request, not the whole read.
    /// </summary>
    private class ReadPacketAsyncResult : IAsyncResult
    {

      public ReadPacketAsyncResult(object asyncState, ulong packetTimestamp, WaitHandle asyncWaitHandle, bool completedSynchronously, bool isCompleted, ReadPacketInternalState internalState)
      {
        AsyncState = asyncState;
        AsyncWaitHandle = asyncWaitHandle;
        CompletedSynchronously = completedSynchronously;
        IsCompleted = isCompleted;
        PacketTimestamp = packetTimestamp;
        InternalState = internalState;
      }

      public object AsyncState
      {
        get;
        set;
      }

      public WaitHandle AsyncWaitHandle
      {
        get;
        set;
      }

      public bool CompletedSynchronously
      {
        get;
        set;
      }

      public bool IsCompleted
      {
        get;
        set;
      }

      /// <summary>
      /// Timestamp of the original request, reused for every follow-up read in the chain.
      /// </summary>
      internal ulong PacketTimestamp { get; }

      /// <summary>
      /// Links to the state of the chain; set after construction because that state itself needs
      /// this result object.
      /// </summary>
      internal ReadPacketInternalState InternalState { get; set; }
      
      /// <summary>
      /// Final outcome, stored by the callback before the caller's callback runs; EndReadPacket
      /// evaluates it.
      /// </summary>
      internal ReadResult ReadResult { get; set; }
    }

    /// <summary>
    /// State passed through BeginExecuteService for one asynchronous read chain: the packet being
    /// filled, the caller's callback and state, the outer result, the device result of the latest
    /// request and the remaining follow-up budget.
    /// </summary>
    private class ReadPacketInternalState
    {
      public ReadPacketInternalState(ITraceMgrPacket tmp, AsyncCallback externalCallback, object externalState, IAsyncResult externalResult)
      {
        TraceManagerPacket = tmp;
        ExternalCallback = externalCallback;
        ExternalState = externalState;
        ExternalResult = externalResult;
        // Follow-up budget for GetReadResult; with its post-decrement test it allows up to 101
        // follow-up requests, because the checks at 100 down to 0 pass and the check at -1 fails.
        Counter = 100;
      }

      internal ITraceMgrPacket TraceManagerPacket { get; }

      internal AsyncCallback ExternalCallback { get; }

      internal object ExternalState { get; }
      internal IAsyncResult InternalResult { get; set; }
      internal IAsyncResult ExternalResult { get; }
      internal int Counter { get; set; }
    }

    /// <summary>
    /// Outcome of one read reply. A continuation has result Ok and bEntriesRemaining true and
    /// carries the record handle and last timestamp for the next request; a plain result has
    /// bEntriesRemaining false, record handle -1 and timestamp 0.
    /// </summary>
    private struct ReadResult
    {
      public ERROR result;
      public bool bEntriesRemaining;
      public int nRecordHandle;
      public uint uiLastTimeStamp;

      public ReadResult(ERROR res_)
      {
        this.result = res_;
        this.bEntriesRemaining = false;
        this.nRecordHandle = -1;
        this.uiLastTimeStamp = 0;
      }

      public ReadResult(int nRecordHandle_, uint uiLastTimeStamp_)
      {
        this.result = ERROR.Ok;
        this.bEntriesRemaining = true;
        this.nRecordHandle = nRecordHandle_;
        this.uiLastTimeStamp = uiLastTimeStamp_;
      }
    };

    /// <summary>
    /// Read-only, forward-only Stream over a service tag's content, so a BinaryReader can decode
    /// sample data straight from the reply; Length is the tag's content size and Position is how
    /// much of it has been consumed.
    /// </summary>
    private class TagReaderStream : Stream
    {
      private IServiceTagReader m_tr;

      public TagReaderStream(IServiceTagReader tr)
      {
        if (tr == null)
          throw new ArgumentNullException("TagReaderStream");
        m_tr = tr;
      }

      public override bool CanRead { get { return true; } }
      public override bool CanSeek { get { return false; } }
      public override bool CanWrite { get { return false; } }

      public override void Flush()
      {
      }

      public override long Length
      {
        get { return this.m_tr.ContentSize; }
      }

      public override long Position
      {
        get { return this.m_tr.ContentSize - this.m_tr.UnreadContentSize; }
        set { throw new NotSupportedException("Seeking not supported"); }
      }

      public override int Read(byte[] buffer, int offset, int count)
      {
        // Returns the length of what ReadBytes delivered, which callers of Stream.Read take as the
        // count actually read.
        byte[] bytes = m_tr.ReadBytes(count);

        bytes.CopyTo(buffer, offset);

        return bytes.Length;
      }

      /// <summary>
      /// Seeking, changing the length and writing all throw NotSupportedException; ReadBuffer only
      /// reads forward.
      /// </summary>
      public override long Seek(long offset, SeekOrigin origin)
      {
        throw new NotSupportedException("Seeking not supported");
      }

      public override void SetLength(long value)
      {
        throw new NotSupportedException("Seeking not supported");
      }

      public override void Write(byte[] buffer, int offset, int count)
      {
        throw new NotSupportedException("Writing not supported");
      }
    }

    /// <summary>
    /// Decodes one sample value at the binary reader's current position; CreateReader picks the
    /// implementation.
    /// </summary>
    private interface IValReader
    {
      object Read(BinaryReader binReader);
    }

    /// <summary>
    /// Holds the bit selection shared by the integer readers: when m_bBitAccess is set, Read
    /// returns the result of BitHelper.GetBit for m_nBitOffset instead of the value itself.
    /// </summary>
    private class ValReaderBase
    {
      protected bool m_bBitAccess = false;
      protected int m_nBitOffset = -1;

      public ValReaderBase(bool bBitAccess, int nBitOffset)
      {
        this.m_bBitAccess = bBitAccess;
        this.m_nBitOffset = nBitOffset;
      }
    }

    /// <summary>
    /// Reads one signed byte; with bit access, the object added to the value buffer is GetBit's
    /// result rather than the sbyte.
    /// </summary>
    private class SByteReader : ValReaderBase, IValReader
    {
      public SByteReader(bool bBitAccess, int nBitOffset) : base(bBitAccess, nBitOffset) { }

      public object Read(BinaryReader binReader)
      {
        sbyte val = binReader.ReadSByte();

        if (this.m_bBitAccess)
          return BitHelper.GetBit(val, this.m_nBitOffset);

        return val;
      }
    }

    /// <summary>
    /// Reads one unsigned byte; it is also the reader for Monitoring2 variables with a bit offset,
    /// which CreateReader turns into plain one-byte reads.
    /// </summary>
    private class ByteReader : ValReaderBase, IValReader
    {
      public ByteReader(bool bBitAccess, int nBitOffset) : base(bBitAccess, nBitOffset) { }

      public object Read(BinaryReader binReader)
      {
        byte val = binReader.ReadByte();

        if (this.m_bBitAccess)
          return BitHelper.GetBit(val, this.m_nBitOffset);

        return val;
      }
    }

    /// <summary>
    /// Reads two bytes as a signed value; BinaryReader reads integers in little-endian order.
    /// </summary>
    private class ShortReader : ValReaderBase, IValReader
    {
      public ShortReader(bool bBitAccess, int nBitOffset) : base(bBitAccess, nBitOffset) { }

      public object Read(BinaryReader binReader)
      {
        short val = binReader.ReadInt16();

        if (this.m_bBitAccess)
          return BitHelper.GetBit(val, this.m_nBitOffset);

        return val;
      }
    }

    /// <summary>
    /// Reads two bytes as an unsigned value, with the same bit selection as the other integer
    /// readers.
    /// </summary>
    private class UShortReader : ValReaderBase, IValReader
    {
      public UShortReader(bool bBitAccess, int nBitOffset) : base(bBitAccess, nBitOffset) { }

      public object Read(BinaryReader binReader)
      {
        ushort val = binReader.ReadUInt16();

        if (this.m_bBitAccess)
          return BitHelper.GetBit(val, this.m_nBitOffset);

        return val;
      }
    }

    /// <summary>
    /// Reads a 4-byte float whatever uiSize says; floating types never use bit selection.
    /// </summary>
    private class FloatReader : IValReader
    {
      public object Read(BinaryReader binReader)
      {
        return binReader.ReadSingle();
      }
    }

    /// <summary>
    /// Reads an 8-byte double, likewise without bit selection.
    /// </summary>
    private class DoubleReader : IValReader
    {
      public object Read(BinaryReader binReader)
      {
        return binReader.ReadDouble();
      }
    }

    /// <summary>
    /// Reads four bytes as a signed value.
    /// </summary>
    private class IntReader : ValReaderBase, IValReader
    {
      public IntReader(bool bBitAccess, int nBitOffset) : base(bBitAccess, nBitOffset) { }

      public object Read(BinaryReader binReader)
      {
        int val = binReader.ReadInt32();

        if (this.m_bBitAccess)
          return BitHelper.GetBit(val, this.m_nBitOffset);

        return val;
      }
    }

    /// <summary>
    /// Reads four bytes as an unsigned value.
    /// </summary>
    private class UIntReader : ValReaderBase, IValReader
    {
      public UIntReader(bool bBitAccess, int nBitOffset) : base(bBitAccess, nBitOffset) { }

      public object Read(BinaryReader binReader)
      {
        uint val = binReader.ReadUInt32();

        if (this.m_bBitAccess)
          return BitHelper.GetBit(val, this.m_nBitOffset);

        return val;
      }
    }

    /// <summary>
    /// Reads eight bytes as a signed value.
    /// </summary>
    private class LongReader : ValReaderBase, IValReader
    {
      public LongReader(bool bBitAccess, int nBitOffset) : base(bBitAccess, nBitOffset) { }

      public object Read(BinaryReader binReader)
      {
        Int64 val = binReader.ReadInt64();

        if (this.m_bBitAccess)
          return BitHelper.GetBit(val, this.m_nBitOffset);

        return val;
      }
    }

    /// <summary>
    /// Reads eight bytes as an unsigned value.
    /// </summary>
    private class ULongReader : ValReaderBase, IValReader
    {
      public ULongReader(bool bBitAccess, int nBitOffset) : base(bBitAccess, nBitOffset) { }

      public object Read(BinaryReader binReader)
      {
        UInt64 val = binReader.ReadUInt64();

        if (this.m_bBitAccess)
          return BitHelper.GetBit(val, this.m_nBitOffset);

        return val;
      }
    }
    #endregion

    /// <summary>
    /// Asynchronous form of ReadPacket3: clears the variable buffers, starts the first read request
    /// and returns an IAsyncResult. Each device completion runs ReadPacketInternalCallback, which
    /// either starts a follow-up request or stores the outcome and calls callback; EndReadPacket
    /// then turns that outcome into true, false or an exception.
    /// </summary>
    public System.IAsyncResult BeginReadPacket(ITraceMgrPacket tmp, ulong ulPacketTimeStamp, System.AsyncCallback callback, object state)
    {
      InitializePacketVariables(tmp);

      // Starts out marked as completed synchronously with no wait handle, which is what callers
      // get back when the device is offline.
      var packetResultAsyncResult = new ReadPacketAsyncResult(state, ulPacketTimeStamp, null, true, true, null);

      // Offline, no request is made and callback is never invoked; ReadResult keeps its default
      // value.
      if (!_onlineDevice.IsConnected)
        return packetResultAsyncResult;

      ITaggedServiceWriter serviceWriter = CreatePacketReadService(tmp, ulPacketTimeStamp, null, null);
      // The state refers back to the returned result, so the callback updates the object the
      // caller already holds.
      packetResultAsyncResult.InternalState = new ReadPacketInternalState(tmp, callback, state, packetResultAsyncResult);
      BeginReadPacketInternal(tmp, packetResultAsyncResult, serviceWriter);
      return packetResultAsyncResult;
    }

    /// <summary>
    /// Starts one read request and mirrors the device call's wait handle and completion flags into
    /// the caller's result.
    /// </summary>
    private void BeginReadPacketInternal(ITraceMgrPacket tmp, ReadPacketAsyncResult readPacketAsyncResult, ITaggedServiceWriter serviceWriter)
    {
      var result = this._onlineDevice.BeginExecuteService(serviceWriter, ReadPacketInternalCallback, readPacketAsyncResult.InternalState);
      readPacketAsyncResult.AsyncWaitHandle = result.AsyncWaitHandle;
      readPacketAsyncResult.CompletedSynchronously = result.CompletedSynchronously;
      readPacketAsyncResult.IsCompleted = result.IsCompleted;
    }

    /// <summary>
    /// Runs on each device completion: ends that request and fills the packet from its reply. It
    /// then either chains the next request with the reply's last timestamp and record handle, or
    /// stores the final ReadResult and calls the caller's callback once.
    /// </summary>
    private void ReadPacketInternalCallback(System.IAsyncResult asyncResult)
    {
      System.Diagnostics.Debug.Assert(asyncResult.AsyncState is ReadPacketInternalState);
      ReadPacketInternalState readPacketInternalState = (ReadPacketInternalState)asyncResult.AsyncState;
      readPacketInternalState.InternalResult = asyncResult;
      ReadPacketAsyncResult readPacketResult = (ReadPacketAsyncResult)readPacketInternalState.ExternalResult;
      // Restores the caller's state object and copies the current request's status, so the result
      // given to the caller's callback reflects the last request of the chain.
      readPacketResult.AsyncState = readPacketInternalState.ExternalState;
      readPacketResult.AsyncWaitHandle = asyncResult.AsyncWaitHandle;
      readPacketResult.CompletedSynchronously = asyncResult.CompletedSynchronously;
      readPacketResult.IsCompleted = asyncResult.IsCompleted;
      readPacketResult.InternalState = readPacketInternalState;

      ReadResult readResult;

      if (GetReadResult(readPacketInternalState, out readResult))
      {
        ITaggedServiceWriter serviceWriter = CreatePacketReadService(readPacketInternalState.TraceManagerPacket, readPacketResult.PacketTimestamp, readResult.uiLastTimeStamp, readResult.nRecordHandle);
        BeginReadPacketInternal(readPacketInternalState.TraceManagerPacket, readPacketResult, serviceWriter);
        return;
      }

      readPacketResult.ReadResult = readResult;

      readPacketInternalState.ExternalCallback(readPacketResult);
    }

    /// <summary>
    /// Ends the latest request and decodes its reply into the packet; returns true while a
    /// follow-up is due, meaning the budget is not used up, the result is Ok or EntriesRemaining
    /// and the reply asked for continuation.
    /// </summary>
    private bool GetReadResult(ReadPacketInternalState readPacketInternalState, out ReadResult readResult)
    {
      IServiceReader sr = _onlineDevice.EndExecuteService(readPacketInternalState.InternalResult);
      readResult = FillReadResultPacket(readPacketInternalState.TraceManagerPacket, sr);

      return readPacketInternalState.Counter-- >= 0 && (readResult.result == ERROR.Ok || readResult.result == ERROR.EntriesRemaining) &&
             readResult.bEntriesRemaining;
    }

    /// <summary>
    /// Accepts only results created by this class's BeginReadPacket; the outcome is judged by
    /// EvaluateReadPacketResult, as on the synchronous path.
    /// </summary>
    public bool EndReadPacket(IAsyncResult asyncResult)
    {
      if (asyncResult == null)
      {
        throw new ArgumentNullException(string.Format("asyncResult==null"));
      }

      ReadPacketAsyncResult readPacketAsyncResult = asyncResult as ReadPacketAsyncResult;

      if (readPacketAsyncResult == null)
      {
        throw new ArgumentException(string.Format("asyncResult is not of type ReadPacketAsyncResult"));
      }
      return EvaluateReadPacketResult(readPacketAsyncResult.ReadResult);
    }

    /// <summary>
    /// One synchronous read round trip. When the device is offline nothing is sent and an Ok result
    /// without continuation comes back, so ReadPacket3 returns true with the buffers left empty.
    /// </summary>
    private ReadResult ReadPacketInternal(ITraceMgrPacket tmp, ulong ulPacketTimeStamp, uint? uiLastTimeStamp, int? nRecordHandle)
    {
      if (!_onlineDevice.IsConnected)
        return new ReadResult(ERROR.Ok);

      ITaggedServiceWriter serviceWriter = CreatePacketReadService(tmp, ulPacketTimeStamp, uiLastTimeStamp, nRecordHandle);
      IServiceReader sr = this._onlineDevice.ExecuteService(serviceWriter);
      return FillReadResultPacket(tmp, sr);
    }

    /// <summary>
    /// Empties the timestamp and value buffers of every variable in the packet, enabled or not, and
    /// each variable must implement ITraceMgrVariable3. Reads append to these buffers, so this runs
    /// once per read, before the first request.
    /// </summary>
    private static void InitializePacketVariables(ITraceMgrPacket tmp)
    {
      foreach (ITraceMgrVariable traceVariable in tmp.Variables)
      {
        ITraceMgrVariable3 tmpvar = (ITraceMgrVariable3)traceVariable;
        tmpvar.TimeStampBuffer.Clear();
        tmpvar.ValueBuffer.Clear();
      }
    }

    /// <summary>
    /// Builds a readPacket request: the packet handle and the low 32 bits of the packet timestamp
    /// are always sent, the record handle and last timestamp only for follow-ups. For example, a
    /// timestamp of 0x100000005 is sent as 5.
    /// </summary>
    private ITaggedServiceWriter CreatePacketReadService(ITraceMgrPacket tmp, ulong ulPacketTimeStamp, uint? uiLastTimeStamp, int? nRecordHandle)
    {
      ITaggedServiceWriter serviceWriter = CreateService((ushort)TraceCommand.readPacket);

      IComplexNodeWriter cnwService = serviceWriter as IComplexNodeWriter;

      IDataNodeWriter dnwPacketHandle = cnwService.AddDataTag((ushort)DataTag.cmdgTraceNPacketHandle, ContentAlignment.Align40);
      dnwPacketHandle.Write(tmp.nPacketHandle);
      IDataNodeWriter dnwTimeStamp = cnwService.AddDataTag((ushort)DataTag.cmdgTraceTicksTmpPacket, ContentAlignment.Align40);
      dnwTimeStamp.Write((uint)ulPacketTimeStamp);

      // The first request of a read passes null for both, so the device sees neither tag.
      if (nRecordHandle.HasValue)
      {
        IDataNodeWriter dnwRecordHandle = cnwService.AddDataTag((ushort)DataTag.cmdgTraceNRecordHandle, ContentAlignment.Align40);
        dnwRecordHandle.Write(nRecordHandle.Value);
      }

      if (uiLastTimeStamp.HasValue)
      {
        IDataNodeWriter dnwLastTimeStamp = cnwService.AddDataTag((ushort)DataTag.cmdgTraceTicksLastTimeStamp, ContentAlignment.Align40);
        dnwLastTimeStamp.Write(uiLastTimeStamp.Value);
      }
      return serviceWriter;
    }

    /// <summary>
    /// Walks one read reply, updating the packet status and appending samples to the variable whose
    /// handle the reply names, then decides whether another request is needed. It returns a
    /// continuation when the reply ended without error and its entries-remaining tag carried
    /// savingTmp; any other case becomes a plain result holding the error seen.
    /// </summary>
    private ReadResult FillReadResultPacket(ITraceMgrPacket tmp, IServiceReader resultReader)
    {
      // BUG 4064: Prepare error handling for FillPacket, give feedback in Reading
      int nReceivedHandle = -1;
      bool bStatusFilled = false;
      ERROR error = ERROR.Ok;
      bool bDone = false;
      uint timestamp = 0;
      foreach (IServiceTagReader tr in resultReader)
      {
        switch (tr.TagId)
        {
          // A non-Ok result, EntriesRemaining included, stops the walk after this tag, so tags
          // behind it, such as buffer data or the entries-remaining status, are not read.
          case (ushort)DataTag.cmdgIoCmnResult:
            error = (ERROR)tr.ReadShort();
            break;

          case (ushort)ServiceTag.trace_mini_status:
            this.ReadStatus(tr, tmp.tmsStatus);
            bStatusFilled = true;
            break;

          case (ushort)DataTag.cmdgTraceNHandle:
            nReceivedHandle = tr.ReadInt();
            break;

          // Samples are only valid after both the handle and the status tags; missing either marks
          // the reply Failed, yet this tag's samples are still appended before the walk stops.
          case (ushort)ServiceTag.trace_buffer_data:

            if (nReceivedHandle == -1 || !bStatusFilled)
              error = ERROR.Failed;

            // Only the first enabled variable with the received handle gets the samples; disabled
            // variables are skipped even when their handle matches.
            foreach (ITraceMgrVariable traceVariable in tmp.Variables)
            {
              bool bEnabled = true;
              ITraceMgrVariable4 tmv4 = traceVariable as ITraceMgrVariable4;
              if (tmv4 != null)
                bEnabled = tmv4.Enabled;

              if (!bEnabled)
                continue;
              if (traceVariable.nHandle != nReceivedHandle)
                continue;

              ITraceMgrVariable3 tmpvar = (ITraceMgrVariable3)traceVariable;

              // ReadBuffer appends, and the buffers were cleared before the first request, so over
              // all follow-ups they collect every sample in order.
              this.ReadBuffer(tr, tmpvar.tmiVariableInfo, tmpvar.TimeStampBuffer, (List<object>)tmpvar.ValueBuffer);

              int nCount = tmpvar.TimeStampBuffer.Count;
              if (nCount == 0)
              {
                break;
              }
              // The last appended timestamp, cut to 32 bits, is what a follow-up passes back as
              // its last timestamp; with an empty buffer the earlier value, initially 0, stays.
              timestamp = (uint)tmpvar.TimeStampBuffer[nCount - 1];
              break; // foreach trace var
            }
            break; // case: trace buffer

          // Follows the same ordering rule as buffer data; only the savingTmp status asks for
          // another read, and any other status ends it.
          case (ushort)DataTag.cmgdTraceEntriesRemaining:
            if (nReceivedHandle == -1 || !bStatusFilled)
              error = ERROR.Failed;
            else
            {
              if (tr.ReadShort() == (short)TraceStatus.savingTmp)
              {
                bDone = true;
              }
            }
            break;
          default:
            break;
        }

        if (error != ERROR.Ok)
          break;
      }

      // For example, result Ok plus a savingTmp status give a continuation with the received
      // handle as record handle and the last timestamp; result Ok without that status gives a
      // finished Ok result.
      if ((error == ERROR.Ok || error == ERROR.EntriesRemaining) & bDone)
      {
        return new ReadResult(nReceivedHandle, timestamp);
      }
      else
      {
        return new ReadResult(error);
      }
    }

    /// <summary>
    /// Maps a read outcome to the public contract: a read that still had entries remaining goes to
    /// ThrowResultException with EntriesRemaining, Ok gives true, NotInitialized gives false, and
    /// any other error goes to ThrowResultException.
    /// </summary>
    private static bool EvaluateReadPacketResult(ReadResult readResult)
    {
			// BUG 4064: Prepare error handling for FillPacket, give feedback in Reading			
      if (readResult.bEntriesRemaining)
      {
        // NOTE: old API does not handle this case well and returns an empty rs. we do it also in ElreVia for compatibility
        OnlineUtility.ThrowResultException(ERROR.EntriesRemaining);
        return false;
      }
      if (readResult.result == ERROR.Ok)
      {
        return true;
      }

      if (readResult.result == ERROR.NotInitialized)
      {
        return false;
      }

      OnlineUtility.ThrowResultException(readResult.result);
      return false;
    }

		/// <summary>
		/// Decodes a buffer-data tag into parallel timestamp and value lists, appending one 32-bit
		/// timestamp and one value per entry, so index i of each list belongs to the same sample.
		/// </summary>
		private void ReadBuffer(IServiceTagReader tag, ITraceMgrInfo tmiVariableInfo, List<ulong> ts, List<object> vs)
		{
			// An unsupported type class or size yields no reader, and the failure goes to
			// ThrowResultException before any byte is read.
			IValReader varReader = this.CreateReader(tmiVariableInfo);
			if (varReader == null)
			{
				OnlineUtility.ThrowResultException(ERROR.Failed);
			}

      using (TagReaderStream tr = new TagReaderStream(tag))
      using (BinaryReader binReader = new BinaryReader(tr))
			{
				// Stops once fewer than five bytes remain unread, so a trailing block shorter than
				// one 4-byte timestamp plus a 1-byte value is never read. For example, with Length
				// 20 and byte samples, reading goes on while Position <= 15: entries start at 0, 5,
				// 10 and 15, and the loop ends at Position 20.
				while (tr.Position <= (tr.Length - 5)) // 5: byte flag + dint timestamp=5
				{
					ts.Add(binReader.ReadUInt32()); // Timestamp
					vs.Add(varReader.Read(binReader));
				}
			}
		}

		/// <summary>
		/// Picks the decoder from the variable's type class and size: float and double by class
		/// alone, signed integer classes by size 1, 2, 4 or 8, and every other class as unsigned by
		/// the same sizes; any other size returns null. For example, a signed class of size 2 with
		/// bit offset 3 yields a ShortReader that returns bit 3.
		/// </summary>
		private IValReader CreateReader(ITraceMgrInfo tmiVariableInfo)
		{
			TypeClass tc = tmiVariableInfo.tcTypeClass;
			uint uiSize = tmiVariableInfo.uiSize;
			int nBitOffset = tmiVariableInfo.nBitOffset;
			// A negative bit offset means the whole value is read; zero or more selects a single
			// bit.
			bool bBitAccess = (tmiVariableInfo.nBitOffset >= 0);

			// Monitoring2 variables with a bit offset are read as one plain byte instead; for
			// example, an unsigned size-4 variable with bit offset 5 gets a ByteReader without bit
			// access.
			if ((tmiVariableInfo.afAddressFlags & AddressFlags.Monitoring2) == AddressFlags.Monitoring2 && bBitAccess)
			{
				nBitOffset = -1;
				bBitAccess = false;
				uiSize = 1;
			}

			if (tc == TypeClass.cmdgTypeFloat)
			{
				return new FloatReader();
			}
			else if (tc == TypeClass.cmdgTypeDouble)
			{
				return new DoubleReader();
			}
			else if (TH.IsSignedInteger(tc))
			{
				switch (uiSize)
				{
					case 1:
						return new SByteReader(bBitAccess, nBitOffset);

					case 2:
						return new ShortReader(bBitAccess, nBitOffset);

					case 4:
						return new IntReader(bBitAccess, nBitOffset);

					case 8:
						return new LongReader(bBitAccess, nBitOffset);
				}
			}
			else
			{
				switch (uiSize)
				{
					case 1:
						return new ByteReader(bBitAccess, nBitOffset);

					case 2:
						return new UShortReader(bBitAccess, nBitOffset);

					case 4:
						return new UIntReader(bBitAccess, nBitOffset);

					case 8:
						return new ULongReader(bBitAccess, nBitOffset);
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the packet names the device lists, in reply order; entries of the name list tag
		/// are read as ASCII, other tags are ignored and no result code is checked, so a failing
		/// reply gives an empty list.
		/// </summary>
		public System.Collections.Generic.List<string> ReadPacketList()
		{
			System.Collections.Generic.List<string> retVal = new System.Collections.Generic.List<string>();
			ITaggedServiceWriter sw = this._onlineDevice.CreateService((uint)ServiceId.TraceManagement, (ushort)TraceCommand.readPacketList);
			IServiceReader sr = this._onlineDevice.ExecuteService(sw);
			foreach (IServiceTagReader tr in sr)
			{
				switch (tr.TagId)
				{
					case (ushort)ServiceTag.trace_packet_name_list:
						foreach (IServiceTagReader tagvalue in tr)
						{
							switch (tagvalue.TagId)
							{
								case (ushort)DataTag.cmdgTracePacketListEntry:
									string stName = tagvalue.ReadString(Encoding.ASCII);
									retVal.Add(stName);
									break;
								default:
									break;
							}
						}
						break;
					default:
						break;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Opens an existing packet by name for configuration-only access and returns its handle.
		/// The handle tag must come before the Ok result, because that result returns at once with
		/// the handle seen so far; a reply without a result returns -1.
		/// </summary>
		private int OpenPacket(string stPacketName)
		{
			// Write an "Open for configuration-only" message to the device
			ITaggedServiceWriter sw = this._onlineDevice.CreateService((uint)ServiceId.TraceManagement, (ushort)TraceCommand.cfgOpen);

			IDataNodeWriter dn = ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceStPacketName, ContentAlignment.Align40);
			dn.Write(stPacketName, Encoding.ASCII);
			dn.AlignWithFillByte(0);

			int nPacketHandle = -1;

			IServiceReader sr = this._onlineDevice.ExecuteService(sw);
			foreach (IServiceTagReader tr in sr)
			{
				switch (tr.TagId)
				{
					case (ushort)DataTag.cmdgTraceNPacketHandle:
						nPacketHandle = tr.ReadInt();
						break;

					case (ushort)DataTag.cmdgIoCmnResult:
						ERROR error = (ERROR)tr.ReadShort();
						if (error != ERROR.Ok)
						{
							// Throw the error
							OnlineUtility.ThrowResultException(error);
						}
						else
						{
							return nPacketHandle; // All done
						}
						break;
				}
			}

			// Failed
			return -1;
		}

		/// <summary>
		/// Releases a handle obtained from OpenPacket; DeletePacket and ReadPacketConfig call it in
		/// finally blocks.
		/// </summary>
		private void ClosePacket(int nPacketHandle)
		{
			// Write an "Close for configuration-only" message to the device
			ITaggedServiceWriter sw = this._onlineDevice.CreateService((uint)ServiceId.TraceManagement, (ushort)TraceCommand.cfgClose);

			IDataNodeWriter dnw = ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceNPacketHandle, ContentAlignment.Align40);
			dnw.Write(nPacketHandle);

			IServiceReader sr = this._onlineDevice.ExecuteService(sw);
			foreach (IServiceTagReader tr in sr)
			{
				switch (tr.TagId)
				{
					case (ushort)DataTag.cmdgIoCmnResult:
						ERROR error = (ERROR)tr.ReadShort();
						if (error != ERROR.Ok)
						{
							// Throw the error
							OnlineUtility.ThrowResultException(error);
						}
						else
						{
							return; // All done
						}
						break;
				}
			}
		}

		/// <summary>
		/// Resets the trigger of packet nPacketHandle; errors go to ThrowResultException, and a
		/// reply without a result tag returns without error.
		/// </summary>
		public void ResetTrigger(int nPacketHandle)
		{
			// Write an "Reset trigger" message to the device
			ITaggedServiceWriter sw = this._onlineDevice.CreateService((uint)ServiceId.TraceManagement, (ushort)TraceCommand.resetTrigger);

			IDataNodeWriter dnw = ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceNPacketHandle, ContentAlignment.Align40);
			dnw.Write(nPacketHandle);

			IServiceReader sr = this._onlineDevice.ExecuteService(sw);
			foreach (IServiceTagReader tr in sr)
			{
				switch (tr.TagId)
				{
					case (ushort)DataTag.cmdgIoCmnResult:
						ERROR error = (ERROR)tr.ReadShort();
						if (error != ERROR.Ok)
						{
							// Throw the error
							OnlineUtility.ThrowResultException(error);
						}
						else
						{
							return; // All done
						}
						break;
				}
			}
		}

		/// <summary>
		/// Deletes a packet by name: opens it for configuration, deletes it by handle and always
		/// closes it. If OpenPacket returns -1, both the delete and the close are sent with handle
		/// -1; if it throws, only the close is sent, with -1.
		/// </summary>
		public void DeletePacket(string stPacketName)
		{
			int np = -1;

			try
			{
				np = this.OpenPacket(stPacketName);				
        DeletePacket(np);
      }
			finally
			{
				this.ClosePacket(np);
			}
		}

		/// <summary>
		/// Deletes the packet behind a handle; it is reached through the public name overload,
		/// which opens the packet first.
		/// </summary>
		private void DeletePacket(Int32 nPacketHandle)
		{
			// Write an "Delete Packet" message to the device
			ITaggedServiceWriter sw = this._onlineDevice.CreateService((uint)ServiceId.TraceManagement, (ushort)TraceCommand.deletePacket);

			IDataNodeWriter dnw = ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceNPacketHandle, ContentAlignment.Align40);
			dnw.Write(nPacketHandle);

			IServiceReader sr = this._onlineDevice.ExecuteService(sw);
			foreach (IServiceTagReader tr in sr)
			{
				switch (tr.TagId)
				{
					case (ushort)DataTag.cmdgIoCmnResult:
						ERROR error = (ERROR)tr.ReadShort();
						if (error != ERROR.Ok)
						{
							// Throw the error
							OnlineUtility.ThrowResultException(error);
						}
						else
						{
							return; // All done
						}
						break;
				}
			}
		}

		/// <summary>
		/// Reads a packet's configuration by name and returns null when OpenPacket gives -1. The
		/// handle is closed again even when reading throws, and the returned packet carries that
		/// now-closed handle.
		/// </summary>
		public ITraceMgrPacket ReadPacketConfig(string stPacketName)
		{
			int nph = this.OpenPacket(stPacketName);
			if (nph == -1)
			{
				return null;
			}
			ITraceMgrPacket tpk = null;
			try
			{
				tpk = this.ReadPacketConfig(nph);
			}
			finally
			{
				this.ClosePacket(nph);
			}

			return tpk;
		}

		/// <summary>
		/// Reads the configuration behind an open handle and stamps that handle onto the result,
		/// because RetrievePacketConfig never reads a handle from the reply.
		/// </summary>
		public ITraceMgrPacket ReadPacketConfig(Int32 nPacketHandle)
		{
			// Write an "Read packet config" message to the device
			ITaggedServiceWriter sw = this._onlineDevice.CreateService((uint)ServiceId.TraceManagement, (ushort)TraceCommand.readPacketConfig);

			IDataNodeWriter dnw = ((IComplexNodeWriter)sw).AddDataTag((ushort)DataTag.cmdgTraceNPacketHandle, ContentAlignment.Align40);
			dnw.Write(nPacketHandle);

			IServiceReader sr = this._onlineDevice.ExecuteService(sw);
			ITraceMgrPacket retVal = RetrievePacketConfig(sr);
			retVal.nPacketHandle = nPacketHandle;
			return retVal;
		}

		/// <summary>
		/// Builds a new packet from a configuration reply: plain fields are copied as they arrive,
		/// the trigger config fills the trigger fields and yields the raw level bytes, and
		/// condition and variable tags fill their infos. After the walk the raw level becomes
		/// literal text, and the collected variables become the packet's Variables array in reply
		/// order.
		/// </summary>
		private ITraceMgrPacket RetrievePacketConfig(IServiceReader resultReader)
		{
			// Initialize
			ITraceMgrPacket tracePacket = this._traceObjectFactory.CreateTraceMgrPacket();
			LList<ITraceMgrVariable> alTraceVariables = new LList<ITraceMgrVariable>();
			byte[] abyTriggerLevel = new byte[0];

			// Go through resultReader
			foreach (IServiceTagReader tr in resultReader)
			{
				switch (tr.TagId)
				{
					case (ushort)DataTag.cmdgTraceStPacketName:
            tracePacket.stPacketName = tr.ReadString(Encoding.ASCII);
						break;
					case (ushort)DataTag.cmdgTraceStApplicationName:
						tracePacket.stApplicationName = tr.ReadString(Encoding.ASCII);
						break;
          case (ushort)DataTag.cmdgTraceStTaskName:
						tracePacket.stTaskName = tr.ReadString(Encoding.ASCII);
						break;
					case (ushort)DataTag.cmdgTraceStComment:
						tracePacket.stComment = tr.ReadString(Encoding.ASCII);
						break;
					case (ushort)DataTag.cmdgTraceUiEveryNCycles:
            tracePacket.uiEveryNCycles = tr.ReadUInt();
						break;
					case (ushort)DataTag.cmdgTraceUiBufferEntries:
						tracePacket.uiBufferEntries = tr.ReadUInt();
						break;
					case (ushort)DataTag.cmdgTracePfPacketFlags:
            // Read as unsigned and cast through int to the flags type.
            tracePacket.pfPacketFlags = (PacketFlags)(int)tr.ReadUInt();
						break;
					case (ushort)ServiceTag.trace_trigger_config:
						// Read trigger level
            abyTriggerLevel = ReadTrigger(tr, tracePacket);
            break;
          case (ushort)ServiceTag.trace_condition_variable:
						// The condition's address info goes into the packet's existing
						// tmiCondition object; only the name is returned.
						string stCondVarName = ReadVariableInfo(tr, tracePacket.tmiCondition);
						tracePacket.stCondition = stCondVarName;
						break;
          case (ushort)ServiceTag.trace_variable_info:
            // Each variable tag becomes a new factory-made variable; a null variable goes to
            // ThrowResultException with Failed.
            ITraceMgrVariable tmv = this.ReadVariable(tr);
            if (tmv == null)
            {
              OnlineUtility.ThrowResultException(ERROR.Failed);
            }
				    alTraceVariables.Add(tmv);
					break;
          case (ushort)DataTag.cmdgIoCmnResult:
						ERROR error = (ERROR)tr.ReadShort();
						if (error != ERROR.Ok)
						{
							// Throw the error
							OnlineUtility.ThrowResultException(error);
						}
						// An Ok result does not end the reading; the trigger level and
						// variables gathered are applied after the loop.
						break;
					default:
						break;
				}
			}

        
        // TRIGGER LEVEL STRING VALUE
      ITraceMgrPacket2 mgr2 = tracePacket as ITraceMgrPacket2;
      // mgr2 is used without a check, so the factory's packet has to implement ITraceMgrPacket2.
      // The conversion needs the device's byte order; without IOnlineDevice10 the empty GUID is
      // passed, and an empty raw level simply gives an empty string.
      if (tracePacket != null)
      {
        IOnlineDevice10 onlDev10 = _onlineDevice as IOnlineDevice10;
        Guid gdDevObj = onlDev10 != null ? onlDev10.DeviceObjectGuid : Guid.Empty;
        mgr2.TriggerLevel = CvtTriggerLevel(abyTriggerLevel, tracePacket.tmiTrigger.tcTypeClass, gdDevObj);
      }
        // TRACE VARIABLES CONFIG
      ITraceMgrVariable[] atraceVariables = new ITraceMgrVariable[alTraceVariables.Count];
      alTraceVariables.CopyTo(atraceVariables);
      tracePacket.Variables = atraceVariables;
			return tracePacket;
		}

    /// <summary>
    /// Turns raw trigger level bytes into IEC literal text for type class tc. Empty bytes, string
    /// and wide-string classes, unknown types and void give an empty string; a device without a
    /// known byte order, or fewer bytes than the type's size, throws OnlineManagerException.
    /// </summary>
    private static string CvtTriggerLevel(byte[] rawTriggerLevel, TypeClass tc, Guid gdDevObj)
    {
      if ((rawTriggerLevel.Length == 0) 
        || (tc == TypeClass.cmdgTypeString) 
        || (tc == TypeClass.cmdgTypeWString)
        )
        return "";
      ICompiledType tgt = TMH.GetTypeFromClass(tc);
      if ((tgt == null) || (tgt.Class == TypeClass.cmdgTypeVoid))
        return "";
      ByteOrder? bo = TMH.GetTargetByteOrderOfDevice(gdDevObj);
      if (!bo.HasValue)
      {
        throw new OnlineManagerException(Strings.ErrNoTargetByteOrder);
      }
      // Only the first siz bytes are converted; for example, 4 raw bytes for a 2-byte type use
      // bytes 0 and 1, while 1 raw byte for a 4-byte type throws.
      int siz = tgt.Size(null);
      if (siz > rawTriggerLevel.Length)
      {
        throw new OnlineManagerException(string.Format(Strings.ErrInvalidTriggerLevelSize_3, rawTriggerLevel.Length, siz, tgt));
      }
      // The bytes are read in the device's byte order and then formatted by the IEC converter in
      // MinShape display mode.
      object oCvt = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).ConvertRaw(SubArray(rawTriggerLevel, 0, siz), tgt, Guid.Empty, bo.Value);
      return ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, DisplayMode.MinShape).GetLiteralText(oCvt, tc);
    }

    /// <summary>
    /// Copies iLen elements starting at iStart into a new array; for example, start 1 and length 2
    /// over {a, b, c, d} give {b, c}. A start at or past the end is rejected even for length 0, so
    /// an empty input always throws, and CvtTriggerLevel only calls it with a nonempty array.
    /// </summary>
    private static T[] SubArray<T>(T[] ts, int iStart, int iLen)
    {
      if (ts == null)
      {
        throw new ArgumentNullException("SubArray");
      }
      if ((iStart < 0) || (iStart >= ts.Length) || (iLen < 0) || ((iStart + iLen) > ts.Length))
      {
        throw new ArgumentException("SubArray");
      }
      T[] tsOut = new T[iLen];
      for (int i = 0; i != iLen; ++i)
      {
        tsOut[i] = ts[i + iStart];
      }
      return tsOut;
    }

    /// <summary>
    /// Builds a factory-made variable from a trace_variable_info tag, decoding both the display
    /// settings written by AddVariable and the address tags written by AddVariableInfo. Access-path
    /// tags land in the same info fields that AddVariableInfo took them from, so both directions
    /// agree.
    /// </summary>
    private ITraceMgrVariable ReadVariable(IServiceTagReader tagParam)
    {
      Int64Union iu = Int64Union.Empty();
      
      // Prepare Variable Info Target
      ITraceMgrVariable retVal = _traceObjectFactory.CreateTraceMgrVariable();
      
      // Holds the Monitoring2 bytecode length, which has to be read before the bytecode tag; it is
      // separate from the variable's own uiSize.
      UInt32 uiSize = 0;

      foreach (IServiceTagReader tag in tagParam)
      {
        switch (tag.TagId)
        {
          case (ushort)DataTag.cmdgTraceNHandle:
            retVal.nHandle = tag.ReadInt();
            break;

          case (ushort)DataTag.cmdgTraceStVariableName:
            retVal.stVariableName = tag.ReadString(Encoding.ASCII);
            break;

          case (ushort)DataTag.cmdgTraceUiGraphType:
            retVal.nGraphType = tag.ReadInt();
            break;

          case (ushort)DataTag.cmdgTraceUiGraphColor:
            retVal.nGraphColor = tag.ReadInt();
            break;

          case (ushort)DataTag.cmdgTraceBActivateMinWarning:
            Int32 byTraceByteVal = tag.ReadByte();
            if ( byTraceByteVal != 0)
            {
              retVal.bActivateMinWarning = true;
            }
            else
            {
              retVal.bActivateMinWarning = false;
            }
            break;

          case (ushort)DataTag.cmdgTraceFMinWarningArea:
            iu.m_uint0 = tag.ReadUInt();
            retVal.fMinWarningArea = iu.m_float;
            break;

          case (ushort)DataTag.cmdgTraceMinColor:
            retVal.nMinColor = tag.ReadInt();
            break;

          case (ushort)DataTag.cmdgTraceBActivateMaxWarning:
            byTraceByteVal = tag.ReadByte();
            if ( byTraceByteVal != 0)
            {
              retVal.bActivateMaxWarning = true;
            }
            else
            {
              retVal.bActivateMaxWarning = false;
            }
            break;

          case (ushort)DataTag.cmdgTraceFMaxWarningArea:
            iu.m_uint0 = tag.ReadUInt();
            retVal.fMaxWarningArea = iu.m_float;
            break;

          case (ushort)DataTag.cmdgTraceMaxColor:
            retVal.nMaxColor = tag.ReadInt();
            break;

          case (ushort)DataTag.cmdgTraceUiYAxis:
            retVal.nYAxis = (Int32)tag.ReadByte();
            break;

          case (ushort)DataTag.cmdgTraceAddressFlags:
            retVal.tmiVariableInfo.afAddressFlags = (AddressFlags)tag.ReadUInt();
            break;

          case (ushort)DataTag.cmdgTraceUsArea:
            retVal.tmiVariableInfo.usArea = tag.ReadUShort();
            break;

          case (ushort)DataTag.cmdgTraceUiOffset:
            retVal.tmiVariableInfo.uiOffset = tag.ReadUInt();
            break;
					
					case (ushort)DataTag.cmdgTraceUiAddress:
						retVal.tmiVariableInfo.uiAddress = tag.ReadUInt();
						break;

          case (ushort)DataTag.cmdgTraceUiAP_IOArea:
            retVal.tmiVariableInfo.usArea = tag.ReadUShort();
            break;

          case (ushort)DataTag.cmdgTraceUiAP_Instance:
            retVal.tmiVariableInfo.uiInstance = tag.ReadUInt();
            break;
          
          // The byte offset was sent as 16 bits and is widened back into the 32-bit uiAddress.
          case (ushort)DataTag.cmdgTraceUiAP_ByteOffset:
            retVal.tmiVariableInfo.uiAddress = tag.ReadUShort();
            break;

          case (ushort)DataTag.cmdgTraceUiAP_BitOffset:
            retVal.tmiVariableInfo.uiOffset = tag.ReadUInt();
            break;
        
          case (ushort)DataTag.cmdgTraceTClass:
            retVal.tmiVariableInfo.tcTypeClass = (TypeClass)tag.ReadInt();
            break;

          case (ushort)DataTag.cmdgTraceUiSize:
            retVal.tmiVariableInfo.uiSize = tag.ReadUInt();
            break;

      
          case (ushort)DataTag.cmdgTraceUiParameterId:
            retVal.tmiVariableInfo.uiParameterId = tag.ReadUInt();
            break;


          case(ushort)DataTag.cmdgTraceUiModuleType:
            retVal.tmiVariableInfo.uiModuleType = tag.ReadUInt();
            break;

          case (ushort)DataTag.cmdgTraceUiInstance:
            retVal.tmiVariableInfo.uiInstance = tag.ReadUInt();
            break;
            
          // The payload is a 32-bit length followed by that many bytes; when the info does not
          // implement ITraceMgrInfo2 the bytes are left unread in the tag.
          case (ushort)DataTag.cmdgTraceMonitoringService:
            Int32 size = (int)tag.ReadUInt();
            ITraceMgrInfo2 tmi2 = retVal.tmiVariableInfo as ITraceMgrInfo2;
            if (tmi2 != null)
            {
              tmi2.MonitoringService = tag.ReadBytes(size);
            }
            break;

          case (ushort)DataTag.cmdgTraceMonitoring2ByteCodeSize:
            uiSize = tag.ReadUInt();
            break;

          // The bytecode is kept only when a nonzero size tag came earlier and the info implements
          // ITraceMgrInfo3; otherwise it is dropped.
          case (ushort)DataTag.cmdgTraceMonitoring2Bytecode:
            ITraceMgrInfo3 tmi3 = retVal.tmiVariableInfo as ITraceMgrInfo3;
            if (tmi3 != null && uiSize != 0)
            {
              tmi3.Monitoring2ByteCode = tag.ReadBytes((int)uiSize);
            }
            break;
        }
      }

      return retVal;
    }


    /// <summary>
    /// Decodes a trace_trigger_config tag into the packet's trigger fields and returns the raw
    /// trigger level bytes, or an empty array when the tag has none, for RetrievePacketConfig to
    /// convert.
    /// </summary>
    private static byte[] ReadTrigger(IServiceTagReader tagParam, ITraceMgrPacket tracePacket)
    {
      byte[] rawLevel = new byte[0];

      foreach (IServiceTagReader tag in tagParam)
      {
        switch (tag.TagId)
        {
          case (ushort)DataTag.cmdgTraceStTriggerLevel:
            rawLevel= tag.ReadBytes();
            break;
          case (ushort)DataTag.cmdgTraceTeTriggerEdge:
            tracePacket.teTriggerEdge = (TriggerEdge)tag.ReadByte();
            break;
          case (ushort)DataTag.cmdgTraceByTriggerPosition:
            tracePacket.byTriggerPosition = tag.ReadByte();
            break;
          // The post-trigger sample count is always consumed but kept only for ITraceMgrPacket3
          // packets.
          case (ushort)DataTag.cmdgTraceUiPostTriggerSamples:
            uint val = tag.ReadUInt();
            ITraceMgrPacket3 tracePacket3 = tracePacket as ITraceMgrPacket3;
            if (tracePacket3 != null)
            {
              tracePacket3.uiPostTriggerSamples = val;
            }
            break;
          case (ushort)DataTag.cmsgTraceTfTriggerFlags:
            tracePacket.tfTriggerFlags = (TriggerFlags)tag.ReadUInt();
            break;
						// The trigger variable's address info goes into the packet's existing
						// tmiTrigger, whose type class CvtTriggerLevel uses once the whole reply
						// has been read.
						case (ushort)ServiceTag.trace_trigger_variable:
						{
              string triggerVariable = ReadVariableInfo(tag, tracePacket.tmiTrigger);
              tracePacket.stTriggerVariable = triggerVariable;
            }
            break;
        }
      }

      return rawLevel;
    }

		/// <summary>
		/// Decodes the address info of a trigger or condition variable into tmi and returns the
		/// variable name, or an empty string without a name tag. It keeps fewer fields than
		/// ReadVariable: the large-addressing and access-path tags are consumed but not stored.
		/// </summary>
		private static string ReadVariableInfo(IServiceTagReader tagParam, ITraceMgrInfo tmi)
		{
			string retString = string.Empty;

			UInt32 uiMonitoringServiceBytecodeSize = 0;

			foreach (IServiceTagReader tag in tagParam)
			{
				switch (tag.TagId)
				{
					case (ushort)DataTag.cmdgTraceAddressFlags:
						tmi.afAddressFlags = (AddressFlags)tag.ReadUInt();
						break;

					// The area is read as a signed short and cast, which keeps the bit pattern;
					// for example, -1 becomes 65535.
					case (ushort)DataTag.cmdgTraceUsArea:
						tmi.usArea = (ushort)tag.ReadShort();
						break;

					case (ushort)DataTag.cmdgTraceUiOffset:
						tmi.uiOffset = tag.ReadUInt();
						break;

					case (ushort)DataTag.cmdgTraceUiAddress:
						tmi.uiAddress = tag.ReadUInt();
						break;

					case (ushort)DataTag.cmdgTraceStVariableName:
						retString = tag.ReadString(Encoding.ASCII);
						break;
					case (ushort)DataTag.cmdgTraceTClass:
						tmi.tcTypeClass = (TypeClass)tag.ReadInt();
						break;

					case (ushort)DataTag.cmdgTraceUiSize:
						tmi.uiSize = tag.ReadUInt();
						break;
          case (ushort)DataTag.cmdgTraceMonitoringService:
            Int32 size = (int)tag.ReadUInt();
						ITraceMgrInfo2 tmi2 = tmi as ITraceMgrInfo2;
						if (tmi2 != null)
						{
							tmi2.MonitoringService = tag.ReadBytes(size);
						}
						break;

					case (ushort)DataTag.cmdgTraceMonitoring2ByteCodeSize:
						uiMonitoringServiceBytecodeSize = tag.ReadUInt();
						break;

					// As in ReadVariable, the bytecode is kept only after a nonzero size tag and
					// only for ITraceMgrInfo3.
					case (ushort)DataTag.cmdgTraceMonitoring2Bytecode:
						ITraceMgrInfo3 tmi3 = tmi as ITraceMgrInfo3;
						if (tmi3 != null && uiMonitoringServiceBytecodeSize != 0)
						{
							tmi3.Monitoring2ByteCode = tag.ReadBytes((int)uiMonitoringServiceBytecodeSize);
						}

						break;

					case (ushort)DataTag.cmdgTraceUiParameterId:
	        case (ushort)DataTag.cmdgTraceUiAP_IOArea:
	        case (ushort)DataTag.cmdgTraceUiAP_Instance:
	        case (ushort)DataTag.cmdgTraceUiAP_ByteOffset:
	        case (ushort)DataTag.cmdgTraceUiAP_BitOffset:
	        case (ushort)DataTag.cmdgTraceUiModuleType:
	        case (ushort)DataTag.cmdgTraceUiInstance:
						break;
				}
			}

			return retString;
		}

    #region DeviceTraceManager2 Members

    /// <summary>
    /// A level counts as valid when ConvertLiteralToRaw produces bytes for the type class and
    /// application; AddTrigger makes the same call before sending a level.
    /// </summary>
    public bool IsTriggerLevelValid(string stTriggerLevel, TypeClass tcTrigger, Guid gdApp)
    {
      return TMH.ConvertLiteralToRaw(stTriggerLevel, tcTrigger, gdApp) != null;
    }

    /// <summary>
    /// Returns the raw bytes for a level literal, or null when it cannot be converted.
    /// </summary>
    public byte[] GetTriggerLevelRaw(string stTriggerLevel, TypeClass tcTrigger, Guid gdApp)
    {
      return TMH.ConvertLiteralToRaw(stTriggerLevel, tcTrigger, gdApp);
    }

    #endregion
	}
	#endregion
}
