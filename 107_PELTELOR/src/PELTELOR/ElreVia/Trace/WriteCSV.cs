/*
 * Writes a trace packet configuration to a StreamWriter as "key; value" text lines. SaveConfig
 * writes the header keys, then the trigger and the condition, then the packet settings, and then
 * one block per enabled signal. Every variable description goes through WriteVariable, which
 * handles three cases: an empty name, a parameter location parsed by ParamLoc, or a symbolic name
 * whose type comes from the detType delegate. Problems do not throw; their messages are collected
 * in a StringBuilder and returned as one string, which is empty when nothing went wrong. The two
 * public entry points differ only in the address-flags string they pass and in whether recorded
 * sample values follow each signal.
 */
using System;
using System.Text;
using System.IO;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Trace.Configuration.Common;

namespace PELTELOR.ElreVia.Trace
{
	static class WriteCSV
	{
		/// <summary>
		/// Passes a fixed flags string that is written as AddrFlags for symbolic variables and as
		/// ByteOffset for parameter variables; no sample values are written.
		/// </summary>
		public static string SaveSymbolicConfig(StreamWriter sw,
			string stApplicationName, string stPacketName,
			TraceRec tr, DetermineTypeT detType) 
		{
			return SaveConfig(sw, stApplicationName, stPacketName, tr,
				detType, "0x00000101", false);
		}

		public static string SaveDummyConfigWithValues(StreamWriter sw,
			string stApplicationName, string stPacketName,
			TraceRec tr, DetermineTypeT detType)
		{	//write config with invalid addresses and the recorded values
			return SaveConfig(sw, stApplicationName, stPacketName, tr,
				detType, "0x00000000", true);
		}

		/// <summary>
		/// The cast drops the fraction toward zero, so -3.7 is written as "-3".
		/// </summary>
		private static string SignedIntValueToString (double v) 
		{
			return ((Int64)v).ToString (System.Globalization.NumberFormatInfo.InvariantInfo);
		}
		private static string UnsignedIntValueToString (double v) 
		{
			return ((UInt64)v).ToString (System.Globalization.NumberFormatInfo.InvariantInfo);
		}
		private static string FloatValueToString (double v) 
		{
			// The "R" round-trip format keeps enough digits for the text to parse back to the same
			// double.
			return v.ToString ("R", System.Globalization.NumberFormatInfo.InvariantInfo);
		}

		static string SaveConfig(StreamWriter sw, 
			string stApplicationName, string stPacketName,
			TraceRec tr, DetermineTypeT detType,
			string stAddressFlags, bool bWriteValues) 
		{
			StringBuilder sbError = new StringBuilder ();

			WriteLine (sw, "[key]", "[value]");
			WriteLine (sw, "Version", "0x03050000");
			WriteLine (sw, "Name", stPacketName);

			WriteLine(sw, "ApplicationName", stApplicationName);
			WriteLine(sw, "ApplicationDataGuid", Guid.Empty.ToString("D", System.Globalization.NumberFormatInfo.InvariantInfo));

			WriteLine(sw, "IecTaskName", tr.TaskName);
			ITraceMgrPacket3 p = tr.Record;
			WriteLine (sw, "Comment", p.stComment);

			WriteTrigger (sw, tr, detType, stAddressFlags, sbError);
			WriteCondition (sw, tr, detType, stAddressFlags, sbError);

			WriteLine(sw, "EveryNCycles", UintToDecStr(p.uiEveryNCycles));
			WriteLine(sw, "BufferEntries", UintToDecStr(p.uiBufferEntries));
			WriteLine(sw, "Flags", UintToDecStr ((uint)Helper.GetPacketFlags(tr)));

			// Counts only enabled signals, so the indices stay dense: with A enabled, B disabled
			// and C enabled, A gets keys "0.*" and C gets keys "1.*".
			uint uiSignal = 0;
			foreach (TraceSignal ts in tr.Signals) {
				if (Utils.IsEnabled (ts.Variable)) {
					WriteSignal (sw, uiSignal, ts, detType, stAddressFlags, bWriteValues, sbError);
					uiSignal++;
				}
			}
			return sbError.ToString ();
		}

