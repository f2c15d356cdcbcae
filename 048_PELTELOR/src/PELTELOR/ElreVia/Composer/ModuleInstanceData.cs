/*
 * Holds the data model of a module instance: parameter values, I/O mappings and instance
 * references keyed by declaration id. It also defines the I/O connection kinds, each reporting its
 * ConnectionType, a Display text and a Serialize string, most with a static Parse. Further types
 * carry embedded visualization info and top-level info, the latter kept in a module data
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	[DebuggerDisplay("{VarPath} <- {Value}")]
	class ParamValue: IParamValue
	{
		/// <summary>
		/// Stores the declaration id and literal as given, without validation.
		/// </summary>
		public ParamValue(string stDeclId, string stLiteral)
		{
			m_stDeclId = stDeclId;
			m_stLiteral = stLiteral;
		}
		
		public string DeclId {
			get {
				return m_stDeclId;
			}
		}
		
		public string Value {
			get {
				return m_stLiteral;
			}
		}
		
		string m_stDeclId;
		string m_stLiteral;
	}
	
	[DebuggerDisplay("{VarPath} <-> {Connection.Display()}")]
	class IoMapping: IIoMapping
	{
		public IoMapping(string stDeclId, IIoConnection target)
		{
			m_stDeclId = stDeclId;
			m_target = target;
		}
		
		public string DeclId {
			get {
				return m_stDeclId;
			}
		}
		
		public IIoConnection Connection {
			get {
				return m_target;
			}
		}
		
		string m_stDeclId;
		IIoConnection m_target;
	}
	
	/// <summary>
	/// Differs from IoMapping only by its type, as InstRefAutoMapping does from ModuleInstRef.
	/// </summary>
	class IoAutoMapping: IoMapping, IIoMapping
	{
		public IoAutoMapping(string stDeclId, IIoConnection target)
			: base(stDeclId, target)
		{}
	}
	
	[DebuggerDisplay("InstRef {VarPath}: {ListH.ToStr(m_instances)}")]
	class ModuleInstRef: IModuleInstRef
	{
		public ModuleInstRef()
		{}
		
		public ModuleInstRef(string stDeclId, IEnumerable<string> instances)
		{
			m_stDeclId = stDeclId;
			m_instances = ListH.Create(instances);
		}
		
		public string DeclId {
			get {
				return m_stDeclId;
			}
		}
		
		public IList<string> Instances {
			get {
				return m_instances.AsReadOnly();
			}
		}
		
		string m_stDeclId;
		List<string> m_instances;
	}
	
	class InstRefAutoMapping: ModuleInstRef, IModuleInstRef
	{
		public InstRefAutoMapping(string stDeclId, IEnumerable<string> instances)
			: base(stDeclId, instances)
		{}
	}
	
	[DebuggerDisplay("{Display()}")]
	class IoVoidConnection: IIoVoidConnection
	{
		public EIoConnectionType ConnectionType {
			get {
				return EIoConnectionType.Void;
			}
		}
		
		public string Display()
		{
			return Strings.MI_IoVoid_Display;
		}
		
		/// <summary>
		/// Void and Missing both serialize to an empty string, so they differ only by
		/// ConnectionType and display text.
		/// </summary>
		public string Serialize()
		{
			return "";
		}
	}
	
	[DebuggerDisplay("{Display()}")]
	class IoMissingConnection: IIoMissingConnection
	{
		public EIoConnectionType ConnectionType {
			get {
				return EIoConnectionType.Missing;
			}
		}
		
		public string Display()
		{
			return Strings.MI_IoMissing_Display;
		}
		
		public string Serialize()
		{
			return "";
		}
	}
	
	[DebuggerDisplay("{Display()}")]
	class IoChannel: IIoChannel
	{
		public IoChannel(ParamLoc loc)
		{
			m_loc = loc;
		}
		
		public ParamLoc Locator {
			get {
				return m_loc;
			}
		}
		
		/// <summary>
		/// The channel properties all read through to the stored ParamLoc.
		/// </summary>
		public string DevicePath {
			get {
				return m_loc.DevicePath.ToString();
			}
		}
		
		public int? ConnectorId {
			get {
				return m_loc.ConnectorId;
			}
		}
		
		public uint ParamId {
			get {
				return m_loc.ParameterId;
			}
		}
		
		public string SubElemIdPath {
			get {
				return m_loc.SubElemPath.ToString();
			}
		}
		
		public string VisibleElemPath {
			get {
				return m_loc.VisibleParamName;
			}
		}
		
		public EIoConnectionType ConnectionType {
			get {
				return EIoConnectionType.Channel;
			}
		}
		
		public string Display()
		{
			// Display joins the device path and visible parameter name with a dot; Serialize and
			// Parse go through ParamLoc.ToString and ParamLoc.Parse instead.
			return DevicePath + "." + VisibleElemPath;
		}
		
		public string Serialize()
		{
			return m_loc.ToString();
		}
		
		public static IoChannel Parse(string stValue)
		{
			return new IoChannel(ParamLoc.Parse(stValue));
		}
		
		ParamLoc m_loc;
	}
	
	[DebuggerDisplay("{Display()}")]
	class IoExpression: IIoExpression
	{
		public IoExpression(string stExpr)
		{
			m_stExpr = stExpr;
		}
		
		public EIoConnectionType ConnectionType {
			get {
				return EIoConnectionType.Expression;
			}
		}
		
		public string Display()
		{
			return Serialize();
		}
		
		public string Serialize()
		{
			return m_stExpr;
		}
		
		public static IoExpression Parse(string stValue)
		{
			return new IoExpression(stValue);
		}
		
		string m_stExpr;
	}
	
	[DebuggerDisplay("{Display()}")]
	class IoDirectConnection: IIoDirectConnection
	{
		public IoDirectConnection(DPath pathOtherInstance, string stOtherIoId)
		{
			m_pathOtherInstance = pathOtherInstance;
			m_stOtherIoId = stOtherIoId;
		}
		
		public EIoConnectionType ConnectionType {
			get {
				return EIoConnectionType.Direct;
			}
		}
		
		public string Display()
		{
			return Serialize();
		}
		
		public string Serialize()
		{
			// An instance path a/b with I/O id Out serializes as "a/b:Out".
			return OtherInstancePath + ":" + OtherIoId;
		}
		
		public string OtherInstancePath {
			get {
				return m_pathOtherInstance.ToString("/");
			}
		}
		
		public string OtherIoId {
			get {
				return m_stOtherIoId;
			}
		}
		
		public static IoDirectConnection Parse(string stValue)
		{
			// Parse needs exactly one colon: "a/b:Out:x" or a text without a colon throws
			// FormatException.
			var parts = stValue.Split(new char[] { ':' }, StringSplitOptions.None);
			if (parts.Length != 2) {
				throw new FormatException("Invalid IoDirectConnection");
			}
			return new IoDirectConnection(new DPath(parts[0], '/'), parts[1]);
		}
		
		DPath m_pathOtherInstance;
		string m_stOtherIoId;
	}
	
	[DebuggerDisplay("{Display()}")]
	class IoUnsupportedConnection: IIoUnsupportedConnection
	{
		/// <summary>
		/// The raw text is kept so Serialize returns it unchanged.
		/// </summary>
		public IoUnsupportedConnection(string stValue)
		{
			m_stValue = stValue;
		}
		
		public EIoConnectionType ConnectionType {
			get {
				return EIoConnectionType.Unsupported;
			}
		}
		
		public string Display()
		{
			return Serialize();
		}
		
		public string Serialize()
		{
			return m_stValue;
		}
		
		public static IoUnsupportedConnection Parse(string stValue)
		{
			return new IoUnsupportedConnection(stValue);
		}
		
		string m_stValue;
	}
	
	[DebuggerDisplay("LinkId {LinkId} Target '{}' VisuName {VisuName}")]
	class EmbeddedVisuInfoObject: GenericObject2, IEmbeddedVisuInfo
	{
		public EmbeddedVisuInfoObject(uint uiId, string stTarget, string stVisuName)
		{
			// A null target or name is rejected and so is an empty visu name, but an empty target
			// is allowed.
			if (stTarget == null || stVisuName == null) throw new ArgumentNullException("stTarget or stVisuName");
			if (stVisuName == "") throw new ArgumentException("stVisuName");
			m_uiId = uiId;
			m_stTarget = stTarget;
			m_stVisuName = stVisuName;
		}
		
		public uint LinkId {
			get {
				return m_uiId;
			}
		}
		
		public string Target {
			get {
				return m_stTarget;
			}
		}
		
		public string VisuName {
			get {
				return m_stVisuName;
			}
		}
		
		uint m_uiId;
		string m_stTarget;
		string m_stVisuName;
	}
	
	[DebuggerDisplay("TLI Home: {HomeLocation}")]
	class ToplevelInfo: IModuleInstanceToplevelInfoW
	{
		public ToplevelInfo(IModuleDataDictW dict)
		{
			// Reads and writes go straight to this dictionary, using "HomeLocation" and the task
			// enum names as keys.
			m_dict = dict;
		}
		
		public string HomeLocation {
			get {
				// A missing home location reads as null, a missing task name as "".
				return DataH.ItemValDef<string>(m_dict.Get("HomeLocation"), null);
			}
		}
		
		public string GetTaskName(EStandardTask task)
		{
			return DataH.ItemValDef<string>(m_dict.Get(task.ToString()), "");
		}
		
		public void SetHomeLocation(string st)
		{
			// Null removes the entry, while "" is stored as an empty item.
			if (st == null) {
				m_dict.Remove("HomeLocation");
				return;
			}
			m_dict.Set("HomeLocation", new DataItem(st));
		}
		
		public void SetTaskName(EStandardTask task, string st)
		{
			// For task names "" removes the entry; null reaches DataItem, which throws
			// ArgumentNullException.
			if (st == "") {
				m_dict.Remove(task.ToString());
				return;
			}
			m_dict.Set(task.ToString(), new DataItem(st));
		}
		
		IModuleDataDictW m_dict;
	}
	
	[DebuggerDisplay("LinkId {LinkId} Target '{}' VisuName {VisuName}")]
	class EmbeddedVisuInfo: IEmbeddedVisuInfo
	{
		public EmbeddedVisuInfo(uint uiId, string stTarget, string stVisuName)
		{
			if (stTarget == null || stVisuName == null) throw new ArgumentNullException("stTarget or stVisuName");
			if (stVisuName == "") throw new ArgumentException("stVisuName");
			m_uiId = uiId;
			m_stTarget = stTarget;
			m_stVisuName = stVisuName;
		}
		
		public static EmbeddedVisuInfo Create(IModuleDataDict dict)
		{
			if (dict == null) throw new ArgumentNullException("dict");
			// Missing entries fall back to 0, "" and "%PAGE_VISU%"; a stored empty VisuName still
			// makes the constructor throw.
			return new EmbeddedVisuInfo(
				DataH.ItemValDef<uint>(dict.Get("Id"), 0u),
				DataH.ItemValDef<string>(dict.Get("Target"), ""),
				DataH.ItemValDef<string>(dict.Get("VisuName"), "%PAGE_VISU%"));
		}
		
		public uint LinkId {
			get {
				return m_uiId;
			}
		}
		
		public string Target {
			get {
				return m_stTarget;
			}
		}
		
		public string VisuName {
			get {
				return m_stVisuName;
			}
		}
		
		public static IModuleDataDictW CreateDict(IModuleDataElemFactory def, IEmbeddedVisuInfo evi)
		{
			// Writes the same three keys Create reads, so the dictionary round-trips through
			// Create.
			var dict = def.CreateDict();
			dict.Insert("Id", def.CreateItem(evi.LinkId));
			dict.Insert("Target", def.CreateItem(evi.Target));
			dict.Insert("VisuName", def.CreateItem(evi.VisuName));
			return dict;
		}
		
		uint m_uiId;
		string m_stTarget;
		string m_stVisuName;
	}
}
