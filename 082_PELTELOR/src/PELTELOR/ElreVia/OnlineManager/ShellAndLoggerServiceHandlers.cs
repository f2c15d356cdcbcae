/*
 * Talks to a device's PLC shell and logger services by building tagged service requests, sending
 * them through the IOnlineDevice's BeginExecuteService/EndExecuteService pair, and reading the
 * tagged reply. Each operation is split into a Begin method, which writes the request tags and
 * starts the call, and an End method, which must be given the IAsyncResult that Begin returned.
 * The reply reader is disposed when the End method leaves its using block. DeviceServices holds
 * the group, command and tag numbers that the requests and reply parsing use, and LoggerEntry is
 * the object each logger entry in a reply is parsed into.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Logging;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Service numbers of the PLC shell and of the logger of a device.
	/// </summary>
	internal static class DeviceServices
	{
		/// <summary>
		/// Each group number is paired with a command number when a service is created, and the tag
		/// numbers below are matched against reply tag ids, so both sides must agree with the
		/// device.
		/// </summary>
		internal const long GROUP_PLCSHELL = 0x11;
		internal const int CMD_PLCSHELL_EXECUTE = 0x01;

		internal const long GROUP_LOGGER = 0x05;
		internal const int CMD_LOGGER_NAMES = 0x01;
		internal const int CMD_LOGGER_COMPONENT_NAMES = 0x02;
		internal const int CMD_LOGGER_ENTRIES = 0x03;

		internal const int TAG_LOGGER_NAME = 0x10;
		internal const int TAG_LOGGER_COMPONENT_ID = 0x11;
		internal const int TAG_LOGGER_COMPONENT = 0x12;
		internal const int TAG_LOGGER_SINCE = 0x13;
		/// <summary>
		/// An entry tag carries the TAG_ENTRY_* fields as sub-tags, which EndGetLoggerEntries reads
		/// by iterating over the entry tag.
		/// </summary>
		internal const int TAG_LOGGER_ENTRY = 0x81;
		internal const int TAG_ENTRY_TIMESTAMP = 0x20;
		internal const int TAG_ENTRY_SEVERITY = 0x21;
		internal const int TAG_ENTRY_COMPONENT_ID = 0x22;
		internal const int TAG_ENTRY_INFO_ID = 0x23;
		internal const int TAG_ENTRY_ERROR_ID = 0x24;
		internal const int TAG_ENTRY_INFO = 0x25;
	}

	/// <summary>
	/// Executes commands of the device's PLC shell: the command goes in one tag, the answer comes
	/// back in the reply tag.
	/// </summary>
	internal class PLCShellServiceHandler : IPLCShellServiceHandler
	{
		private readonly IOnlineDevice _device;

		internal PLCShellServiceHandler(IOnlineDevice device)
		{
			_device = device;
		}

		public IAsyncResult BeginExecuteShellCommand(AsyncCallback callback, object state, string stCommand)
		{
			ITaggedServiceWriter service = _device.CreateService(DeviceServices.GROUP_PLCSHELL, DeviceServices.CMD_PLCSHELL_EXECUTE);
			// The session id is narrowed to uint and written in its own tag ahead of the command.
			service.AddDataTag(PLCShellTagIds.TagSessionId, ContentAlignment.Align40).Write((uint)_device.SessionId);
			IDataNodeWriter command = service.AddDataTag(PLCShellTagIds.TagCommand, ContentAlignment.Align40);
			command.Write(stCommand, Encoding.ASCII);
			// Pads the command data with zero bytes up to the tag's alignment; the logger name in
			// BeginGetLoggerEntries is written the same way.
			command.AlignWithFillByte(0);
			return _device.BeginExecuteService(service, callback, state);
		}

		public string EndExecuteShellCommand(IAsyncResult asyncResult)
		{
			StringBuilder sb = new StringBuilder();
			using (IServiceReader reply = _device.EndExecuteService(asyncResult))
			{
				foreach (IServiceTagReader tag in reply)
				{
					if (tag.TagId == PLCShellTagIds.TagReply)
						sb.Append(tag.ReadString(Encoding.ASCII));
					else if (tag.TagId == (int)ServiceTags.ERROR)
						OnlineUtility.ThrowResultException((ERROR)tag.ReadUShort());
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// A command that was sent runs to its end on the device; its answer is then dropped.
		/// </summary>
		public void CancelCommand(IAsyncResult asyncResult)
		{
		}
	}

	/// <summary>
	/// One entry of a logger of the device.
	/// </summary>
	internal class LoggerEntry : ILoggerEntries
	{
		/// <summary>
		/// A field rather than a property, exposed through GetSeverity; EndGetLoggerEntries sets it
		/// from the severity tag.
		/// </summary>
		internal LogSeverity Severity;

		public uint TimestampTick { get; internal set; }

		public TimeFormat TimeFormat
		{
			// Fixed to system time, which matches TimeStamp being built as a DateTime converted to
			// local time.
			get { return TimeFormat.SystemTime; }
		}

		public DateTime TimeStamp { get; internal set; }

		public uint InfoID { get; internal set; }

		public string Info { get; internal set; }

		public uint CmpID { get; internal set; }

		public int ErrorID { get; internal set; }

		public uint EntryHandle { get; internal set; }

		public LogSeverity GetSeverity()
		{
			return Severity;
		}
	}

	/// <summary>
	/// Reads the loggers of the device: their names, their entries since a time, and the names of
	/// the components the entries came from.
	/// </summary>
	internal class LoggerServiceHandler : ILoggerServiceHandler
	{
		private readonly IOnlineDevice _device;

		internal LoggerServiceHandler(IOnlineDevice device)
		{
			_device = device;
		}

		public IAsyncResult BeginGetLoggerNames(AsyncCallback callback, object state)
		{
			return _device.BeginExecuteService(_device.CreateService(DeviceServices.GROUP_LOGGER, DeviceServices.CMD_LOGGER_NAMES), callback, state);
		}

		public string[] EndGetLoggerNames(IAsyncResult asyncResult)
		{
			List<string> names = new List<string>();
			using (IServiceReader reply = _device.EndExecuteService(asyncResult))
			{
				foreach (IServiceTagReader tag in reply)
				{
					// Tags other than logger names are ignored, including error tags, which the
					// shell handler turns into exceptions.
					if (tag.TagId == DeviceServices.TAG_LOGGER_NAME)
						names.Add(tag.ReadString(Encoding.ASCII));
				}
			}
			return names.ToArray();
		}

		public IAsyncResult BeginGetComponentName(AsyncCallback callback, object state, uint[] arCompIDs)
		{
			ITaggedServiceWriter service = _device.CreateService(DeviceServices.GROUP_LOGGER, DeviceServices.CMD_LOGGER_COMPONENT_NAMES);
			// Writes one component-id tag per requested id; an empty array sends a request that
			// carries no ids.
			foreach (uint uiId in arCompIDs)
				service.AddDataTag(DeviceServices.TAG_LOGGER_COMPONENT_ID, ContentAlignment.Align40).Write(uiId);
			return _device.BeginExecuteService(service, callback, state);
		}

		/// <summary>The component names by component id.</summary>
		public Hashtable EndGetComponentName(IAsyncResult asyncResult)
		{
			Hashtable names = new Hashtable();
			using (IServiceReader reply = _device.EndExecuteService(asyncResult))
			{
				foreach (IServiceTagReader tag in reply)
				{
					if (tag.TagId == DeviceServices.TAG_LOGGER_COMPONENT)
					{
						// Each component tag holds the id followed by its name, read in that
						// order, and a repeated id overwrites the earlier name. Keys are boxed
						// uint, so a lookup with an int key finds nothing.
						uint uiId = tag.ReadUInt();
						names[uiId] = tag.ReadString(Encoding.ASCII);
					}
				}
			}
			return names;
		}

		public IAsyncResult BeginGetLoggerEntries(AsyncCallback callback, object state, uint uiHandle, DateTime oldTimeStamp, string stLogger)
		{
			ITaggedServiceWriter service = _device.CreateService(DeviceServices.GROUP_LOGGER, DeviceServices.CMD_LOGGER_ENTRIES);
			IDataNodeWriter name = service.AddDataTag(DeviceServices.TAG_LOGGER_NAME, ContentAlignment.Align40);
			name.Write(stLogger, Encoding.ASCII);
			name.AlignWithFillByte(0);
			// The since-time is sent as UTC ticks, and ToUniversalTime treats a DateTime of
			// Unspecified kind as local time.
			service.AddDataTag(DeviceServices.TAG_LOGGER_SINCE, ContentAlignment.Align40).Write(oldTimeStamp.ToUniversalTime().Ticks);
			return _device.BeginExecuteService(service, callback, state);
		}

		public IEnumerable<ILoggerEntries> EndGetLoggerEntries(IAsyncResult asyncResult)
		{
			List<ILoggerEntries> entries = new List<ILoggerEntries>();
			using (IServiceReader reply = _device.EndExecuteService(asyncResult))
			{
				foreach (IServiceTagReader tag in reply)
				{
					if (tag.TagId != DeviceServices.TAG_LOGGER_ENTRY)
						continue;
					LoggerEntry entry = new LoggerEntry();
					// The handle is the entry's position in this reply, 0 for the first one, so
					// handles only mean something within one result.
					entry.EntryHandle = (uint)entries.Count;
					foreach (IServiceTagReader field in tag)
					{
						// Unknown field tags are skipped, and a missing field leaves its property
						// at the default, for example Info stays null.
						switch (field.TagId)
						{
							case DeviceServices.TAG_ENTRY_TIMESTAMP:
								// Timestamps arrive as UTC ticks, the same form as the since-time
								// sent in BeginGetLoggerEntries, and are converted to local time.
								entry.TimeStamp = new DateTime(field.ReadLong(), DateTimeKind.Utc).ToLocalTime();
								break;
							case DeviceServices.TAG_ENTRY_SEVERITY:
								entry.Severity = (LogSeverity)field.ReadUInt();
								break;
							case DeviceServices.TAG_ENTRY_COMPONENT_ID:
								entry.CmpID = field.ReadUInt();
								break;
							case DeviceServices.TAG_ENTRY_INFO_ID:
								entry.InfoID = field.ReadUInt();
								break;
							case DeviceServices.TAG_ENTRY_ERROR_ID:
								entry.ErrorID = field.ReadInt();
								break;
							case DeviceServices.TAG_ENTRY_INFO:
								entry.Info = field.ReadString(Encoding.ASCII);
								break;
						}
					}
					entries.Add(entry);
				}
			}
			return entries;
		}
	}
}