		static void WriteSignal(StreamWriter sw, uint uidx, TraceSignal ts, 
			DetermineTypeT detType, string stAddressFlags,
			bool bWriteValues, StringBuilder sbError)
		{
			string p = UintToDecStr(uidx);
			
			// A null result means the name is symbolic and is written directly; for a parameter,
			// WriteVariable writes the visible name itself once its checks pass.
			ParamLoc pr = ParamLoc.Parse (ts.VariableName);
			if (pr == null) {
				WriteLine (sw, p + ".Variable", ts.VariableName);
			}
			string st = WriteVariable(sw, p, p + ".Address", ts.VariableName,
				detType, stAddressFlags, pr, false);
			// WriteVariable returns "" on success; any other text is an error message, which is
			// inserted into the localized format string.
			if (st != "") {
				sbError.AppendFormat (Strings.Err_In_Trace_Var_1, st);
			}

			WriteLine(sw, p + ".GraphColor", (uint)ts.nGraphColor);
			WriteLine(sw, p + ".GraphType", (uint)ts.nGraphType);
			WriteLine(sw, p + ".MinWarningColor", (uint)ts.nMinColor);
			WriteLine(sw, p + ".MaxWarningColor", (uint)ts.nMaxColor);
			WriteLine(sw, p + ".CriticalLowerLimit", FloatToDecStr(ts.fMinWarningArea));
			WriteLine(sw, p + ".CriticalUpperLimit", FloatToDecStr(ts.fMaxWarningArea));
			WriteLine(sw, p + ".ActivateMinWarning", BoolTo10(ts.bActivateMinWarning));
			WriteLine(sw, p + ".ActivateMaxWarning", BoolTo10(ts.bActivateMaxWarning));
			// YAxis and Data are written as fixed placeholders; any sample values follow as
			// separate lines.
			WriteLine(sw, p + ".YAxis", "0");
			WriteLine(sw, p + ".Data", "");
			if (bWriteValues) {
				WriteSignalValues(sw, ts, detType);
			}
		}

		static void WriteSignalValues(StreamWriter sw, TraceSignal ts, DetermineTypeT detType)
		{	//write recorded values into ascii file, type is the most general
			//integer type or LReal, format is decimal (as opposed to hexadecimal)
			Pair<IType, string> pair = detType (ts.VariableName);
			Func<double, string> conv;
			// A missing type or a non-integer type is written as a round-trip double, a signed
			// integer type through Int64, and any other integer type through UInt64.
			if (pair.first == null || !APEnvironment.LanguageModelMgr.TypeInfo.IsInteger (pair.first.Class)) {
				conv = FloatValueToString;
			} else if (APEnvironment.LanguageModelMgr.TypeInfo.IsSigned(pair.first.Class)){
				conv = SignedIntValueToString;
			} else {
				conv = UnsignedIntValueToString;
			}

			foreach (TraceSample s in ts.Buffer.Samples) {
			
				// Each sample line has "; " plus the timestamp as its key, so a line reads like ";
				// 1234; 5".
				WriteLine(sw, "; " + UintToDecStr ((uint)s.TimeStamp),
					conv(s.Value));
			}

		}

		static void WriteTrigger(StreamWriter sw, TraceRec tr,
			DetermineTypeT detType, string stAddressFlags,
			StringBuilder sbError)
		{

			TriggerFlags tf = Helper.GetTriggerFlags (tr);
			WriteLine (sw, "Trigger.Flags", (uint)tf);

			// Edge, position, post-trigger count, variable and level are written only when the
			// Activated flag is set; otherwise only Trigger.Flags appears.
			if ((tf & TriggerFlags.Activated) != 0) {
				WriteLine(sw, "Trigger.Edge", (uint)tr.TriggerEdge);
				WriteLine(sw, "Trigger.Position", 0);
				WriteLine(sw, "Trigger.UpdatesAfterTrigger", 
					tr.Record.uiPostTriggerSamples);

				ParamLoc pr = ParamLoc.Parse (tr.TriggerVariable);
				if (pr == null) {
					WriteLine (sw, "Trigger.Variable.Name", tr.TriggerVariable);
				}

				// With bTriggerVar set to true, the parameter branch writes the name under
				// "Trigger.Variable.Name" instead of "Trigger.Variable.Variable".
				string st = WriteVariable(sw, "Trigger.Variable", 
					"Trigger.Variable", tr.TriggerVariable,
					detType, stAddressFlags, pr, true);
				if (st != "") {
					sbError.AppendFormat (Strings.Err_In_Trigger_Var_1, st);
				}

				WriteLine(sw, "Trigger.Level", tr.TriggerLevel);
			}

		}

