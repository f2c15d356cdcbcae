/*
 * Writes a trace packet configuration to a text file as "key; value" lines ending in CRLF. The
 * file has a fixed header, trigger keys (only when a trigger variable exists), condition and
 * sampling keys, packet flags, and one block of keys per gathered variable, prefixed with its
 * zero-based index. GetVarInfo supplies each expression's type class and byte size. A static
 * property remembers the last export path in option storage.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace {
using System;
using System.Globalization;
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core;
using PacketFlags = PELTELOR.ElreVia.Core.Online.PacketFlags;

internal sealed class TraceConfigExporter {

	/// <summary>
	/// Option name and subkey under which the last export path is stored.
	/// </summary>
	private static readonly string TRACE_EXPORT_FILE = "LastTraceExportFile";
	private static readonly string SUB_KEY = "{383142CA-45D0-473F-8A6B-4281C0C9C20C}";

	/// <summary>
	/// Defaults to Bool with size 0. An empty name or an unresolved expression keeps these
	/// defaults. A resolved type outside the listed classes keeps its class but gets size 0. For
	/// example, an Int yields size 2 and an LReal yields size 8.
	/// </summary>
	private void GetVarInfo(string stVariable, IMetaObjectStub mosAppl, out TypeClass typeClass, out uint uiVarSize) {
		typeClass = TypeClass.Bool;
		uiVarSize = 0;
		if(string.IsNullOrEmpty(stVariable) == false) {
			// The application stub is used only here, so it is not touched when the expression is
			// empty.
			IIECExprInfo exprInfo = APEnvironment.TraceTypeHelper.GetIECExprInfo(stVariable, mosAppl.ObjectGuid);
			if(exprInfo != null && exprInfo.Type != null) {
				typeClass = exprInfo.Type.Class;

				switch(typeClass) {
					case TypeClass.Bool:
					case TypeClass.Byte:
					case TypeClass.SInt:
					case TypeClass.USInt:
						uiVarSize = 1;
						break;
					case TypeClass.Word:
					case TypeClass.Int:
					case TypeClass.UInt:
						uiVarSize = 2;
						break;
					case TypeClass.DWord:
					case TypeClass.DInt:
					case TypeClass.UDInt:
					case TypeClass.Real:
					case TypeClass.Time:
					case TypeClass.Date:
					case TypeClass.DateAndTime:
					case TypeClass.TimeOfDay:
						uiVarSize = 4;
						break;
					case TypeClass.LWord:
					case TypeClass.LInt:
					case TypeClass.ULInt:
					case TypeClass.LReal:
					case TypeClass.LTime:
						uiVarSize = 8;
						break;
				}
			}
		}
	}

	/// <summary>
	/// Returns false only if opening the file or creating the writer throws. Exceptions during
	/// writing are not caught here. On success, returns true after flushing and closing.
	/// </summary>
	internal bool Export(ITraceMgrPacket traceMgrPacket, string stFilePath, IMetaObjectStub mosAppl) {
		AuthFileStream fileStream = null;
		StreamWriter writer = null;
		try {
			fileStream = AuthFile.OpenWrite(stFilePath);
			writer = new StreamWriter(fileStream);
		} catch {
			return false;
		}
		// These outputs are reused by every GetVarInfo call below. Each call overwrites both
		// values.
		TypeClass typeClass = TypeClass.None;
		uint uiVarSize = 0;
		// write header
		writer.Write("[key]; [value]\r\n");
		// The version, the zero GUID and the address fields below are written as constants rather
		// than read from the packet.
		writer.Write("Version; 0x03050600\r\n");
		writer.Write(string.Format("Name; {0}\r\n", traceMgrPacket.PacketName));
		writer.Write(string.Format("ApplicationName; {0}\r\n", mosAppl.Name));
		writer.Write("ApplicationDataGuid; 00000000-00000000-00000000-00000000\r\n");
		writer.Write(string.Format("IecTaskName; {0}\r\n", traceMgrPacket.TaskName));
		writer.Write(string.Format("Comment; {0}\r\n", traceMgrPacket.Comment));
		// Without a trigger variable, only a zero Trigger.Flags key is written and every other
		// trigger key is omitted.
		if(string.IsNullOrEmpty(traceMgrPacket.TriggerVariable) == true) {
			// no trigger
			writer.Write(string.Format("Trigger.Flags; {0}\r\n", 0));
		} else {
			// there is a trigger
			TriggerFlags uiFlags = TriggerFlags.Defined;
			// The UpdatesAfterTrigger flag is added only when the post-trigger sample count is
			// positive. With 0 samples, Flags holds just Defined.
			if(0 < traceMgrPacket.PostTriggerSamples) {
				uiFlags |= TriggerFlags.UpdatesAfterTrigger;
			}
			writer.Write(string.Format("Trigger.Flags; {0}\r\n", (uint)uiFlags));
			// The edge is written as its integer enum value.
			writer.Write(string.Format("Trigger.Edge; {0}\r\n", (int)traceMgrPacket.TriggerEdge));
			writer.Write("Trigger.Position; 0\r\n");
			writer.Write(string.Format("Trigger.UpdatesAfterTrigger; {0}\r\n", traceMgrPacket.PostTriggerSamples));
			writer.Write(string.Format("Trigger.Variable.Name; {0}\r\n", traceMgrPacket.TriggerVariable));
			writer.Write("Trigger.Variable.AddrFlags; 0x00000021\r\n");
			writer.Write("Trigger.Variable.Area; 0\r\n");
			writer.Write("Trigger.Variable.Offset; 0x00000000\r\n");
			GetVarInfo(traceMgrPacket.TriggerVariable, mosAppl, out typeClass, out uiVarSize);
			writer.Write(string.Format("Trigger.Variable.Class; {0}\r\n", (uint)typeClass));
			writer.Write(string.Format("Trigger.Variable.Size; {0}\r\n", uiVarSize));
			writer.Write(string.Format("Trigger.Level; {0}\r\n", traceMgrPacket.TriggerLevel));
		}
		// Condition keys are always written. An empty condition yields class Bool and size 0.
		writer.Write(string.Format("Condition.Name; {0}\r\n", traceMgrPacket.Condition));
		GetVarInfo(traceMgrPacket.Condition, mosAppl, out typeClass, out uiVarSize);
		writer.Write(string.Format("Condition.AddrFlags; 0x00000000\r\n"));
		writer.Write(string.Format("Condition.Class; {0}\r\n", (uint)typeClass));
		writer.Write(string.Format("Condition.Size; {0}\r\n", uiVarSize));
		writer.Write(string.Format("EveryNCycles; {0}\r\n", traceMgrPacket.EveryNCycles));
		writer.Write(string.Format("BufferEntries; {0}\r\n", traceMgrPacket.BufferEntries));
		// The flags are copied into a local. The download bit is added unless
		// PacketClearAfterDownload is already set, and the packet itself is not modified.
		PacketFlags uiPacketFlags = traceMgrPacket.PacketFlags;
		if((uiPacketFlags & PacketFlags.PacketClearAfterDownload) == 0) {
			uiPacketFlags |= PacketFlags.PacketDownload;
		}
		writer.Write(string.Format("Flags; {0}\r\n", (int)uiPacketFlags));

		// now the gathered variables
		ITraceMgrVariable[] traceMgrVariables = traceMgrPacket.Variables;
		// A null variable array writes no variable blocks, and the file is still completed.
		if(traceMgrVariables != null) {
			for(int i = 0; i < traceMgrVariables.Length; ++i) {
				GetVarInfo(traceMgrVariables[i].VariableName, mosAppl, out typeClass, out uiVarSize);

				// Keys look like "0.Variable" and "1.Class", where the prefix is the variable's
				// position in the array.
				writer.Write(string.Format("{0}.Variable; {1}\r\n", i, traceMgrVariables[i].VariableName));
				writer.Write(string.Format("{0}.Address.AddrFlags; 0x00000021\r\n", i));
				writer.Write(string.Format("{0}.Address.Area; 0\r\n", i));
				writer.Write(string.Format("{0}.Address.Offset; 0x00000000\r\n", i));
				writer.Write(string.Format("{0}.Class; {1}\r\n", i, (uint)typeClass));
				writer.Write(string.Format("{0}.Size; {1}\r\n", i, uiVarSize));
				writer.Write(string.Format("{0}.GraphColor; {1}\r\n", i, (uint)traceMgrVariables[i].GraphColor));
				writer.Write(string.Format("{0}.GraphType; {1}\r\n", i, (uint)traceMgrVariables[i].GraphType));
				writer.Write(string.Format("{0}.MinWarningColor; {1}\r\n", i, (uint)traceMgrVariables[i].MinColor));
				writer.Write(string.Format("{0}.MaxWarningColor; {1}\r\n", i, (uint)traceMgrVariables[i].MaxColor));
				// Invariant culture keeps '.' as the decimal separator whatever the user's locale
				// is.
				writer.Write(string.Format("{0}.CriticalLowerLimit; {1}\r\n", i, traceMgrVariables[i].MinWarningArea.ToString(CultureInfo.InvariantCulture)));
				writer.Write(string.Format("{0}.CriticalUpperLimit; {1}\r\n", i, traceMgrVariables[i].MaxWarningArea.ToString(CultureInfo.InvariantCulture)));
				// Booleans become 0 or 1.
				writer.Write(string.Format("{0}.ActivateMinWarning; {1}\r\n", i, Convert.ToUInt16(traceMgrVariables[i].ActivateMinWarning)));
				writer.Write(string.Format("{0}.ActivateMaxWarning; {1}\r\n", i, Convert.ToUInt16(traceMgrVariables[i].ActivateMaxWarning)));
				writer.Write(string.Format("{0}.YAxis; 0\r\n", i));
				// The Data key is written with no value.
				writer.Write(string.Format("{0}.Data;\r\n", i));
			}
		}
		// all data written, close the stuff
		writer.Flush();
		writer.Close();
		fileStream.Close();
		return true;
	}

	/// <summary>
	/// Returns an empty string when no string value has been stored.
	/// </summary>
	internal static string LastTraceExportFilePath {
		get {
			if(OptionKey.HasValue(TraceConfigExporter.TRACE_EXPORT_FILE, typeof(string))) {
				return (string)OptionKey[TraceConfigExporter.TRACE_EXPORT_FILE];
			} else
				return string.Empty;
		}
		set {
			OptionKey[TraceConfigExporter.TRACE_EXPORT_FILE] = value;
		}
	}

	private static IOptionKey OptionKey {
		get {
			// The subkey is fetched anew from the DEZENTRAL root on every access.
			return APEnvironment.OptionStorage.GetRootKey(OptionRoot.DEZENTRAL).CreateSubKey(SUB_KEY);
		}
	}

}
}
