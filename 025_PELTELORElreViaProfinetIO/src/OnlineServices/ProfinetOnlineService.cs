/*
 * Turns alarm records read from a device into readable diagnosis texts, and holds the settings of
 * an online service request. GetDiagCommand writes an API, slot and subslot address and reads back
 * a list of AlarmNotification records. DiagMessageFactory decodes each alarm's payload by its user
 * structure identifier and looks up message and help texts in a GSDML profile. When nothing
 * matches it falls back to built-in error texts or a hex dump. ProfinetOnlineService holds the
 * request's parameters, result fields, reference GUID and callbacks.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.OnlineStatus;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
	/// <summary>
	/// Builds DiagMessage objects from channel diagnosis data or raw alarms; gsd may be null, and
	/// then every text comes from the built-in table or a hex dump.
	/// </summary>
	class DiagMessageFactory
	{
		/// <summary>
		/// Profile consulted for message, help and value texts; each lookup method checks it for
		/// null before use.
		/// </summary>
		private ISO15745Profile gsd;

		internal DiagMessageFactory(ISO15745Profile gsd)
		{
			this.gsd = gsd;
		}

		/// <summary>
		/// For API 0, error types 0xF to 0x7FFF are looked up in gsd, and a matching extended entry
		/// fills extMessage and extHelp. If no name was found, a generic text is built: error type
		/// 0x0002 on channel 3 is below 0xF, so gsd is skipped and the result is "Channel 3:
		/// Undervoltage".
		/// </summary>
		internal DiagMessage GetDiagMessage(uint api, ChannelDiagnosisData channelDiag)
		{
			// profile specific diag
			if (api != 0)
			{
				return GetProfileDiagMessage(api, channelDiag);
			}
			
			DiagMessage message = new DiagMessage();
			// first try to resolve error message from gsd
			if (channelDiag.channelErrorType >= 0xF && channelDiag.channelErrorType <= 0x7FFF && gsd != null)
			{
				// A null result leaves message.message empty, which triggers the generic fallback
				// at the end.
				ChannelDiagItemT gsdMessage = gsd.GetChannelDiagItem(channelDiag.channelErrorType);
				if (gsdMessage != null)
				{
					message.message = gsd.GetExternalText(gsdMessage.Name.TextId);
					
					if (gsdMessage.Help != null)
					{
						message.help = gsd.GetExternalText(gsdMessage.Help.TextId);
					}
					
					// resolve extended diag message from gsd
					if (channelDiag is ExtChannelDiagnosisData)
					{
						// Only this subtype carries extChannelErrorType and extChannelAddValue, so
						// plain channel diagnosis never gets extMessage.
						ExtChannelDiagnosisData extChannelDiag = channelDiag as ExtChannelDiagnosisData;
						if (gsdMessage.ExtChannelDiagList != null)
						{
							// The loop does not stop at the first match; if several items share
							// the error type, the texts of the last one remain.
							foreach (ExtChannelDiagItemT extMessageItem in gsdMessage.ExtChannelDiagList)
							{
								if (extMessageItem.ErrorType == extChannelDiag.extChannelErrorType)
								{
									message.hasExtDiag = true;
									
									string extMessageText = gsd.GetExternalText(extMessageItem.Name.TextId);
									
									// resolve placeholders in extended error message
									string resolvedExtMessageText = null;
									// If there are no add-value items or formatting fails, the
									// unresolved text is kept as it is.
									if (TryResolvePlaceHolders(extMessageItem.ExtChannelAddValue, extMessageText,
									                           extChannelDiag.extChannelAddValue, out resolvedExtMessageText))
									{
										message.extMessage = resolvedExtMessageText;
									}
									else
									{
										message.extMessage = extMessageText;
									}
									
									
									if (extMessageItem.Help != null)
									{
										message.extHelp = gsd.GetExternalText(extMessageItem.Help.TextId);
									}
								}
							}
						}
					}
				}
			}
			
			// fallback: use generic message text if no message was found in gsd file
			if (string.IsNullOrEmpty(message.message))
			{
				// Reached when gsd is null, the type is outside the looked-up range, or no item or
				// name text was found.
				string errorText = GetChannelErrorText(channelDiag.channelErrorType);
				message.message = string.Format("Channel {0}: {1}", channelDiag.channelNumber, errorText);
			}
			
			return message;
		}
		
		/// <summary>
		/// Works like the API 0 path, but only error types 0x9000 to 0x9FFF are looked up, with the
		/// item selected by both api and error type.
		/// </summary>
		private DiagMessage GetProfileDiagMessage(uint api, ChannelDiagnosisData channelDiag)
		{
			DiagMessage message = new DiagMessage();
			
			// first try to resolve error message from gsd
			if (channelDiag.channelErrorType >= 0x9000 && channelDiag.channelErrorType <= 0x9FFF && gsd != null)
			{
				ProfileChannelDiagItemT gsdMessage = gsd.GetProfileChannelDiagItem(api, channelDiag.channelErrorType);
				if (gsdMessage != null)
				{
					message.message = gsd.GetExternalText(gsdMessage.Name.TextId);

					if (gsdMessage.Help != null)
					{
						message.help = gsd.GetExternalText(gsdMessage.Help.TextId);
					}

					// resolve extended diag message from gsd
					if (channelDiag is ExtChannelDiagnosisData)
					{
						ExtChannelDiagnosisData extChannelDiag = channelDiag as ExtChannelDiagnosisData;
						if (gsdMessage.ExtChannelDiagList != null)
						{
							foreach (ProfileExtChannelDiagItemT extMessageItem in gsdMessage.ExtChannelDiagList)
							{
								// Extended items must match the api as well as the extended error
								// type.
								if (extMessageItem.API == api && extMessageItem.ErrorType == extChannelDiag.extChannelErrorType)
								{
									message.hasExtDiag = true;

									string extMessageText = gsd.GetExternalText(extMessageItem.Name.TextId);

									// resolve placeholders in extended error message
									string resolvedExtMessageText = null;
									if (TryResolvePlaceHolders(extMessageItem.ExtChannelAddValue, extMessageText,
									                           extChannelDiag.extChannelAddValue, out resolvedExtMessageText))
									{
										message.extMessage = resolvedExtMessageText;
									}
									else
									{
										message.extMessage = extMessageText;
									}


									if (extMessageItem.Help != null)
									{
										message.extHelp = gsd.GetExternalText(extMessageItem.Help.TextId);
									}
								}
							}
						}
					}
				}
			}

			// fallback: use generic message text if no message was found in gsd file
			if (string.IsNullOrEmpty(message.message))
			{
				string errorText = GetChannelErrorText(channelDiag.channelErrorType);
				message.message = string.Format("Channel {0}: {1}", channelDiag.channelNumber, errorText);
			}

			return message;
		}

		/// <summary>
		/// UPLOAD_RETRIEVAL alarms are decoded as an iPar block. Other alarms are dispatched on
		/// their user structure identifier. Null is returned when the block type differs, the
		/// payload is empty, or the identifier is not handled.
		/// </summary>
		internal DiagMessage GetErrorMessage(AlarmNotification alarm)
		{
			if (alarm.AlarmType == PNAlarmType.UPLOAD_RETRIEVAL)
			{
				// iPar diag
				ByteData data = new ByteData(alarm.AlarmData, TargetByteOrder.BigEndian);
				// Only block type 0x0F02 is decoded; any other block type yields null.
				BlockHeader blockHeader = BlockHeader.Read(data);
				if (blockHeader.BlockType == 0x0F02)
				{
					// Skip BlockHeaderType and BlockHeaderLength
					data.ReadByte();
					data.ReadByte();
					
					// Four big-endian 32-bit values follow; only the first is used, as the control
					// word.
					uint parCRCFinalizationTime = data.ReadUInt32();
					uint parSaveWatchdogTime = data.ReadUInt32();
					uint parSaveFinalizationTime = data.ReadUInt32();
					uint parRestoreWatchdogTime = data.ReadUInt32();
					
					// skip unused values

					uint Control = parCRCFinalizationTime;

					// The low two bits select the operation. For example, Control 0x05 gives 0x05
					// & 3 = 1, which means Save, and 3 means Restore. Values 0 and 2 leave the
					// text as "iPar Notification: " with nothing after it.
					string operation = "";
					if ((Control & 0x03) == 0x01)
					{
						// request to save parameter
						operation = "Save";
					}
					else if ((Control & 0x00000003) == 0x00000003)
					{
						// request to restore parameter
						operation = "Restore";
					}

					DiagMessage diag = new DiagMessage();
					diag.message = "iPar Notification: " + operation;

					return diag;
				}

				return null;
			}
			
			
			// AlarmData defaults to an empty array, so records read without user data end up here
			// and return null.
			if (alarm.AlarmData != null && alarm.AlarmData.Length > 0)
			{
				ByteData data = new ByteData(alarm.AlarmData, TargetByteOrder.BigEndian);

				// 0x8000, 0x8002 and 0x8003 select the standard channel structures, and 0 to
				// 0x7FFF is manufacturer-specific. Any other value, for example 0x8001, returns
				// null.
				ushort userStructId = alarm.UserStructIdentifier;
				
				// common channel error
				if (userStructId == 0x8000)
				{
				    ChannelDiagnosisData channelDiag = ChannelDiagnosisData.Read(data);
					return GetDiagMessage(alarm.API, channelDiag);
				}
				// ext channel error (high priority)
				else if (userStructId == 0x8002)
				{
					ExtChannelDiagnosisData extChannelDiag = ExtChannelDiagnosisData.Read(data);
					return GetDiagMessage(alarm.API, extChannelDiag);
				}
				// qualified channel error
				else if (userStructId == 0x8003)
				{
					QualifiedChannelDiagnosisData qChannelDiag = QualifiedChannelDiagnosisData.Read(data);
					return GetDiagMessage(alarm.API, qChannelDiag);
				}
				// ext USI
				else if (userStructId <= 0x7FFF && alarm.AlarmData.Length > 0)
				{
					// Nothing has been read from data yet, so these are the remaining bytes of the
					// payload.
					byte[] diagData = data.ReadBytes((uint)(data.Bytes.Length - data.Pos));
					DiagMessage message = new DiagMessage();
					message.message = GetManufacturerSpecificDiag(alarm.API, userStructId, diagData);

					return message;
				}
			}
			return null;
		}
		
		/// <summary>
		/// For API 0 the unit diag item is found by USI; otherwise it is found by API and USI. Each
		/// reference adds "name: value", and entries are joined by " \n", e.g. "A: 1 \nB: 2". With
		/// no gsd, no item or no output, the whole payload is shown as hex.
		/// </summary>
		internal string GetManufacturerSpecificDiag(uint api, ushort usi, byte[] data)
		{
			string message = string.Empty;
			
			if (gsd != null)
			{
				// standard api
				if (api == 0)
				{
					UnitDiagTypeItemT diag = gsd.GetUnitDiagItem(usi);
					if (diag != null)
					{
						foreach (UnitDiagTypeItemTRef diagRef in diag.Ref)
						{
							if (!string.IsNullOrEmpty(message))
							{
								message += " \n";
							}
							
							message += GetMessage(data, diagRef);
						}
					}
				}
				else // profile specific api
				{
					ProfileUnitDiagTypeItemT diag = gsd.GetProfileUnitDiagItem(api, usi);
					if (diag != null)
					{
						foreach (ProfileUnitDiagTypeItemTRef diagRef in diag.Ref)
						{
							if (!string.IsNullOrEmpty(message))
							{
								message += " \n";
							}

							message += GetMessage(data, diagRef);
						}
					}
				}
			}

			// use unspecific format if USI is unkown
			if (string.IsNullOrEmpty(message))
			{
				message = "Manufacturer Diag: " + FormatUtil.CreateIECArrayHex(data);
			}

			return message;
		}

		/// <summary>
		/// Formats the value the reference points to within data, using symbolic names. If the
		/// formatter gives nothing, the entire payload is shown as hex instead. gsd is dereferenced
		/// without a check, so callers must ensure it is set.
		/// </summary>
		private string GetMessage(byte[] data, ValueItemReferenceT diagRef)
		{
			ValueEncoder dataEncoder = new ValueEncoder(data);
			ValueRef valueRef = ValueRef.Create(diagRef);

			ValueFormatter formatter = new ValueFormatter(gsd);
			formatter.SymbolicValues = true;

			string valueName = gsd.GetExternalText(diagRef.TextId);
			string value = formatter.FormatIEC(valueRef, dataEncoder);

			if (string.IsNullOrEmpty(value))
			{
				value = FormatUtil.CreateIECArrayHex(data);
			}

			string diagMessage = valueName + ": " + value;
			return diagMessage;
		}
		
		/// <summary>
		/// Fills "{n}" placeholders from the 32-bit add value. Each item is read in order at an
		/// accumulating byte offset and stored under its Id, so two Unsigned16 items are read at
		/// offsets 0 and 2. Returns false when addValueItems is null or any step throws, such as a
		/// duplicate Id in Add.
		/// </summary>
		private bool TryResolvePlaceHolders(ExtChannelAddValueItemT[] addValueItems, string extMessage, uint extChannelAddValue, out string resolvedMessage)
		{
			if (addValueItems != null)
			{
				try
				{
					byte[] data;

					// BitConverter yields host byte order; reversing on little-endian hosts puts
					// the most significant byte first on every host.
					if (BitConverter.IsLittleEndian)
					{
						data = BitConverter.GetBytes(extChannelAddValue);
						Array.Reverse(data);
					}
					else
					{
						data = BitConverter.GetBytes(extChannelAddValue);
					}


					ValueEncoder encoder = new ValueEncoder(data);

					Dictionary<byte, object> messageValues = new Dictionary<byte, object>();
					int byteOffset = 0;
					foreach (ExtChannelAddValueItemT addValueItem in addValueItems)
					{
						TypeCode typeCode = GetTypeCode(addValueItem.DataType);
						int byteLength = ValueRef.GetByteLength(typeCode);

						IConvertible value = encoder.ReadNumber(typeCode, byteOffset);
						// Offsets accumulate, so the order of the items must match the layout of
						// the add value.
						byteOffset += byteLength;

						messageValues.Add(addValueItem.Id, value);
					}

					// Ids are bytes and index the slots directly, so "{2}" picks the item with Id
					// 2. Unset slots stay null, and string.Format prints them as empty text.
					object[] values = new object[0xFF];

					foreach(KeyValuePair<byte, object> entry in messageValues)
					{
						values[entry.Key] = entry.Value;
					}

					resolvedMessage = string.Format(extMessage, values);

					return true;
				}
				catch (Exception)
				{
					
				}
			}


			resolvedMessage = null;
			return false;
		}
		
		/// <summary>
		/// Maps the profile's add-value data types to TypeCode; any unlisted type becomes
		/// TypeCode.Object.
		/// </summary>
		private TypeCode GetTypeCode(ExtChannelAddValueDataItemTypeEnumT dataType)
		{
			switch (dataType)
			{
					case ExtChannelAddValueDataItemTypeEnumT.Integer8:
							return TypeCode.SByte;
					case ExtChannelAddValueDataItemTypeEnumT.Unsigned8:
							return TypeCode.Byte;
					case ExtChannelAddValueDataItemTypeEnumT.Integer16:
							return TypeCode.Int16;
					case ExtChannelAddValueDataItemTypeEnumT.Unsigned16:
							return TypeCode.UInt16;
					case ExtChannelAddValueDataItemTypeEnumT.Integer32:
							return TypeCode.Int32;
					case ExtChannelAddValueDataItemTypeEnumT.Unsigned32:
							return TypeCode.UInt32;
					case ExtChannelAddValueDataItemTypeEnumT.Float32:
							return TypeCode.Single;
							
					default:
							return TypeCode.Object;
			}
		}
		
		/// <summary>
		/// Built-in texts cover 0x0001 to 0x000A and 0x0040 to 0x004F. Other codes print as
		/// unpadded hex, e.g. 0x1234 gives "Error Code = 1234" and 0x0B gives "Error Code = B".
		/// </summary>
		private string GetChannelErrorText(ushort channelErrorType)
		{
			switch(channelErrorType)
			{
				case 0x0001:
					return "Short circuit";
				case 0x0002:
					return "Undervoltage";
				case 0x0003:
					return "Overvoltage";
				case 0x0004:
					return "Overload";
				case 0x0005:
					return "Overtemperature";
				case 0x0006:
					return "Line Break";
				case 0x0007:
					return "Upper limit value exceeded";
				case 0x0008:
					return "Lower limit value exceeded";
				case 0x0009:
					return "Error";			
				case 0x000A:
					return "Simulation active";
				
				case 0x0040:
					return "Mismatch of safety destination address (F_Dest_Add)";
				case 0x0041:
					return "Safety destination address not valid (F_Dest_Add)";
				case 0x0042:
					return "Safety source address not valid or mismatch (F_Source_Add)";
				case 0x0043:
					return "Safety watchdog time value is 0 ms (F_WD_Time, F_WD_Time_2)";
				case 0x0044:
					return "Parameter \"F_SIL\" exceeds SIL from specific device application";
				case 0x0045:
					return "Parameter \"F_CRC_Length\" does not match the generated values";
				case 0x0046:
					return "Version of F-Parameter set incorrect";
				case 0x0047:
					return "Data inconsistent in received F-Parameter block (CRC1 error)";
				case 0x0048:
					return "Device specific or unspecified diagnosis information, see manual";
				case 0x0049:
					return "Save iParameter watchdog time exceeded";
				case 0x004A:
					return "Restore iParameter watchdog time exceeded";
				case 0x004B:
					return "Inconsistent iParameters (iParCRC error)";
				case 0x004C:
					return "F_Block_ID not supported";
				case 0x004D:
					return "Transmission error: data inconsistent (CRC2 error)";
				case 0x004E:
					return "Transmission error: timeout (F_WD_Time or F_WD_Time_2 elapsed)";
				case 0x004F:
					return "Reserved: do not use numbers, do not evaluate numbers";
				
				default:
					return String.Format("Error Code = {0:X}", channelErrorType);
			}
		}	
	}
	
	
	/// <summary>
	/// Addresses a submodule for a diagnosis request and collects the alarm records returned for
	/// it.
	/// </summary>
	class GetDiagCommand
	{
		private UInt32 _API;
		private UInt16 _Slot;
		private UInt16 _Subslot;
		private List<AlarmNotification> alarms = new List<AlarmNotification>();
		
		public GetDiagCommand()
		{

		}
		
		public UInt32 API
		{
			get
			{
				return _API;
			}
			set
			{
				_API = value;
			}
		}
		
		public UInt16 Slot
		{
			get
			{
				return _Slot;
			}
			set
			{
				_Slot = value;
			}
		}
		
		public UInt16 Subslot
		{
			get
			{
				return _Subslot;
			}
			set
			{
				_Subslot = value;
			}
		}
		
		/// <summary>
		/// Writes API, Slot, Subslot in that order; this order is the request layout.
		/// </summary>
		public void Write(IDataNodeWriter writer, ProfinetOnlineService etcService)
		{

				writer.Write(API);
				writer.Write(Slot);
				writer.Write(Subslot);
			
		}
		
		internal List<AlarmNotification> Alarms
		{
			get
			{
				return alarms;
			}
		}
		
		/// <summary>
		/// Replaces the alarm list on each call, so earlier results are discarded. Reads a 16-bit
		/// record count and then that many fixed-layout records, and returns true in every case.
		/// </summary>
		public bool Read(IServiceTagReader reader, ProfinetOnlineService etcService)
		{
			alarms = new List<AlarmNotification>();

				
				UInt16 count = reader.ReadUShort();
				for (UInt16 i = 0; i < count; i++)
				{
					AlarmNotification alarm = new AlarmNotification();
					// The timestamp counts seconds from the Unix epoch; the resulting DateTime has
					// unspecified kind.
					UInt32 seconds = reader.ReadUInt();
					DateTime epochStart = new DateTime(1970, 01, 01);
					alarm.AlarmTime = epochStart.AddSeconds(seconds);
					
					// One byte before the type is read and discarded.
					reader.ReadByte();
					alarm.Type = reader.ReadByte();
					
					ushort AlarmItemLength = reader.ReadUShort();
					
					alarm.VersionHigh = reader.ReadByte();
					alarm.VersionLow = reader.ReadByte();
					alarm.AlarmType = (PNAlarmType)reader.ReadUShort();
					alarm.API = reader.ReadUInt();
					alarm.Slot = reader.ReadUShort();
					alarm.Subslot = reader.ReadUShort();
					alarm.ModuleIdent = reader.ReadUInt();
					alarm.SubmoduleIdent = reader.ReadUInt();
					// After this field each record occupies exactly 38 more bytes in all three
					// branches below, which keeps the following records aligned.
					alarm.AlarmSpecifier = reader.ReadUShort();

					// AlarmItem => User_Prm => UserStructIdent
					if (AlarmItemLength > 0x1c) 
					{
						// Above 0x1C, user data follows the identifier. Length 0x24 gives 0x24 -
						// 0x1C = 8 data bytes and 28 padding bytes. The data is capped at 36
						// bytes, so any length from 0x40 up reads 36 bytes and no padding.
						alarm.hasUSI = true;
						alarm.UserStructIdentifier = reader.ReadUShort();
						// the alarm record holds at most 36 bytes of user data
						int bytesLeft = Math.Min(AlarmItemLength - 0x1c, 36);
						byte[] data = reader.ReadBytes(bytesLeft);

						// skip unused space
						reader.ReadBytes(36 - bytesLeft); 

						alarm.AlarmData = data;
					}
					else if (AlarmItemLength > 0x1A)
					{
					    // Length 0x1B or 0x1C carries an identifier but no data, so AlarmData
					    // keeps its empty default.
					    alarm.hasUSI = true;
						alarm.UserStructIdentifier = reader.ReadUShort();
						// skip unused space
						reader.ReadBytes(36); 
					}
					else
					{
						// skip unused space
						reader.ReadBytes(38);
					}					

					alarms.Add(alarm);
				}
				
				reader.ReadBytes();
			
			return true;
		}
		
		
	}

	/// <summary>
	/// One decoded alarm record; hasUSI is set when the record included a user structure
	/// identifier, otherwise UserStructIdentifier stays 0.
	/// </summary>
	class AlarmNotification
	{
		private DateTime _alarmTime;
		private byte _Type;
		private byte _VersionHigh;
		private byte _VersionLow;
		private PNAlarmType _AlarmType;
		private UInt32 _API;
		private UInt16 _Slot;
		private UInt16 _Subslot;
		private UInt32 _ModuleIdent;
		private UInt32 _SubmoduleIdent;
		private UInt16 _AlarmSpecifier;
		internal bool hasUSI;
		private UInt16 _UserStructIdentifier;
   		
		
		public AlarmNotification()
		{
			
		}
		
		public DateTime AlarmTime
		{
			get
			{
				return _alarmTime;
			}
			set
			{
				_alarmTime = value;
			}
		}
		
		public byte Type
		{
			get
			{
				return _Type;
			}
			set
			{
				_Type = value;
			}
		}
		
		public byte VersionHigh
		{
			get
			{
				return _VersionHigh;
			}
			set
			{
				_VersionHigh = value;
			}
		}
		
		public byte VersionLow
		{
			get
			{
				return _VersionLow;
			}
			set
			{
				_VersionLow = value;
			}
		}
		
		public PNAlarmType AlarmType
		{
			get
			{
				return _AlarmType;
			}
			set
			{
				_AlarmType = value;
			}
		}
		
		public UInt32 API
		{
			get
			{
				return _API;
			}
			set
			{
				_API = value;
			}
		}
		
		public UInt16 Slot
		{
			get
			{
				return _Slot;
			}
			set
			{
				_Slot = value;
			}
		}
		
		public UInt16 Subslot
		{
			get
			{
				return _Subslot;
			}
			set
			{
				_Subslot = value;
			}
		}
		
		public UInt32 ModuleIdent
		{
			get
			{
				return _ModuleIdent;
			}
			set
			{
				_ModuleIdent = value;
			}
		}
		
		public UInt32 SubmoduleIdent
		{
			get
			{
				return _SubmoduleIdent;
			}
			set
			{
				_SubmoduleIdent = value;
			}
		}
		
		public UInt16 AlarmSpecifier
		{
			get
			{
				return _AlarmSpecifier;
			}
			set
			{
				_AlarmSpecifier = value;
			}
		}
		
		public UInt16 UserStructIdentifier
		{
			get
			{
				return _UserStructIdentifier;
			}
			set
			{
				_UserStructIdentifier = value;
			}
		}
   		
		public byte[] AlarmData
		{
			get
			{
				return _AlarmData;
			}
			set
			{
				_AlarmData = value;
			}
		}
		/// <summary>
		/// Empty rather than null by default, so the length check in GetErrorMessage can be made
		/// without a null result.
		/// </summary>
		byte[] _AlarmData = new byte[] {};
	}
	
	
	/// <summary>
	/// Holds the parameters and results of one online service call; each instance gets its own
	/// ReferenceNumber.
	/// </summary>
	public class ProfinetOnlineService
	{
		public const UInt32 TAG_ETC_SERVICE 		= 0x81;
		public const UInt32 TAG_ETC_SENDHEADER 		= 1;
		public const UInt32 TAG_ETC_RECEIVEHEADER	= 2;
		public const UInt32 TAG_ETC_SENDDATA 		= 3;
		public const UInt32 TAG_ETC_RECEIVEDATA 	= 4;
		
		internal enum CommandGroup : ushort
		{
			ETC_SG = 25
		}
		
		internal enum EtcCommands : ushort
		{
			ETCCommand 			= 1
		}
		
		
		public enum ServicType : byte
		{
			SET_ALIASADDRESS 				= 1,
			GET_DIAG 						= 2,
			ACK_DIAG 						= 3,
			RECORD_DATA_READ 				= 4,
			RECORD_DATA_WRITE 				= 5,
			RESET_FACTORY_SETTINGS			= 6,
			Device_Nominate					= 7
		}


		private UInt32 _uiModuleInstance;

		public UInt32 ModuleInstance
		{
			get { return _uiModuleInstance; }
			set { _uiModuleInstance = value; }
		}


		private UInt32 _uiSlaveAddress;

		public UInt32 SlaveAddress
		{
			get { return _uiSlaveAddress; }
			set { _uiSlaveAddress = value; }
		}

		
		private ServicType _serviceType;

		public ServicType serviceType
		{
			get { return _serviceType; }
			set { _serviceType = value; }
		}

		
		/// <summary>
		/// Typed as object, so readers have to cast it back to the concrete command type.
		/// </summary>
		private object _service;

		public object service
		{
			get { return _service; }
			set { _service = value; }
		}
		
		
		private UInt16 _usError;

		public UInt16 Error
		{
			get { return _usError; }
			set { _usError = value; }
		}

		
		private Exception _ServiceException;

		public Exception ServiceException
		{
			get { return _ServiceException; }
			set { _ServiceException = value; }
		}
		
		
		private Guid _guidReferenceNumber;

		public Guid ReferenceNumber
		{
			get { return _guidReferenceNumber; }
			set { _guidReferenceNumber = value; }
		}
		
		public ProfinetOnlineService()
		{
			// A fresh GUID per instance gives each request a distinct reference number.
			_guidReferenceNumber = Guid.NewGuid();
		}		


		
		
		private PNIOWriterCallback _WriterCallback;
		
		public PNIOWriterCallback WriterCallback
		{
			get { return _WriterCallback; }
			set { _WriterCallback = value; }
		}
		
		private PNIOReaderCallback _ReaderCallback;
		
		public PNIOReaderCallback ReaderCallback
		{
			get { return _ReaderCallback; }
			set { _ReaderCallback = value; }
		}
		
		private AsyncCallback _ServiceEndCallback;
		
		public AsyncCallback ServiceEndCallback
		{
			get { return _ServiceEndCallback; }
			set { _ServiceEndCallback = value; }
		}
	}
}