		static void WriteCondition(StreamWriter sw, TraceRec tr,
			DetermineTypeT detType, string stAddressFlags, StringBuilder sbError)
		{
			WriteLine(sw, "Condition.Name", tr.Condition);

			// This overload passes no ParamLoc, so the condition is always resolved symbolically,
			// or treated as empty.
			string st = WriteVariable(sw, "Condition", 
				"Condition", tr.Condition,
				detType, stAddressFlags);
			if (st != "") {
				sbError.AppendFormat (Strings.Err_In_Condition_Var_1, st);
			}
		}

		static string WriteVariable(StreamWriter sw,
			string stVarPrefix, string stAddrPrefix, string stName,
			DetermineTypeT detType, string stAddressFlags)
		{
			return WriteVariable (sw, stVarPrefix, stAddrPrefix, stName,
				detType, stAddressFlags, null, false);
		}

		static string WriteVariable(StreamWriter sw,
			string stVarPrefix, string stAddrPrefix, string stName,
			DetermineTypeT detType, string stAddressFlags,
			ParamLoc pr, bool bTriggerVar)
		{
			// A blank or whitespace-only name gets zeroed AddrFlags, Class and Size and counts as
			// success.
			if (stName.Trim () == "") {
				WriteLine(sw, stAddrPrefix + ".AddrFlags", "0x00000000");
				WriteLine(sw, stVarPrefix + ".Class", 0);
				WriteLine(sw, stVarPrefix + ".Size", 0);
				return "";	
			}

			// If the parameter is not found or its type is not a trace type, the error is returned
			// before any line is written for this variable. An enumeration is checked through its
			// base type.
			if (pr != null) {
				ParamInst inst = PH.FindParameter (pr);
				if (inst == null) {
					return Strings.NotATraceVariable;
				}
				string stType = inst.Element.GetTypeString ();
				if (inst.Element.IsEnumeration) {
					stType = inst.Element.BaseType;
				}
				ICompiledType ie = Helper.ParseType (stType);
				if (!Helper.IsTraceType (ie.Class)) {
					return Strings.NotATraceVariable;
				}

				string st1 = PH.VisibleName (inst, false, false);
				if (bTriggerVar) {
					WriteLine (sw, "Trigger.Variable.Name", st1);
				} else {
					WriteLine (sw, stVarPrefix + ".Variable", st1);
				}

				// Formats to eight hex digits, giving "0x00000002"; for parameters, the caller's
				// flags string goes into ByteOffset instead.
				string stParamAddrFlags = String.Format("0x{0:X8}", 2);
				WriteLine(sw, stAddrPrefix + ".AddrFlags", stParamAddrFlags);
				WriteLine(sw, stAddrPrefix + ".ParameterID", pr.ParameterId);
				WriteLine(sw, stAddrPrefix + ".ModuleType", inst.ModuleType);
				WriteLine(sw, stAddrPrefix + ".Instance", inst.Instance);
				WriteLine(sw, stAddrPrefix + ".ByteOffset", stAddressFlags);

				WriteLine(sw, stVarPrefix + ".Class",
					(uint)ie.Class);
				WriteLine(sw, stVarPrefix + ".Size",
					Helper.GetTypeSize (ie));

				return "";

			}

			//symbolic
			Pair<IType, string> pair = detType (stName);
			// When the delegate finds no type, its second element is the error text.
			if (pair.first == null)
				return pair.second;

			WriteLine(sw, stAddrPrefix + ".AddrFlags", stAddressFlags);
			WriteLine(sw, stVarPrefix + ".Class",
				(uint)(pair.first.Class));
			WriteLine(sw, stVarPrefix + ".Size",
				Helper.GetTypeSize (pair.first));

			return "";
		}
		
		static string UintToDecStr(uint ui)
		{
			return ui.ToString (System.Globalization.NumberFormatInfo.InvariantInfo);
		}
		static string FloatToDecStr(float f)
		{
			return f.ToString ("R", System.Globalization.NumberFormatInfo.InvariantInfo);
		}
		static string BoolTo10(bool b)
		{
			return b ? "1" : "0";
		}

		static void WriteLine(StreamWriter sw, string stKey, uint uiValue)
		{
			WriteLine(sw, stKey, UintToDecStr(uiValue));
		}

		static void WriteLine(StreamWriter sw, string stKey, string stValue)
		{
			// Every line ends in CRLF whatever the platform, with the key and the value separated
			// by "; ".
			sw.Write("{0}; {1}\r\n", stKey, stValue);
		}


	}
}
