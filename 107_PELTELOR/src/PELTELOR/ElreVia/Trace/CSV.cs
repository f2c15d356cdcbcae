/*
 * Parses a semicolon-separated trace export, read as a character sequence, into a trace record,
 * its variable list and one measurement series per variable. Load runs three stages in fixed
 * order: header, record settings, then variables. Each stage consumes key/value lines through a
 * shared CSVParserContext, whose one-token lookahead lets optional keys be probed without being
 * consumed. Readers report bad input by storing an error in the context instead of throwing, and
 * callers test ctx.Failed after each step. The project handle and application GUID sit in static
 * fields during a load so the expression remapping can reach them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace
{
	internal static class CSV
	{
		/// <summary>
		/// Opens the file through AuthFile and wraps it in a StreamReader with the given encoding;
		/// the returned EnumFromStream owns both, and the caller must dispose it.
		/// </summary>
		public static EnumFromStream OpenFile(string stFilename, Encoding enc)
		{
			AuthFileStream afs = AuthFile.OpenRead(stFilename);
			return new EnumFromStream(new StreamReader(afs, enc), afs);
		}

		/// <summary>
		/// On the first failing stage it returns false with a line-numbered message in stErrorMsg,
		/// and the out objects may then be partly filled. On success ms[i] holds the samples of
		/// record.VariableList[i].
		/// </summary>
		public static bool Load(IEnumerable<char> input, int iProjectHandle, Guid AppGuid, out List<Measurements> ms, out ITraceSettings settings, out ITraceRecord record, out string stErrorMsg)
		{
			ms = new List<Measurements>();
			settings = APEnvironment.CreateTraceSettings();
			record = APEnvironment.CreateTraceRecord();
			stErrorMsg = "";
			// These statics must be set before parsing starts, because the address-flag handling
			// in ReadRecordConfig and ReadVariableConfig uses them to resolve expression
			// variables.
			_gdApplication = AppGuid;
			_iProjectHandle = iProjectHandle;
			
			CSVParserContext ctx = new CSVParserContext(new CSVReader(';', input));
			ReadHeader(ctx);
			if (ctx.Failed) {
				stErrorMsg = ctx.ErrorMsg;
				return false;
			}
			
			ReadRecordConfig(ctx, record);
			if (ctx.Failed) {
				stErrorMsg = ctx.ErrorMsg;
				return false;
			}
			
			ReadVariables(ctx, record, ms);
			if (ctx.Failed) {
				stErrorMsg = ctx.ErrorMsg;
				return false;
			}
			
			return true;
		}
		
		static Version ReadHeader(CSVParserContext ctx)
		{
			if (!LineEqualsTr(ReadLine(ctx), "[key]", "[value]")) {
				ctx.Error(Strings.CSV_InvalidHeader);
				return new Version(0,0,0,0);
			}
			
			uint iVersion = ReadUIntHex(ctx, "Version");
			if (ctx.Failed)
				return new Version(0,0,0,0);
			
			return new Version(
				(int)(((iVersion & 0xFF000000) >> 24)),
				(int)(((iVersion & 0x00FF0000) >> 16)),
				(int)(((iVersion & 0x0000FF00) >> 8)),
				(int)(((iVersion & 0x000000FF) >> 0)));
		}
		
		/// <summary>
		/// Keys must appear in exactly the order read here, since ReadString accepts only the key
		/// it expects. Values are held in locals and written to the record only after every key has
		/// been read; the trigger block is read only when the Trigger bit is set.
		/// </summary>
		static void ReadRecordConfig(CSVParserContext ctx, ITraceRecord record)
		{
			string stRecName = ReadString(ctx, "Name");
			if (ctx.Failed)
				return;
			
			string stAppName = ReadString(ctx, "ApplicationName");
			if (ctx.Failed)
				return;
			
			ReadString(ctx, "ApplicationDataGuid");
			if (ctx.Failed)
				return;

			string stTaskName = ReadString(ctx, "IecTaskName");
			if (ctx.Failed)
				return;
			
			string stComment = ReadComment(ctx);
			if (ctx.Failed)
				return;
			
			uint uiTriggerFlags = ReadUInt(ctx, "Trigger.Flags");
			if (ctx.Failed)
				return;
			
			const uint ALL_TRIGGER_FLAGS = 
				(uint)TriggerFlags.Trigger |
				(uint)TriggerFlags.HasPrimaryPosition;
			
			if ((uiTriggerFlags & ~ALL_TRIGGER_FLAGS) != 0) {
				ctx.Error(Strings.CSV_InvalidTriggerFlags);
				return;
			}
			
			string stTriggerVariable = "";
			string stTriggerLevel = "";
			uint uiTriggerEdge = 0;
			uint uiTriggerPosition = 0;
			uint uiPostTriggerSamples = 0;

			//optional (and async) trigger settings
			uint? oTriggerStartDate = null;
			ulong? oTriggerStartTimeStamp = null; //legacy, deprecated since 3.5.4.0
			uint? oTriggerState = null;
			ulong? oStartTime = null;
			
			if ((uiTriggerFlags & (uint)TriggerFlags.Trigger) != 0) {
				
				uiTriggerEdge = ReadUInt(ctx, "Trigger.Edge");
				if (ctx.Failed)
					return;
				
				if (uiTriggerEdge != (uint)TriggerEdge.Rise &&
					uiTriggerEdge != (uint)TriggerEdge.Fall &&
					uiTriggerEdge != (uint)TriggerEdge.Both &&
					uiTriggerEdge != (uint)TriggerEdge.Level) {
					ctx.Error(Strings.CSV_InvalidTriggerEdge);
					return;
				}
				
				uiTriggerPosition = ReadUInt(ctx, "Trigger.Position");
				if (ctx.Failed)
					return;
				
				// Position is a percentage of the buffer from 0 to 100, used later to derive
				// post-trigger samples when HasPrimaryPosition is not set.
				if (uiTriggerPosition > 100) {
					ctx.Error(Strings.CSV_InvalidTriggerPosition);
					return;
				}
				
				uiPostTriggerSamples = ReadUInt(ctx, "Trigger.UpdatesAfterTrigger");
				if (ctx.Failed)
					return;
				
				stTriggerVariable = ReadString(ctx, "Trigger.Variable.Name");
				if (ctx.Failed)
					return;
				
				// AddrFlags is expected as "0x"-prefixed hex, and Substring(2) drops the prefix.
				// If parsing fails or the IsExpression bit is clear, the name is kept as read.
				// Otherwise the display path is looked up and replaced by the ParamLoc's text
				// form.
				string stVarAddrFlags = ReadString(ctx, "Trigger.Variable.AddrFlags");
				if (stVarAddrFlags != null) {
					//when expression we have to map it again
					stVarAddrFlags = stVarAddrFlags.Trim();
					uint uiVarAddrFlags;
					if (uint.TryParse(stVarAddrFlags.Substring(2), NumberStyles.HexNumber, null, out uiVarAddrFlags) &&
					    ((uint)TraceVariableAddressFlags.IsExpression & uiVarAddrFlags) != 0) {
						stTriggerVariable = stTriggerVariable.Trim();
						ParamLoc pl = PH.FindParamLocByDisplayPath(_iProjectHandle, _gdApplication, stTriggerVariable);
						if (pl != null)
							stTriggerVariable = pl.ToString(); //stays the same if not valid
					}
				}
				
				// Drops every following line whose key starts with "Trigger.Variable", so the
				// trigger variable's other address details are not parsed.
				SkipKeysStartWith(ctx, "Trigger.Variable");
				
				stTriggerLevel = ReadString(ctx, "Trigger.Level");
				if (ctx.Failed)
					return;
				
				// These four keys are optional: when the next key differs, the Opt readers return
				// null without consuming input, and a null leaves the matching tmsStatus field
				// unchanged.
				oTriggerStartDate = ReadUIntOpt(ctx, "Trigger.Date");
				if (ctx.Failed)
					return;
				
				oTriggerStartTimeStamp = ReadULongOpt(ctx, "Trigger.Timestamp");
				if (ctx.Failed)
					return;
				
				oTriggerState = ReadFlagOpt(ctx, "Trigger.State", typeof(TriggerState));
				if (ctx.Failed)
					return;
				
				oStartTime = ReadULongOpt(ctx, "StartTime");
				if (ctx.Failed)
					return;
			}
			
			// Condition.Name is required even without a trigger block; other lines whose key
			// starts with "Condition" are then skipped.
			string stConditionExpr = ReadString(ctx, "Condition.Name");
			if (ctx.Failed)
				return;
			
			SkipKeysStartWith(ctx, "Condition");
			
			uint uiEveryNCycles = ReadUInt(ctx, "EveryNCycles");
			if (ctx.Failed)
				return;
			// Zero is rejected here and for BufferEntries, which also feeds the post-trigger
			// sample count.
			if (uiEveryNCycles == 0) {
				ctx.Error(Strings.CSV_InvalidNCycles);
				return;
			}
			
			uint uiBufferEntries = ReadUInt(ctx, "BufferEntries");
			if (ctx.Failed)
				return;
			if (uiBufferEntries == 0) {
				ctx.Error(Strings.CSV_InvalidBufferEntries);
				return;
			}
			
			uint uiPacketFlags = ReadFlag(ctx, "Flags", typeof(PacketFlags));
			if (ctx.Failed)
				return;
			
			
			record.stPacketName = stRecName.Trim();
			record.stApplicationName = stAppName.Trim();
			record.stTaskName = stTaskName.Trim();
			record.stComment = stComment;
			record.tfTriggerFlags = (TriggerFlags)(int)uiTriggerFlags;
			record.stTriggerVariable = stTriggerVariable.Trim();
			record.stTriggerLevel = stTriggerLevel.Trim();
			record.teTriggerEdge = (TriggerEdge)(byte)uiTriggerEdge;
			if (oStartTime != null)
				record.tmsStatus.ulTraceStartTimeStamp = oStartTime.Value;
			if (oTriggerStartDate != null) {
				// Trigger.Date counts seconds since the Unix epoch in UTC, and one second is
				// 10,000,000 ticks, so 86400 yields exactly one day after the epoch. The long
				// factors keep even uint.MaxValue seconds from overflowing.
				DateTime dtTriggerDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				dtTriggerDate = dtTriggerDate.Add(new TimeSpan(oTriggerStartDate.Value * 1000L * 1000L * 10L)); //seconds to ticks
				record.tmsStatus.dtTriggerStartDate = dtTriggerDate;
			}
			if (oTriggerStartTimeStamp != null)
				record.tmsStatus.ulTriggerTimeStamp = oTriggerStartTimeStamp.Value;
			if (oTriggerState != null)
				record.tmsStatus.tsTriggerState = (TriggerState)(int)oTriggerState.Value;
			record.stCondition = stConditionExpr.Trim();
			record.uiEveryNCycles = uiEveryNCycles;
			record.uiBufferEntries = uiBufferEntries;
			record.pfPacketFlags = (PacketFlags)(int)uiPacketFlags;

			Helper.SetPropertiesAccordingPacketFlags(record);

			// The post-trigger count exists only on ITraceRecord3, and other records fail the
			// load. With HasPrimaryPosition the explicit UpdatesAfterTrigger is used. Otherwise
			// the position percentage of the buffer is rounded up: position 33 with 10 entries
			// gives ceil(3.3) = 4.
			if (record is ITraceRecord3) {
				ITraceRecord3 rec3 = (ITraceRecord3)record;
				if ((record.tfTriggerFlags & TriggerFlags.HasPrimaryPosition) != 0)
					rec3.uiPostTriggerSamples = uiPostTriggerSamples;
				else {
					double dPrecentPostTrigger = uiTriggerPosition / (double)100;
					rec3.uiPostTriggerSamples = (uint)Math.Ceiling(dPrecentPostTrigger * uiBufferEntries);			
				}
			} else
				ctx.Error(Strings.CSV_OnlineManagerTooOld);
		}
		
		/// <summary>
		/// Reads variable blocks numbered 0, 1, 2 and so on until input ends or an EOI token is
		/// next. A block out of sequence fails in ReadString. Config and samples are appended
		/// together, so ms and VariableList stay index-aligned.
		/// </summary>
		static void ReadVariables(CSVParserContext ctx, ITraceRecord record, List<Measurements> ms)
		{
			int idx = 0;
			while (!ctx.EOI && ctx.Peek().Type != CSVToken.EType.EOI) {
				ITraceVariable tv = ReadVariableConfig(ctx, idx);
				if (ctx.Failed)
					return;
				
				Measurements m = ReadVariableMeasurements(ctx, tv, idx);
				if (ctx.Failed)
					return;
				
				ms.Add(m);
				record.VariableList.Add(tv);
				
				++idx;
			}
		}
		
		/// <summary>
		/// Every key carries the prefix "idx.", for example "2.GraphColor" for the third variable.
		/// The name's expression mapping works as for the trigger variable. Class becomes the type
		/// class that decides how samples are parsed, and the double limits are narrowed to float.
		/// </summary>
		static ITraceVariable ReadVariableConfig(CSVParserContext ctx, int idx)
		{
			string pre = idx + ".";
			
			string stVariable = ReadString(ctx, pre + "Variable");
			if (ctx.Failed)
				return null;
			
			string stVarAddrFlags = ReadString(ctx, pre + "Address.AddrFlags");
			if (stVarAddrFlags != null) {
				//when expression we have to map it again
				stVarAddrFlags = stVarAddrFlags.Trim();
				uint uiVarAddrFlags;
				if (uint.TryParse(stVarAddrFlags.Substring(2), NumberStyles.HexNumber, null, out uiVarAddrFlags) &&
				    ((uint)TraceVariableAddressFlags.IsExpression & uiVarAddrFlags) != 0) {
					stVariable = stVariable.Trim();
					ParamLoc pl = PH.FindParamLocByDisplayPath(_iProjectHandle, _gdApplication, stVariable);
					if (pl != null)
						stVariable = pl.ToString(); //stays the same if not valid
				}
			}
			
			SkipKeysStartWith(ctx, pre + "Address");

			uint uiClass = ReadUInt(ctx, pre + "Class");
			if (ctx.Failed)
				return null;
			ReadString(ctx, pre + "Size");
			if (ctx.Failed)
				return null;
			uint uiColor = ReadUInt(ctx, pre + "GraphColor");
			if (ctx.Failed)
				return null;
			uint uiType = ReadUInt(ctx, pre + "GraphType");
			if (ctx.Failed)
				return null;
			uint nMinWarningColor = ReadUInt(ctx, pre + "MinWarningColor");
			if (ctx.Failed)
				return null;
			uint nMaxWarningColor = ReadUInt(ctx, pre + "MaxWarningColor");
			if (ctx.Failed)
				return null;
			double lowerlimit = ReadDouble(ctx, pre + "CriticalLowerLimit");
			if (ctx.Failed)
				return null;
			double upperlimit = ReadDouble(ctx, pre + "CriticalUpperLimit");
			if (ctx.Failed)
				return null;
			bool activateMinWarning = ReadBool(ctx, pre + "ActivateMinWarning");
			if (ctx.Failed)
				return null;
			bool activateMaxWarning = ReadBool(ctx, pre + "ActivateMaxWarning");
			if (ctx.Failed)
				return null;
			uint nYAxis = ReadUInt(ctx, pre + "YAxis");
			if (ctx.Failed)
				return null;
			
			ITraceVariable2 tv = APEnvironment.CreateTraceVariable();
			tv.stVariableName = stVariable.Trim();
			tv.nGraphColor = (int)uiColor;
			tv.nGraphType = (int)uiType;
			tv.nMinColor = (int)nMinWarningColor;
			tv.nMaxColor = (int)nMaxWarningColor;
			tv.fMinWarningArea = (float)lowerlimit;
			tv.fMaxWarningArea = (float)upperlimit;
			tv.bActivateMinWarning = activateMinWarning;
			tv.bActivateMaxWarning = activateMaxWarning;
			tv.nYAxis = (int)nYAxis;
			tv.tmiVariableInfo.tcTypeClass = (TypeClass)uiClass;
			
			return tv;
		}
		
		static Measurements ReadVariableMeasurements(CSVParserContext ctx, ITraceVariable tv, int idx)
		{
			// Data rows follow the "idx.Data" line and are recognised by an empty first field, for
			// example ";120;3.5". The loop stops at the first line whose first field is not empty.
			ReadString(ctx, idx + ".Data");
			if (ctx.Failed)
				return null;
			
			List<uint> times = new List<uint>();
			List<object> values = new List<object>();
			while (!ctx.EOI && ctx.Peek().Type == CSVToken.EType.VAL && ctx.Peek().Value == "") {
				Pair<uint, object> d = ReadMasurement(ctx, tv.tmiVariableInfo.tcTypeClass);
				if (ctx.Failed)
					return null;
				times.Add(d.first);
				values.Add(d.second);
			}

			Measurements ms = new Measurements();
			ms.timestamps = new uint[times.Count];
			times.CopyTo(ms.timestamps);
			ms.values = new object[values.Count];
			values.CopyTo(ms.values);
			return ms;
		}
		
		/// <summary>
		/// Accepts only lines of exactly three fields with an empty first one. The second field is
		/// an invariant-culture unsigned timestamp, and the third is parsed by
		/// TraceSample.ParseValue against the variable's CLR type. Every failure sets an error and
		/// returns (0, null).
		/// </summary>
		static Pair<uint, object> ReadMasurement(CSVParserContext ctx, TypeClass tc)
		{
			//we are here when the first leading fields are empty elements, bail when the structure doesnt match
			IList<string> lst = ReadLine(ctx);
			if (lst.Count != 3 || lst[0] != "") {
				ctx.Error(Strings.CSV_InvalidVariableData);
				return PairH.Create<uint, object>(0, null);
			}
			
			uint t;
			if (!uint.TryParse(lst[1].Trim(), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out t)) {
				ctx.Error(Strings.CSV_InvalidTimestamp);
				return PairH.Create<uint, object>(0, null);
			}
			
			Type tt = TypeFromTypeClass(tc);
			if (tt == null) {
				ctx.Error(Strings.CSV_InvalidTypeClass);
				return PairH.Create<uint, object>(0, null);
			}
			
			object v = TraceSample.ParseValue(lst[2].Trim(), tt);
			if (v == null) {
				ctx.Error(Strings.CSV_InvalidMeasurement);
				return PairH.Create<uint, object>(0, null);
			}
			
			return PairH.Create<uint, object>(t, v);
		}
		
		
		/// <summary>
		/// Enums are read as short, the time, date and time-of-day classes as uint, and LTIME as
		/// ulong; any other class returns null, which ReadMasurement turns into an error.
		/// </summary>
		static Type TypeFromTypeClass(TypeClass tc)
		{
			switch (tc) {
				case TypeClass.TYPE_CLASS_BOOL: return typeof(bool);
				case TypeClass.TYPE_CLASS_SINT: return typeof(sbyte);
				case TypeClass.TYPE_CLASS_INT: case TypeClass.TYPE_CLASS_ENUM: return typeof(short);
				case TypeClass.TYPE_CLASS_DINT: return typeof(int);
				case TypeClass.TYPE_CLASS_LINT: return typeof(long);
				case TypeClass.TYPE_CLASS_USINT: case TypeClass.TYPE_CLASS_BYTE: return typeof(byte);
				case TypeClass.TYPE_CLASS_UINT: case TypeClass.TYPE_CLASS_WORD: return typeof(ushort);
				case TypeClass.TYPE_CLASS_UDINT: case TypeClass.TYPE_CLASS_DWORD: case TypeClass.TYPE_CLASS_TIME: case TypeClass.TYPE_CLASS_DATE: case TypeClass.TYPE_CLASS_DATEANDTIME: case TypeClass.TYPE_CLASS_TOD: return typeof(uint);
				case TypeClass.TYPE_CLASS_ULINT: case TypeClass.TYPE_CLASS_LTIME: return typeof(ulong);
				case TypeClass.TYPE_CLASS_REAL: return typeof(float);
				case TypeClass.TYPE_CLASS_LREAL: return typeof(double);
				default: return null;
			}
		}
		
		/// <summary>
		/// The lengths must match and each trimmed field must equal its value; the expected values
		/// themselves are not trimmed.
		/// </summary>
		static bool LineEqualsTr(IList<string> line, params string[] values)
		{
			if (line.Count != values.Length)
				return false;
			for (int i = 0; i != line.Count; ++i) {
				if (line[i].Trim() != values[i])
					return false;
			}
			return true;
		}
		
		static uint ReadFlag(CSVParserContext ctx, string stKey, Type enumType)
		{
			uint r = ReadUInt(ctx, stKey);
			if (ctx.Failed)
				return 0;
			if (!FlagDefined(enumType, r)) {
				ctx.Error(string.Format(Strings.CSV_InvalidFlag_3, enumType, stKey, r));
				return 0;
			}
			return r;
		}
		
		/// <summary>
		/// Returns null when the key is absent. A present value that fails parsing or FlagDefined
		/// sets an error and returns 0, so callers check ctx.Failed before using a non-null result.
		/// </summary>
		static uint? ReadFlagOpt(CSVParserContext ctx, string stKey, Type enumType)
		{
			uint? r = ReadUIntOpt(ctx, stKey);
			if (r == null || ctx.Failed)
				return null;
			if (!FlagDefined(enumType, (uint)r)) {
				ctx.Error(string.Format(Strings.CSV_InvalidFlag_3, enumType, stKey, r.Value));
				return 0;
			}
			return r;
		}
		
		/// <summary>
		/// ORs all enum members into a mask and accepts a value only if all its bits lie in that
		/// mask; zero passes only when the enum has a zero member. Example: members 1, 2 and 4 give
		/// mask 7, so 5 passes and 8 fails.
		/// </summary>
		static bool FlagDefined(Type enumType, ulong ulVal)
		{
			ulong ulDef = 0;
			bool zeroDef = false;
			foreach (object e in Enum.GetValues(enumType)) {
				ulong ulEnum = Convert.ToUInt64(e);
				ulDef |= ulEnum;
				zeroDef = zeroDef || (ulEnum == 0);
			}
			return ((ulVal & ulDef) == ulVal) && (zeroDef || ulVal != 0);
		}
		
		/// <summary>
		/// Integer style with the invariant culture allows surrounding whitespace but no thousands
		/// separators or hex; the error names the key and the raw text.
		/// </summary>
		static uint ReadUInt(CSVParserContext ctx, string stKey)
		{
			uint r = 0;
			string s = ReadString(ctx, stKey);
			if (ctx.Failed)
				return 0;
			if (!uint.TryParse(s, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out r)) {
				ctx.Error(string.Format(Strings.CSV_InvalidUInt_2, stKey, s));
				return 0;
			}
			return r;
		}
		
		static uint? ReadUIntOpt(CSVParserContext ctx, string stKey)
		{
			uint r = 0;
			string s = ReadStringOpt(ctx, stKey);
			if (s == null)
				return null;
			if (!uint.TryParse(s, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out r)) {
				ctx.Error(string.Format(Strings.CSV_InvalidUInt_2, stKey, s));
				return 0;
			}
			return r;
		}
		
		static ulong? ReadULongOpt(CSVParserContext ctx, string stKey)
		{
			ulong r = 0;
			string s = ReadStringOpt(ctx, stKey);
			if (s == null)
				return null;
			if (!ulong.TryParse(s, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out r)) {
				ctx.Error(string.Format(Strings.CSV_InvalidULong_2, stKey, s));
				return 0;
			}
			return r;
		}
		
		static uint ReadUIntHex(CSVParserContext ctx, string stKey)
		{
			uint r = 0;
			string s = ReadString(ctx, stKey);
			if (ctx.Failed)
				return 0;
			string t = s.Trim();
			if (!t.StartsWith("0x") && !t.StartsWith("0X")) {
				ctx.Error(string.Format(Strings.CSV_InvalidHex_2, stKey, s));
				return 0;
			}
			if (!uint.TryParse(t.Substring(2), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out r)) {
				ctx.Error(string.Format(Strings.CSV_InvalidHex_2, stKey, s));
				return 0;
			}
			return r;
		}
		
		static bool ReadBool(CSVParserContext ctx, string stKey)
		{
			uint r = 0;
			string s = ReadString(ctx, stKey);
			if (ctx.Failed)
				return false;
			if (!uint.TryParse(s, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out r) || (r != 0 && r != 1)) {
				ctx.Error(string.Format(Strings.CSV_InvalidBool_2, stKey, s));
				return false;
			}
			return r == 1;
		}
		
		/// <summary>
		/// Invariant Float style: '.' is the decimal separator, exponents such as "1e3" parse, and
		/// "1,5" fails.
		/// </summary>
		static double ReadDouble(CSVParserContext ctx, string stKey)
		{
			double r = 0.0;
			string s = ReadString(ctx, stKey);
			if (ctx.Failed)
				return 0.0;
			if (!double.TryParse(s, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out r)) {
				ctx.Error(string.Format(Strings.CSV_InvalidDouble_2, stKey, s));
				return 0.0;
			}
			return r;
		}
		
		/// <summary>
		/// Consumes whole lines while the untrimmed first field of the next line starts with the
		/// prefix. It stops at the first other line, or at the end, without consuming it.
		/// </summary>
		static void SkipKeysStartWith(CSVParserContext ctx, string stPrefix)
		{
			while (!ctx.EOI && ctx.Peek().Type == CSVToken.EType.VAL && ctx.Peek().Value.StartsWith(stPrefix))
				ReadLine(ctx);
		}
			
		
		static string ReadComment(CSVParserContext ctx)
		{
			return ReadString(ctx, "Comment");
		}
		
		/// <summary>
		/// Only peeks: if the next token is not this key, nothing is consumed and null is returned,
		/// so the following required key can still be read.
		/// </summary>
		static string ReadStringOpt(CSVParserContext ctx, string stKey)
		{
			if (ctx.EOI)
				return null;
			CSVToken t = ctx.Peek();
			if (t.Type != CSVToken.EType.VAL || t.Value.Trim() != stKey)
				return null;
			return ReadString(ctx, stKey);
		}
		
		/// <summary>
		/// Consumes a line of exactly "key;value" plus its line end and returns the value
		/// untrimmed. On a mismatch the tokens already read stay consumed, an error is set and null
		/// is returned.
		/// </summary>
		static string ReadString(CSVParserContext ctx, string stKey)
		{
			if (ctx.EOI) {
				ctx.Error(string.Format(Strings.CSV_UnexpectedEOI_1, stKey));
				return null;
			}
			CSVToken t = ctx.Read();
			if (t.Type != CSVToken.EType.VAL || t.Value.Trim() != stKey) {
				ctx.Error(string.Format(Strings.CSV_UnexpectedInputExpectedKey_1, stKey));
				return null;
			}
			if (ctx.EOI) {
				ctx.Error(string.Format(Strings.CSV_UnexpectedEOI_1, stKey));
				return null;
			}
			CSVToken t2 = ctx.Read();
			if (t2.Type != CSVToken.EType.VAL) {
				ctx.Error(string.Format(Strings.CSV_UnexpectedInputExpectedValue_1, stKey));
				return null;
			}
			
			//if there is another field we have to bail with an error, since this key/value structure is not for us
			if (!ctx.EOI && ctx.Read().Type == CSVToken.EType.VAL) { //advance, since the structure is in fact correct
				ctx.Error(string.Format(Strings.CSV_UnexpectedInputExpectedEOL_1, stKey));
				return null;
			}
			
			return t2.Value;
		}
		
		/// <summary>
		/// Collects fields up to the next non-value token and consumes that token too, normally the
		/// line end, so the next read starts on the following line. An empty line gives an empty
		/// list.
		/// </summary>
		static IList<string> ReadLine(CSVParserContext ctx)
		{
			List<string> lst = new List<string>();
			while (!ctx.EOI && ctx.Peek().Type == CSVToken.EType.VAL)
				lst.Add(ctx.Read().Value);
			if (!ctx.EOI)
				ctx.Read();
			return lst;
		}
		
		//top level global context, known to every method
		//not beautiful, but we only need it for the loading and the flag mapping
		
		private static int _iProjectHandle;
		private static Guid _gdApplication;
	}
	
	/// <summary>
	/// Buffers one token of lookahead: the constructor and every Read pull the next token, so EOI
	/// is true only when the source is exhausted and its last token consumed. It counts consumed
	/// EOL tokens for error line numbers and keeps only the latest error.
	/// </summary>
	internal class CSVParserContext
	{
		public CSVParserContext(IEnumerable<CSVToken> e)
		{
			m_e = e.GetEnumerator();
			m_peekFifo = new List<CSVToken>();
			m_stErrorMsg = null;
			m_iLine = 0;
			Advance();
		}
		
		private void Advance()
		{
			if (m_e.MoveNext())
				m_peekFifo.Add(m_e.Current);
		}
		
		public bool EOI { get { return m_peekFifo.Count == 0; } }
		
		public CSVToken Read()
		{
			CSVToken t = Peek();
			if (t.Type == CSVToken.EType.EOL)
				++m_iLine;
			m_peekFifo.RemoveAt(0);
			Advance();
			return t;
		}
		
		public CSVToken Peek()
		{
			if (EOI)
				throw new InvalidOperationException();
			return m_peekFifo[0];
		}
		
		public bool Failed { get { return m_stErrorMsg != null; } }
		
		public void Error(string stErrorMsg)
		{
			if (stErrorMsg != null)
				m_stErrorMsg = string.Format(Strings.CSV_ErrorMsg_2, m_iLine + 1, stErrorMsg);
		}
		
		public string ErrorMsg { get { return m_stErrorMsg; } }
		
		
		IEnumerator<CSVToken> m_e;
		List<CSVToken> m_peekFifo;
		string m_stErrorMsg;
		int m_iLine;
	}
	
	
	/// <summary>
	/// Exposes the reader's text as chars and disposes both the reader and the file stream. Each
	/// enumeration restarts from the beginning: a seekable stream is rewound, while a non-seekable
	/// one already read throws.
	/// </summary>
	internal class EnumFromStream : IEnumerable<char>, IDisposable
	{
		public EnumFromStream(StreamReader sr, AuthFileStream afs)
		{
			if (sr == null || afs == null)
				throw new ArgumentNullException("EnumFromStreamTextReader");
			m_sr = sr;
			m_afs = afs;
		}

		public void Dispose()
		{
			m_afs.Dispose();
			m_sr.Dispose();
		}
		
		public IEnumerator<char> GetEnumerator()
		{
			if (m_sr.BaseStream.Position != 0)
				if (m_sr.BaseStream.CanSeek)
					m_sr.BaseStream.Position = 0;
				else
					throw new InvalidOperationException("The stream cannot be reset");
			
			int i = m_sr.Read();
			while (i != -1) {
				yield return (char)i;
				i = m_sr.Read();
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		
		StreamReader m_sr;
		AuthFileStream m_afs;
	}
}
