/*
 * Builds the catalogue of device target settings and keeps every registration in a cache keyed by
 * path, for later lookups. When the host signals that all system instances exist, registration
 * stores the settings manager in _tsm, runs one registration method per feature group, then
 * registers a handful of settings that belong to no group; each result goes through AddSetting
 * into _targetSettings. Lookups, default-overriding copies and forcing only read or change that
 * cache and never call the manager again. The cache stays empty until the initialization callback
 * has run, so every lookup must come after it.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TargetSettings
{
	#region TargetSettingsProvider

	/// <summary>
	/// Answers both provider interfaces from one cache of registered settings. It uses the
	/// initialization interface to put off all registration until OnAllSystemInstancesAvailable.
	/// Forcing changes the cached objects in place, so every caller that received one of them sees
	/// the forced state. The only other state is the manager reference held for the duration of
	/// registration.
	/// </summary>
	[TypeGuid("{1A7DFF81-FB29-4525-A668-D0B38540BCE3}")]
	[SystemInterface("_3S.ElreVia.Core.TargetSettings.ITargetSettingsProvider")]
	public class TargetSettingsProvider : ITargetSettingsProvider2, ITargetSettingsProvider, ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Host callback that starts registration. Nothing is registered in the constructor, so
		/// GetSetting finds an empty cache until this has run. A second call would send every path
		/// to Add on the same dictionary again, so this must run only once per provider instance.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			RegisterAllSettings();
		}

		/// <summary>
		/// Settings manager used by every Register* method below. It is null until
		/// RegisterAllSettings assigns it, so none of those methods may run before that assignment.
		/// Lookup members never touch it.
		/// </summary>
		ITargetSettingsManager2 _tsm;
	
		/// <summary>
		/// Registers each feature group, then the settings that have no group of their own. The
		/// call order only decides the order of Add calls on the cache: no group reads a setting
		/// that another group registered. A path prefix does not show which method registers it.
		/// The logical-devices keys come from the device group, a runtime_features key comes from
		/// the task group, and the textlist key comes from the visualization group.
		/// </summary>
		private void RegisterAllSettings()
		{
			// The manager must be stored before any group method runs, because each one
			// dereferences _tsm on its first line. Moving this assignment below the calls would
			// throw a NullReferenceException in RegisterRuntimeSettings.
			_tsm = APEnvironment.TargetSettingsMgr;
				
			RegisterRuntimeSettings();
			RegisterMemorySettings();
			RegisterVisuSettings();
			// Several code generator keys come from CGConstants fields instead of literals. Those
			// key strings are defined outside this class, so renaming such a constant changes the
			// cache key that callers must use.
			RegisterCodeGenSettings();
			RegisterTraceSettings();
			RegisterAlarmSettings();
			RegisterTrendSettings();
			RegisterTaskSettings();
			RegisterSymbolConfigSettings();
			RegisterRecipeManSettings();
			RegisterOnlineManagerSettings();
			// Besides the deviceconfiguration flags, this group registers the logical-devices
			// settings for the mapping task of a child application, so those keys do not have a
			// method of their own.
			RegisterDeviceSettings();
			RegisterImagePoolSettings();
			RegisterODXSettings();
			// This group registers dynamic sections only: each child entry is named by the device
			// description, so only the two parent paths enter the cache.
			RegisterLibraryManagementSettings();

			// The settings from here to the end of the method go straight to the manager without a
			// group method, under unrelated prefixes (gvl_editor, dataserver, datasources,
			// networkvariables and runtime_features). Here the first version argument is null and
			// only the second one is set.
			AddSetting(_tsm.RegisterSetting("gvl_editor\\extended_persistent_variables", 
				true, 
				"The new persistent variable list with automatic insertion of dummy variables, and automatic reordering of variables" , String.Empty, // no plug-in component
				null, new Version(3, 5, 1, 0)));

			// The default is the int 3. If the manager keeps this boxed int as DefaultValue,
			// GetSetting(path, 3) returns the cached object, while GetSetting(path, 1) returns a
			// duplicate whose default is 1. The cached entry keeps 3 either way.
			AddSetting(_tsm.RegisterSetting("dataserver\\defaultstdplccommunicationtype",
				3,
				@"This value specifies the default communication type used by standard datasources. At the moment the following values are supported:
0 -> explicitly assigned ELREVIA device address, 1 -> Explicitly configured network scan, 2 -> automatic configuration of
the device address, 3 -> Automatic configuration of the network scan [Default]", String.Empty, // no plug-in component
				null, null));

			// The default is an empty string for what the description calls a comma-separated
			// protocol list. The description reserves the literal word none for "no dataserver
			// connection", so an empty value and "none" are different strings to whatever reads
			// this key.
			AddSetting(_tsm.RegisterSetting("dataserver\\protocolsupport",
				String.Empty,
				@"This value specifies the communications protocols that a dataserver plc can use to communication with a plc of the current type. 
The value is a comma separated list of protocol identifiers. If no dataserver connection is supported at all, specify ""none"".", 
				String.Empty, // no plug-in component
				null, null));

			// Only one default can be registered, and here it is false. The description says that
			// older runtimes assume true. That choice by version has to be made where the value is
			// read, not by this registration.
			AddSetting(_tsm.RegisterSetting("dataserver\\supportedbydevice", 
				false, // since V3.5.9.20, default will change from true to false
				@"If this value is set to true, then it is possible to insert dataserver objects below plcs of this device type. Otherwise, no 
dataserver objects can be inserted and applications that try to use the dataserver anyway will generate compile errors.
Please remark: Using runtime versions < 3.5.9.20 a default of true is assumed for compatibility reasons. Starting with runtime version 3.5.9.20 a default
of false will be assumed so device descriptions must explicitly activate the dataserver.",
				String.Empty, // no plug-in component
				null, null));
			
			// This key has the same leaf name as the dataserver key above but a different prefix,
			// so the two are separate cache entries with separate defaults. The version is set in
			// the second slot only.
			AddSetting(_tsm.RegisterSetting("datasources\\supportedbydevice",
				false, 
				@"If this value is set to true, then it is possible to insert a datasources object below plcs of this device type. Otherwise, no 
datasources object can be inserted and applications that try to use datasources anyway will generate compile errors.
Starting with compilerversion V3.5.10.0, this setting is used instead of dataserver\\supportedbydevice.",
				String.Empty, // no plug-in component
				null, new Version(3,5,10,0)));
			
			// One of the few ungrouped settings that passes a component name instead of
			// String.Empty. The component argument is plain text that is passed to the manager
			// unchanged.
			AddSetting(_tsm.RegisterSetting("datasources\\supportssymbolicdriver",
				false,
				@"If this value is set to true, then it is possible to insert a datasource object of type 'ELREVIA Symbolic' below datasources. Otherwise, no 
datasource object of this type can be inserted and applications that try to use this type of datasource anyway will generate compile errors.",
 "CmpPlcHandler", null, new Version(3,5,10,0)));
			
			// A dynamic section takes no default value. The number of protocol subsections is
			// open, so only the parent path is registered, and each protocol child is defined by
			// the device description. In the description's example, one protocol section has a
			// packet size of 256, two senders, two receivers and intervals from 50 ms to 100 ms.
			AddSetting(_tsm.RegisterDynamicSection("networkvariables\\protocols",
@"
Network variables can be used for data exchange between two or several PLCs, currently possible for 
UDP networks. The values of the variables are exchanged automatically via broadcast telegrams. 
These services are not confirmed by the protocol, which means that it is not checked, whether a 
message is received by the addressee. The exchange of network variables is a 1 (sender) to n 
(recipients) – connection. Network Variables must be defined in fix variables lists as well in the sender 
as in the receiver devices and their values will be transmitted via broadcasting. 
In sub-section “networkvariables” of <ts:TargetSettings…> the following settings concerning the 
support of this functionality can be defined:
Example:
<ts:section name=""networkvariables"">
	<ts:section name=""protocols"">
		<ts:setting name=""numofprotocols"" type=""integer"" access=""visible"">
			<ts:value>1</ts:value>
		</ts:setting>
		<ts:section name=""protocol1"">
			<ts:setting name=""protocolname"" type=""string"" access=""visible"">
				<ts:value>UDP</ts:value>
			</ts:setting>
			<ts:setting name=""library"" type=""string"" access=""visible"">
				<ts:value>NetVarUdp</ts:value>
			</ts:setting>
			<ts:setting name=""libraryversion"" type=""string"" access=""visible"">
				<ts:value>*</ts:value>
			</ts:setting>
			<ts:setting name=""packetsize"" type=""integer"" access=""visible"">
				<ts:value>256</ts:value>
			</ts:setting>
			<ts:setting name=""max-num-sender"" type=""integer"" access=""visible"">
				<ts:value>2</ts:value>
			</ts:setting>
			<ts:setting name=""max-num-receiver"" type=""integer"" access=""visible"">
				<ts:value>2</ts:value>
			</ts:setting>
			<ts:setting name=""max-gvl-size"" type=""integer"" access=""visible"">
				<ts:value>5</ts:value>
			</ts:setting>
				<ts:setting name=""min-interval"" type=""string"" access=""visible"">
			<ts:value>T#50ms</ts:value>
			</ts:setting>
				<ts:setting name=""max-interval"" type=""string"" access=""visible"">
			<ts:value>T#100ms</ts:value>
			</ts:setting>
		</ts:section>
	</ts:section>
</ts:section>
ts:section
""networkvariables""    Network Variables section 
ts:section ""protocols""           Network Protocols section  
-	ts:setting ""numofprotocols""	Number of supported protocols (currently 1, because only UDP is supported)
-ts:section	""protocol<n>""     Protocol section   
	-ts:setting  ""protocolname""    Name of the protocol 
	-ts:setting  ""library""         Name of needed library (must be installed)  
	-ts:setting  ""libraryversion""		Version of above specified library
										Note: This must not be set to a fix version, but 
										for the newest (-> it must be set to ""*""). All 
										other settings may lead to problems with the current project.
	-ts:setting  ""packetsize""			Size of packets of the resp. protocol (UDP: 256)
	-ts:setting  ""max-num-sender""		Maximal number of GVLs of an application that can be send 
	-ts:setting  ""max-num-receiver""	Maximal number of GVLs of an application that can be received
	-ts:setting  ""max-gvl-size""		Maximal number of bytes that can be send with one network variable list (limits the number of variables)
	-ts:setting  ""min-interval""		The minimum transmission time that can be configured 
	-ts:setting  ""max-interval""		The maximum transmission time that ca be configured
",
 String.Empty, // no plug-in component
				null, null));

			// The default is Guid.Empty turned into text with ToString, so the setting is
			// registered with a string default, not a Guid value. Unlike most calls, the first
			// version argument is set and the second is null. The component argument here is a
			// comma-separated list that ends in a plain phrase instead of a component name.
			AddSetting(_tsm.RegisterSetting("runtime_features\\csource_cmp_builder_guid", 
Guid.Empty.ToString(),
"The Guid of a PlugIn implementing ICSourceComponentBuilder", 
"CmpApp, CM, Support for dynamic module loading", 
new Version(3,5,6,0), // introduced for & with 3.5.6
null));      		
		}

		/// <summary>
		/// Registers two dynamic sections. The device description adds the child keys, one per
		/// placeholder or per excluded library. Because of that, lookups of individual children do
		/// not go through this cache, which holds only the two section paths.
		/// </summary>
		private void RegisterLibraryManagementSettings()
		{
			// According to the description, each child key ends in the placeholder name and its
			// value is a full library reference of the form name, version (vendor).
			AddSetting(_tsm.RegisterDynamicSection(
				"library-management\\placeholder-libraries",
				"One sub-entry for each placeholder, e.g. key = library-management\\placeholder-libraries\\MyPlaceholderName, value = My Library, 1.0.0.0 (My Company)", 
				string.Empty, 
				null, null));
			
			AddSetting(_tsm.RegisterDynamicSection(
				"library-management\\blacklisted-libraries",
				"This setting can be used to prevent libraries from being added to the library manager of the related device. One sub-entry for each library that is blacklisted, e.g. key = library-management\\blacklisted-libraries\\MyLibrary, value = MyLibrary, * (MyCompany)", 
				 string.Empty, 
				null, null));
		}
		
		/// <summary>
		/// Registers the device configuration flags and the logical-devices mapping task settings.
		/// Every call in this method passes String.Empty as the component and null for both
		/// versions, so none of these settings is tied to a component or a version.
		/// </summary>
		private void RegisterDeviceSettings()
		{
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\simulation-disabled", false, "disables simulation mode", 
				String.Empty, // no plug-in component
				null, null));

            // The default is an empty string. A non-empty value is meant to be the type Guid of a
            // class implementing IScannerGateway, so consumers must parse this string themselves;
            // it is stored as text.
            AddSetting(_tsm.RegisterSetting(
                "deviceconfiguration\\scan-factory-guid", string.Empty, "For one implementation of the scan functionality. " +
                "The class with the given type Guid must implement the interface IScannerGateway",
                String.Empty, // no plug-in component
                null, null));

			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\enablePlcOptionsStopProgram", 
				true,
				"If set to false then the 'execute program' entry in the combo box for behaviour of the outputs from run to stop is hidden.",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\enableAdditionalSettings", 
				false,
				"If set to true then an additional option is available in the plc settings. A force flag and value is created for every IO-channel to force the IOs by the HMI",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\update-only-device-version", 
				false,
				@"type: boolean; True or 1: 
Update of the device update is only possible with different versions of exactly this device. 
False: Also updating to a different device is possible (e.g. changing from EtherCAT to CAN)",
				String.Empty, // no plug-in component
				null, null));
			// Registered with the int 0 as default. The output limit below has the same shape and
			// the same default. The two limits are independent keys, so a device description can
			// set one without the other.
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\maxLogicalInputBitSize", 
				0,
				@"Number of maximum of input bis for logical devices. If limit is reached then the error
'Logical inputs maximum size exceeded !' is shown",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\maxLogicalOutputBitSize", 
				0,
				@"Number of maximum of output bis for logical devices. If limit is reached then the error
'Logical outputs maximum size exceeded !' is shown",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\Multiple-mappable-allowed", 
				false,
				@"type: boolean; TRUE or 1: 
It is allowed to map a sub element of a bitfield type even when the basic element is mapped (multiple mapping). 
However a warning will appear while compiling.
Default: false",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\updateAllToEqualVersion", 
				false,
				@"type: boolean; True or 1: 
The device gets updated recursively. All devices below the plc get updated to the same version as the plc. 
For each device a message gets added, whether the update was successful or not.",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\ShowMultipleTaskMappingsAsError", 
				false,
				@"Type: Boolean; True
The compiler will show an error if same inputs or outputs are used in more then one task. 
Example if %QB0 is used in task 1 and 2 then the error message is shown when generating code.
False: No error is show as with older versions.
Default: false",
				String.Empty, // no plug-in component
				null, null));
			// The default is false. According to the description, true changes only the displayed
			// sub-element addresses of WORD and larger bitfields. The two byte halves of %IW0
			// swap, so %IX1.0 to %IX1.7 are listed before %IX0.0 to %IX0.7.
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\Motorola-bitfields", 
				false,
				@"Type: boolean; TRUE or 1: Bits in all bitfields of this device  are organized according Motorola byte order.
It will only change the displayed addresses in the io-mapping tab for WORD, DWORD or LWORD bitfield parameters.
The sub element addresses are swapped as necessary for big endian systems.
Example:
With setting false or 0:
%IW0
%IX0.0
..
%IX0.7
%IX1.0
..
%IX1.7

With setting true or 1:
%IW0
%IX1.0
..
%IX1.7
%IX0.0
..
%IX0.7
",
				String.Empty, // no plug-in component
				null, null));
			// This flag turns on a second connection mode when an application is already present
			// on the controller. The setting registered next only has an effect when this one is
			// true, as its description states.
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\enableAdditionalParameters", 
				false,
				@"Type: boolean; TRUE or 1: extended online config mode: 
If already an application is on the PLC, the user gets a dialog, where he can choose between connecting to the PLC via “Parameter mode” and via “Application mode”. 
Parameter mode: The project structure on the PLC will be compared with that in the project, and if there is no mismatch, a connection to the PLC will be established. In the generic parameter editor dialog the parameters can be read and written. Applications keep untouched. 
Application mode: The “online configuration mode” will be established, i.e. an implicit application will be generated on the device for test purposes. No real application program must be downloaded.
FALSE or 0: No “Parameter mode” available (like if you choose “online config mode” when there is no application on the PLC)",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\skipAdditionalParametersForEmptyConnectors", 
				false,
				@"Type: Boolean; True or 1: 
for connectors with no parameters there will be no additional parameters if setting “enableAdditionalParameters” is set. 
This will reduce the amount of download parameters and therefore the size of the plc boot project.
False or 0: Behaviour as with old versions. For all connectors the additional parameters are created.",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\createBitChannels", 
				false,
				@"type: boolean; TRUE or 1: 
All integer data-types in the device configuration description (example std:DINT) will be created with bit channels below the standard data type. 
Can be used in device descriptions of bus systems which are not supporting bit channels",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\hideIoFbInstances", 
				false,
				@"Type: Boolean, true or 1. 
Function block instances are hidden for the input assistant (attribute ‘hide’) is set to all instances for devices.
False or 0 (default): Function block instances are shown for input assistant.",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\MapAlwaysIecAddress", 
				false,
				@"Type: Boolean, true or 1:
IoDrvReadInputs and IoDrvWriteOutputs are always copying to input %I or output %Q space. 
The mapping to the existing variables is done in functions afterreadinputs or beforewriteoutputs.
SysMem library must be included in the library manager because if a structured parameter is mapped SysMemCpy 
is used to transfer the data from % to the existing variable.
It the setting is enabled IO drives could optimize the coping of data in IoDrvReadInputs and IoDrvWriteOutputs 
by copying the complete data with one SysMemCpy because the IO-driver must not handle each mapping entry separately.
False or 0 (default):
Standard behavior as in old versions.",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\mapping-changeable", 
				true,
				@"True or 1: if mapping could be changed between creating new variable and map to existing variable is possible. 
(Default, if section “target settings” is not available in the device description)
False: Only creating new variable is possible (behaviour like ELREVIA V2.x)",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\manual-address-allowed", 
				true,
				@"True or 1 (default): the iec address in the io mapping tab could be changed and the address is set to an fixed value.
false or 0: The iec address is not changeable.",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\Union-root-editable", 
				true,
				@"Type: boolean; TRUE or 1: Also the root element of union elements, 
which are defined as IO channels in the IO mapping dialog of the device editor, can be mapped (default); 
if FALSE, only the sub-elements are mappable",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\Basetype-mappable", 
				true,
				@"Type: Boolean, true or 1 (default) In the io mapping all types (unions, structs) are mappable.
False or 0: The io variables without an iec base type (for example root of structs) are not mappable in the io mapping editor. 
A message is shown if the user tries to set the io mapping.",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\Bitfield-mappable", 
				true,
				@"Type: Boolean, true or 1 (default) In the io mapping the base and all bits of a bitfield type could be mapped.
False or 0: The base element of a bitfield is not mappable. Only the underlying bits could be mapped.
A message is shown if the user tries to set the io mapping.",
				String.Empty, // no plug-in component
				null, null));
			// The logical-devices settings that follow configure the hidden child application that
			// copies data from physical devices to logical ones. The disableChildApp flag below
			// suppresses that application entirely.
			AddSetting(_tsm.RegisterSetting(
				"logical-devices\\logicalmapApplicationVisible", 
				false,
				@"For Safety child mapping application: if true the mapping application is visible for debugging
false (default): the mapping application is hidden",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"logical-devices\\disableChildApp", 
				false,
				@"For Safety child mapping application
Type: Boolean, true or 1: No child mapping application is created
False or 0 (default):  Child mapping application is created for safety plc device to copy all data from physical devices to logical devices",
				String.Empty, // no plug-in component
				null, null));
			// The mapping task settings are stored as strings, including the priority "2" and the
			// interval "t#20ms". The two exceptions are the event enable and watchdog enable
			// flags, which are bool. Code that reads the priority or the times must parse them
			// from text.
			AddSetting(_tsm.RegisterSetting(
				"logical-devices\\logical-taskconfig\\taskName", 
				"MapTask",
				"For Safety child mapping application: name of the task",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"logical-devices\\logical-taskconfig\\taskPou", 
				"MapPou",
				"For Safety child mapping application: Pou name of the task",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"logical-devices\\logical-taskconfig\\taskEventEnable", 
				false,
				"For Safety child mapping application: enable event for the created task",
				String.Empty, // no plug-in component
				null, null));
			// The empty-string defaults here and in the watchdog entries below leave the event and
			// watchdog values unset. A reader has to treat "" as "not configured", because no
			// other sentinel is registered.
			AddSetting(_tsm.RegisterSetting(
				"logical-devices\\logical-taskconfig\\taskEvent", 
				"",
				"For Safety child mapping application: for selection of the required event",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"logical-devices\\logical-taskconfig\\taskInterval", 
				"t#20ms",
				"For Safety child mapping application: interval of the mapping task",
				String.Empty, // no plug-in component
				null, null));
			// The priority default is the string "2", not the int 2. If the manager keeps it as
			// passed, GetSetting(path, 2) sees object.Equals("2", 2) as false and returns a
			// duplicate with the int default, instead of the cached object.
			AddSetting(_tsm.RegisterSetting(
				"logical-devices\\logical-taskconfig\\taskPriority", 
				"2",
				"For Safety child mapping application: priority of the mapping task",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"logical-devices\\logical-taskconfig\\watchdogEnable", 
				false,
				"For Safety child mapping application: watchdog setting for the mapping task",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"logical-devices\\logical-taskconfig\\watchDogSensitivity", 
				"",
				"For Safety child mapping application: watchdog sensitivity of the mapping task",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"logical-devices\\logical-taskconfig\\watchdogTime", 
				"",
				"For Safety child mapping application: watchdog time of the mapping task",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(
				"logical-devices\\logical-taskconfig\\watchdogTimeUnit", 
				"",
				"For Safety child mapping application: watchdog time unit of the mapping task",
				String.Empty, // no plug-in component
				null, null));
			// The default is false, so the instanceVariable attribute is ignored and the parameter
			// is downloaded. With true, a parameter that carries the attribute is assigned to the
			// function block instance instead of being downloaded, as the description states.
			AddSetting(_tsm.RegisterSetting(
				"deviceconfiguration\\createInstanceVariables", 
				false,
				@"Type: boolean; TRUE or 1: if attribute instanceVariable is set for a parameter then the value will be 
assigned directly to the function block instance and the parameter is not downloaded.
False or 0: default behaviour, attribute instanceVariable is ignored and parameter is downloaded to runtime system)",
				String.Empty, // no plug-in component
				null, null));

		}

		private void RegisterRuntimeSettings()
		{
			AddSetting(_tsm.RegisterSetting("runtime_identification\\version", "1.0.0.0",
				"This is the official PELTELOR runtime version. Can be used by ELREVIA PlugIns to check available functionality of the runtime system! So this version must be adapted always, if a new firmware version is integrated on the target!", 
				String.Empty, // no plug-in component
				null, null));
				
			AddSetting(_tsm.RegisterSetting("runtime_features\\disable_secure_online_mode", false, 
				"If set to true, the secure online mode can not be de-/activated by the user. The corresponding feature on the UI is called 'Confirmed online mode'.", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\communication_alias_id", "",
				"A string to override the real device id (e.g. '0000 0001') by a pre-configured one.", 
				String.Empty, // no plug-in component
				null, null));

			// The default is -1 for the application count. fixed_app_name, registered next, only
			// applies when this value is 1, so the two settings are meant to be read together.
			AddSetting(_tsm.RegisterSetting(
				"runtime_features\\max_number_of_apps", -1,
				"The maximum number of applications supported by the device", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting(
				"runtime_features\\fixed_app_name", string.Empty,
				"If max_number_of_apps = 1 then a fixed application name can be defined", 
				String.Empty, // no plug-in component
				null, null));

			// The description here is a placeholder string. It is passed to the manager like any
			// other description, and the default is true.
			AddSetting(_tsm.RegisterSetting("runtime_features\\support_user_check_functions", true, 
				"<TODO>",
				String.Empty, // no plug-in component
				null, null));

            // The default is 30 and the key ends in seconds. Here the fourth argument carries a
            // sentence of guidance instead of a component name, and the manager receives it
            // unchanged, as in the wink and login mode settings below.
            AddSetting(_tsm.RegisterSetting("runtime_features\\interactive_login_timeout_seconds", 30, 
				"The timeout for interactive login. (with confirmation)", 
				"The OEM has to provide a component in the runtime system to handle the login requests depending on the mode.",
                new Version(3, 5, 5, 0),
				null));

            AddSetting(_tsm.RegisterSetting("runtime_features\\locked_mode_supported", false, 
				"Determines if the device supports setting the locked mode (freeze forces, breakpoints, etc.)", 
				String.Empty, // no plug-in component
                new Version(3, 5, 5, 0), null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\compact_download", false, 
				"Typically the download mode for devices with code in flash. The download service contains only the code to store to flash.", 
				String.Empty, // no plug-in component
				null, null));

            AddSetting(_tsm.RegisterSetting("runtime_features\\operational_mode_supported", false, 
				"Determines if the device supports setting the operational mode (app in RUN, no forcing, no breakpoints)", 
				String.Empty, // no plug-in component
                new Version(3, 5, 5, 0), null));

            AddSetting(_tsm.RegisterSetting("runtime_features\\only_explicit_features_supported", false, 
				"Switches off all runtime features that are not explicitly allowed (the default changes to false)", 
				String.Empty, // no plug-in component
				null, null));

			// From here on, several calls pass String.Empty, null, null on one line. That is the
			// same as the annotated multi-line form: no component and no version bounds.
			AddSetting(_tsm.RegisterSetting("runtime_features\\core_application_handling_supported", true,
                "Core application support like login, logout, start, stop, etc",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\boot_application_supported", true,
				"Boot application supported",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\force_variables_supported", true,  
				"Force variables supported", 
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\write_variables_supported", true, 
				"Write variables supported", 
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\connect_device_supported", true,
				"Dis-/Connection to device", 
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\file_transfer_supported", true,  
				"File transfer support", 
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\breakpoints_supported", true,
				"General support of breakpoints", 
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\data_breakpoints_supported", false, 
				"Support of data breakpoints", 
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\conditional_breakpoints_supported", true,
				"Support of conditional breakpoints", 
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\source_download_allowed",  true,
				"enables or disables the possibility to store the source code on the runtime", 
				String.Empty, null, null));

            AddSetting(_tsm.RegisterSetting("runtime_features\\interactive_login_wink", false, 
				"The feature to show the active device the user is currently logged in. Typically a blinking LED on the device.", 
				"The OEM has to provide a component in the runtime system to handle the wink requests.",
				new Version(3, 5, 5, 0), null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\cycle_independent_monitoring_supported", false, 
				"Determines if monitoring is executed over several cycles if communication buffer is not sufficient", 
				String.Empty, // no plug-in component
                null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\boot_application_online_create_supported", true,
				"Boot application create online supported", 
                String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\online_change_supported", true,
				"Enables or Disables online Change.", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\set_next_statement_supported", false,
				"Enables or disables the menu 'Set Next Statement'. Default = 'false'. Not used for x86 targets.", 
				String.Empty, // no plug-in component
				null, null));

			// -1 is the default size limit for source downloads. Like max_number_of_apps, -1 is
			// used here as the registered default for a numeric limit.
			AddSetting(_tsm.RegisterSetting("runtime_features\\max_source_download_size", -1,
				"the maximal size of the source download file. Larger files will lead to an error at download.", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\login_with_outdated_code_allowed", true,
				"Login with modified code.", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\minimal_system", false,
				"Setting for tiny targets without any convenience. Like a boot loader. Do not use with a normal elrevia runtime.", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\simple_cycle", false,
				"Connected with the Setting -> minimal_system. The taskconfig will generate a simplified cycle code without calls into the runtime system.  Do not use with a normal elrevia runtime.", 
				String.Empty, // no plug-in component
				null, null));

			// The default is true and the first version is 3.5.0.0. The description asks that the
			// value not be changed, but nothing in this provider stops a device description or
			// ForceOverrideSetting from changing it.
			AddSetting(_tsm.RegisterSetting("runtime_features\\cycle_control_version_2", true,
				"The default is true for targets > 3.5.0.0, and should not be changed!", 
				String.Empty, // no plug-in component
				new Version(3,5,0,0), null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\enable_breakpoint_logging", true, 
				"Enables a log message output at execution points. If disabled, less code will be generated", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\optimized_online_change", false, 
				"No longer recommended!", 
				String.Empty, // no plug-in component
				null, new Version(3,4,3,0)));

			AddSetting(_tsm.RegisterSetting("runtime_features\\set_active_path_for_child", string.Empty,
				"If a device has a programmable child device (e.g. a 'Safety PLC'), this string identifies the additional address component for the child device (E.g. '0001') to be used when setting the active path of the parent.", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\optimize_io_update", false, 
				"IoUpdate is only done if mapping really changes. This setting is no longer necessary due to optimizations in the io-drivers. It is not recommended to use this setting.", 
				String.Empty, // no plug-in component
				null, null));

            // The int default 0 matches the DISABLED entry in the description's value list (0, 1,
            // 2 and 4). The component argument again carries guidance text instead of a component
            // name.
            AddSetting(_tsm.RegisterSetting("runtime_features\\interactive_login_mode", 0, 
				"The mode for to be used for logins. 0 = DISABLED (=default), 1 = ID_STRING, 2 = PRESS_KEY, 4 = BLINK.", 
				"The OEM has to provide a component in the runtime system to handle the login requests depending on the mode.", 
				new Version(3, 5, 5, 0), null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\encrypted_download_supported", false,
				"Enables encryption settings in the application", 
				String.Empty, // no plug-in component
				new Version(3, 5, 0, 0), null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\dynamic_memory_supported",  true, 
				"Set to false if the device does not support dynamic memory creation in IEC applications", 
				String.Empty, // no plug-in component
				null, null));

			// This overload takes two values, -1 and 1000, before the description. How the pair is
			// interpreted is decided inside the manager's RegisterSetting; this provider only
			// caches the returned object.
			AddSetting(_tsm.RegisterSetting("runtime_features\\default_dynamic_memory_size", -1,  1000, 
				"The default size of dynamic memory for IEC applications in bytes", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\default_for_application_info_download", false,
				"The default value for the setting to download additional application info",
				String.Empty, // no plug-in component
				new Version(3, 5, 0, 0), null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\disable_device_application", false,
				@"Type: boolean; TRUE or 1: the device does not support the DeviceApplication structure.
                  False or 0: default behavior, the user decides whether the new DeviceApplication structure
                  or the existing application structure is used in the project.",
				String.Empty, // no plug-in component
				null, null));

			// The boot project keys go one level deeper than the other runtime features, under
			// runtime_features\boot_project. A lookup must use the full three-part path.
			AddSetting(_tsm.RegisterSetting("runtime_features\\boot_project\\boot_project_on_download_default", false,
				"The default value for the setting to create a bootproject on every download", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\boot_project\\boot_project_on_online_change_default", false, 
				"The default value for the setting to create a bootproject after every online change", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("runtime_features\\boot_project\\remind_boot_project_default",  false, 
				"The default value for the setting to remind about the boot project before closing a project", 
				String.Empty, // no plug-in component
				null, null));

			// The default is true. According to its description, a value of 0 both switches off
			// the implicit boot application on online change and hides the option in the dialog.
			AddSetting(_tsm.RegisterSetting("runtime_features\\boot_project\\support_boot_project_on_online_change",  true, 
				"0=Setting \"Implicit boot application on online change\" is switched off and not available in the dialog", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("runtime_features\\boot_project\\boot_project_on_download_tag",  false, 
				"1=The \"Boot application settings\" are available in the application properties dialog", 
				String.Empty, // no plug-in component
				null, null));
				
			AddSetting(_tsm.RegisterSetting("runtime_features\\show-code-areas-in-memory-view", true, 
				"1=Show code-only areas in memory view", 
				String.Empty, // no plug-in component
				null, null));

			// The default is false. The description says the value is exposed to application code
			// as a constant and as a compiler define.
			AddSetting(_tsm.RegisterSetting("runtime_features\\support-multicore", false,
				@"Defines whether the target supports multiple cores.
The setting is available from IEC code via Constants.bMulticoreSupport or by checking for compiler define ""IsMulticoreSupported"".",
				String.Empty, // no plug-in component
				null, null));
		}
		
		/// <summary>
		/// Registers the memory layout: addressing modes, address space sizes, segment limits,
		/// retain handling, the static area and the per-area settings. The per-area keys are
		/// registered once each as templates containing {0}, not once per area.
		/// </summary>
		private void RegisterMemorySettings()
		{
			// The default is false, which is word addressing. Using the description's example,
			// %MW10 then sits at byte offset 20 (10 words of 2 bytes each). With true, it sits at
			// byte offset 10.
			AddSetting(_tsm.RegisterSetting("memory-layout\\byte-addressing", 
				false, "determines whether the direct addresses with % is addressing bytes or words in the memory. E.g with this setting true, the address %MW10 is at byte offset 10 in memory. With this setting false, the address is at byte offset 20 in memory (default, and recommended).", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("memory-layout\\bit-word-addressing", 
				false, "determines whether direct addressed bits are located in words. E.g. with this setting true, the address %MX5.7 is located in WORD 5 at byte offset 10. with this setting false, the address is located in byte 5.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("memory-layout\\memory-size", 
				4096, "Size of %M-addresses in runtime.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("memory-layout\\output-size", 
				4096, "Size of %Q-addresses in runtime.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("memory-layout\\input-size", 
				4096, "Size of %I-addresses in runtime.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("memory-layout\\retain-size", 
				4096, "Size of retain-addresses. Is superseded when using -> static-area.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("memory-layout\\retain-in-own-segment", 
				true, "If false, retains are allocated in normal memory. Only to use if whole data area is retained.", 
				String.Empty, // no plug-in component
				null, null));
			// The default pack mode is 8. As the description puts it, a LINT member is then
			// aligned to an 8-byte boundary instead of the 4-byte boundary used with mode 4.
			AddSetting(_tsm.RegisterSetting("memory-layout\\pack-mode", 
				8, @"The pack-mode.
4= structures are created 4 - byte - aligned, i.e.: 
BYTE on BYTE limits 
WORD on WORD limits 
DWORD on DWORD limits 
LINT on DWORD limits 
8= structures are created 8 - byte - aligned, i.e.: 
BYTE on BYTE limits 
WORD on WORD limits 
DWORD on DWORD limits 
LINT on LINT limits  
[Default=8]  
Within a structure, bytes are aligned to byte limits, words to word 
limits etc. 
On the other hand a variable of type of a structure will be aligned to 
the limit of the biggest non - structured data type which is contained. 
", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("memory-layout\\stack-alignment", 
				4, "Alignment of the stack during function calls", 
				String.Empty, // no plug-in component
				null, null));
			// The default is Int32.MaxValue (2147483647), the largest value an int default can
			// hold. The data segment size below uses the same default.
			AddSetting(_tsm.RegisterSetting("memory-layout\\code-segment-size", 
				Int32.MaxValue, @"
Use this setting if your controller has segmented code. A POU may 
not grow larger than one code segment, and is never placed over 
segment borders.  No entry or value 0xffffffff is interpreted as «  no 
segmentation  ».", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("memory-layout\\data-segment-size", 
				Int32.MaxValue, @"
Use this setting if your controller has segmented data. One variable 
may not grow larger than one data segment, and one variable is 
never placed over segment borders. No entry or value 0xffffffff is 
interpreted as «   no segmentation  ».   
", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("memory-layout\\additional-areas", 
				true, @"
TRUE : additional areas will be used for online change, if code or 
data exceeds the memory in the specified areas.
", 
				String.Empty, // no plug-in component
				null, null));
			// This key and dynamic-persistent below are both registered with false and described
			// as superseded by the static area. They are still registered so that their paths
			// resolve in the cache.
			AddSetting(_tsm.RegisterSetting("memory-layout\\dynamic-retain", 
				false, @"
superseded by -> static-area.
", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("memory-layout\\dynamic-persistent", 
				false, 
				"superseded by -> static-area.", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("memory-layout\\code-segment-prolog-size", 
				0, @"If this  value is != 0, the specified size at the beginning of each code 
area is not used for allocation of IEC- Code. Thus the runtime 
system is free to add specific code in this place. 
At the moment this setting is only used for ARM- Targets, in this 
case the prolog contains a jump to the breakpoint handling routine 
in the runtime system. The prolog must have a size of 12 bytes, 
if it is smaller code of the IEC app is overwritten.
The code patched for Breakpoints is a jump to offset 0 in the area. 
Therefore we can avoid Exception handling 
for handling breakpoints.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("memory-layout\\code-segment-header-size", 
				0, @"
With the setting -> compact-download, a header will be generated in the code segment. With this setting the size of this header is fixed.
Some codegenerators need a fixed header size for each memory segment containing code. (E.g. this is necessary for ARM-targets).
", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("memory-layout\\online-change-in-own-segment", 
				false, "Deprecated", 
				String.Empty, // no plug-in component
				null, null)); //DANGER NOT USED ANYMORE
			AddSetting(_tsm.RegisterSetting("memory-layout\\bit-byte-addressing", 
				false, "Deprecated", 
				String.Empty, // no plug-in component
				null, null)); //DANGER NOT USED ANYMORE
			// The overall size limit defaults to Int32.MaxValue, the same as the segment sizes.
			// Like those sizes, it is registered as an int.
			AddSetting(_tsm.RegisterSetting("memory-layout\\maximum-data-and-code-size", 
				Int32.MaxValue, "The whole amount of all data and code on the runtime system.", 
				String.Empty, // no plug-in component
				null, null));
			// The default is -1, which the description calls the value to ignore. The example in
			// the description sets it to 2, so that every structure larger than one byte gets at
			// least 2-byte alignment.
			AddSetting(_tsm.RegisterSetting("memory-layout\\minimal-structure-granularity", 
				-1, @"Special setting for Tricore 
Tricore EABI documentation:  
Padding must be applied to the end of a union or structure to make 
its size a multiple of the alignment.   
 ... To facilitate copy operations, any structure larger than 1   Byte 
must have a minimum 2 Byte alignment, even if its only members 
are byte elements  
i.e: set minimal - structure - granularity to 2 in this case 
Default: - 1 (value to ignore)", 
				String.Empty, // no plug-in component
				null, null));
			// The default is false. The long description is one argument, built from two verbatim
			// strings and a one-character literal joined with +. According to the description, its
			// example areas use flags 0x0042 for code and constants (0x40 + 0x2) and 0x0120 for
			// persistent retain (0x100 + 0x20).
			AddSetting(_tsm.RegisterSetting("memory-layout\\constants-in-own-segment", 
				false, @"
1= constants of type userdef, array or string will be located in a 
defined code area.  
Notes:   
1. only constant initial values are  allowed  for those variables   
2. the initial value of these variables will be downloaded as an array of bytes 
together with the  program  code 
3. there is no code for initialization of these variables, i.e .   a reset will not change 
these variables   after they e.g. have been changed by wrong usage of pointers. 
4. The setting with compiler version >=3.4.4.10 effects that all  variables that are 
initialized with attribute ‘blob_init_const’ get allocated to the area with the constant 
section flag.   
 
Example:  
With the following memory-layout in the target settings, all constant arrays will be 
located to area 1 (same as code), all non-constant variables will be located to area 
0:  
<ts:section name=""memory-layout"">   
               [...]   
   <ts:setting name=""constants -in -own -segment"" type=""boolean"" access=""visible"">   
   <ts:value>true</ts:value>  
   </ts:setting>   
         <ts:section name=""areas"">  
         <t s:setting name=""number"" type=""integer"" access=""visible"">  
         <ts:value>4</ts:value>  
       </ts:setting>   
          <ts:section name=""area_0"">   
          <! --   Global data memory -- >   
          <ts:setting name=""flags"" type=""integer"" access=""visible"">   
              <ts:value>0xfe9d</ts:value>   
      </ts:setting>   
           <ts:setting name=""minimal -area -size"" type=""integer"" access=""visible"">   
               <ts:value>0x100000</ts:value>  
           </ts:setting>   
           <ts:setting name=""allocation-plus -in -percent"" type=""integer"" 
access=""visible"">  
                 <ts:value>30</ts:value>   
           </ts:setting>   
           </ts:section>   
           <ts:section name=""area_1"">   
             <! --   Global code and constant memory -- >   
" + "\uF6D9" + @"   Example Automation Ltd      Page 113   of 208  
ELREVIAControlV3_Manual.doc 
tech_doc _e.do c /  V1.2 
ELREVIA Control V3 Manual 
XML Tag   Description  
          <ts:setting name=""flags"" type=""integer"" access=""visible"">   
              <ts:value>0x0042</ts:value>  
           </ts:setting>   
           <ts:setting name=""minimal -area -size"" type=""integer"" access=""visible"">   
              <ts:value>0x100000</ts:value>  
           </ts:setting>   
            <ts:setting name=""allocation-plus -in -percent"" type=""integer"" 
access=""visible"">  
              <ts:value>30</ts:value>   
           </ts:setting>   
           </ts:section>    
           <ts:section name=""area_2"">   
           <! --   RETAIN memory  -- >   
           <ts:setting name=""flags"" type=""integer"" access=""visible"">  
                <ts:value>0x0020</ts:value>  
           </ts:setting>   
           <ts:setting name=""minimal-area -size"" type=""integer"" access=""visible"">   
                <ts:value>0x1000</ts:value>  
           </ts:setting>   
           <ts:setting name=""allocation-plus -in -percent"" type=""integer"" 
access=""visible"">  
                <ts:value>20</ts:value>   
           </ts:setting>   
           </ts:section>   
           <ts:section name=""area_3"">   
           <! --   PERSISTENT RETAIN memory -- >   
           <ts:setting name=""flags"" type=""integer"" access=""visible"">   
              <ts:value>0x0120</ts:value>  
           </ts:setting>   
           <ts:setting name=""minimal -area -size"" type=""integer"" access=""visible"">   
              <t s:value>0x1000</ts:value>  
        </ts:setting>   
        <ts:setting name=""allocation -plus -in -percent"" type=""integer"" access=""visible"">  
              <ts:value>20</ts:value>   
        </ts:setting>   
        </ts:section>   
   </ts:section>   
</ts:section>", 
				String.Empty, // no plug-in component
				null, null));
			// The default size is -1. According to the description, persistent data grows upward
			// from 0 and retain data grows downward from the area size. For retain memory in SRAM
			// or NVRAM, 24 bytes less must be given; with the 0x10000 example that is 65536 - 24 =
			// 65512 bytes.
			AddSetting(_tsm.RegisterSetting("memory-layout\\static-area\\size", -1, @"
The static area is a new possibility to define an area for both: retain and persistent 
data. (for runtime systems > 3.5.2.0) If the memory- management contains a static- area, this area 
will replace any area containing Retain or Persistent data. The only 
settings that are possible for this area is size and address. The 
area will then allocate memory for persistent variables and retain 
variables. Persistent Variables are allocated with rising addresses.

and start at 0. Retain variables are allocated with falling 
addresses starting at Area - SIZE. 
Since this setting is evaluated from elrevia- versions >= 3.5.2.0, 
you may keep the old area definitions in the areas section for 
compatibility with previous elrevia versions. In the order of areas, 
the static area will be inserted last! 

(this is also the reason why the static area is not part of the ""normal"" area list: old versions of elrevia would interpret the static-area wrongly.)

Example: 
<ts:section name=""static-area""> 
<ts:setting name=""size"" type=""integer "" access=""visible ""> 
  <ts:value>0x10000 </ts:value> 
</ts:setting> 
<ts:setting name=""start -address "" type=""integer "" 
access=""visible ""> 
  <ts:value>0xba5eadd </ts:value> 
</ts:setting> 
</ts:section> 
 
You should use this possibility, if the device is not suitable for 
handling several applications with retain variables. Then you can 
set the size to the maximum possible amount of retain data.

This setting is the size of the static area, this size will be allocated on the 
controller for each application, despite the actual need of the 
application. If the application defines more retain and persistent 
data than available, the compiler will generate an error. 
IMPORTANT:  If retains are stored in an SRAM or NVRAM in the 
controller, a value that is 24 bytes less than the value actually 
available in the controller must be specified here! This is used for 
saving an ID in the retain memory through which consistency of the 
retain data with respect to the IEC application can be ensured.   
", String.Empty, // no plug-in component
				null, null)); 
			// The default start address is 0. The description asks that no value be defined unless
			// the address is the same on every device, because without an address the code is
			// relocated after download.
			AddSetting(_tsm.RegisterSetting("memory-layout\\static-area\\start-address", 0, @"The start - address of the static memory, if applicable. Do not define 
this setting, if the address is not the same on each device at any 
time. Without a start - address, relocation information will be 
generated along with the code, to relocate address accesses on 
the controller after download.", String.Empty, // no plug-in component
				null, null)); 	
			AddSetting(_tsm.RegisterSetting("memory-layout\\static-area\\allow-user-defined-size", 
				false, "Indicates whether the user can modify the static area size\r\nin the application memory settings.", String.Empty, // no plug-in component
				null, null)); 

			// The default area count is 0. The area_{0} settings that follow are registered only
			// once each, whatever count a device description declares.
			AddSetting(_tsm.RegisterSetting("memory-layout\\areas\\number", 
				0, "The number of areas on the device", 
				String.Empty, // no plug-in component
				null, null));

			// The path keeps a literal {0} placeholder. Neither this method nor AddSetting fills
			// it in, so the cache key is the template text itself. The default flags are -1. In
			// the description's list each kind is one bit, for example Retain 0x20 plus Persistent
			// 0x100 gives 0x120.
			AddSetting(_tsm.RegisterSetting("memory-layout\\areas\\area_{0}\\flags", 
				-1, @"This setting defines what kind of data is located in this area. The 
following values are possible:
Data =   0x1,		// “normal” data  
Constant =  0x2,    // constant data (not   
					// used at the moment 
Input =  0x4,		// input segment (%I) 
Output =   0x8,		// output segment (%Q) 
Memory =   0x10,	// memory segment (%M) 
Retain =   0x20,	// retain segment 
Code =   0x40,		// code 
Persistent =    0 x100,  // persistent   data
", String.Empty, // no plug-in component
				null, null));
			// The default is 4, the DynamicSize entry in the description. The other listed value
			// is Fixed (0x10), which the description says does not work with several applications.
			AddSetting(_tsm.RegisterSetting("memory-layout\\areas\\area_{0}\\area_flags", 
				4, @"What kind of area is to allocate. There are two possibilities: 
// this is the setting for an area that is   
// allocated dynamically on the runtime system  
//  its size is typically not fixed. This is the 
// default 
DynamicSize = 0x4,  
// setting for a n   area  of fixed size, and with  
// fixed address . Use this setting only if you  
// have a reserved area for your data and the   
// code should not be relocated. This  setting 
// does not work with multiple applications! 
Fixed = 0x10,", 
				String.Empty, // no plug-in component
				null, null));
			// The default is 1048576 (0x100000). According to the description, a retain area
			// backed by SRAM or NVRAM must give 24 bytes less, and persistent data leaves 44 bytes
			// less for the program.
			AddSetting(_tsm.RegisterSetting("memory-layout\\areas\\area_{0}\\minimal-area-size", 
				1048576, @"The minimal size of the area, despite of the needed memory.  
(additional size will be used for online changes). 
IMPORTANT:  If this area has the Retain flag and if retains are 
stored in an SRAM or NVRAM in the controller, a value that is 24 
bytes less than the value actually available in the controller must be 
specified here! This is used for saving an ID in the retain memory 
through which consistency of the retain data with respect to the 
IEC application can be ensured. For persistent variables, the actual 
available size for the program is 44 Bytes less than the specified 
size, these bytes are used for identification information!", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("memory-layout\\areas\\area_{0}\\maximal-area-size", 
				Int32.MaxValue,	@"The maximal size of the area. If more space is re quired and no 
other area can be used, an error will be displayed  ", 
				String.Empty, // no plug-in component
				null, null));
			// The default is 30 percent. Using the description's formula with the registered
			// defaults, a need of 200000 bytes gives 200000 + 60000 = 260000. MAX with the minimum
			// 1048576 gives 1048576, and MIN with Int32.MaxValue leaves it at 1048576.
			AddSetting(_tsm.RegisterSetting("memory-layout\\areas\\area_{0}\\allocation-plus-in-percent", 
				30, @"The size allocated for the area will be this percentage larger than 
required for the data. 
Thus, the calculation of the area size is this: 
TestSize := neededsize + neededsize * allocation - plus/100; 
Size := MIN(MAX(minimalsize, TestSize), maximalsize) 
Any additional size in the area will be used for online changes, as 
long as possible .  ", 
				String.Empty, // no plug-in component
				null, null));

			// The default is -1. In the description's example, the area is fixed at 0x20000 bytes
			// by setting the minimum and maximum to the same value, while only 0x10000 may be
			// filled by a download. The rest is kept for fragmentation during online change.
			AddSetting(_tsm.RegisterSetting("memory-layout\\areas\\area_{0}\\available-area-size", 
				-1,
				@"If > 0: this is the maximal size that is available for download, this is the total amount of data, that will be allowed for download or online change. Any additional size is only for fragmentation.
This is a new option for areas. The area should be of a fixed size. E.g: 
<ts:section name=""area_1""> 
<!-- Global code memory --> 
<ts:setting name=""flags"" type=""integer"" access=""visible""> 
<ts:value>0x0040</ts:value> 
</ts:setting> 
<ts:setting name=""minimal-area-size"" type=""integer"" access=""visible""> 
<ts:value>0x20000</ts:value> 
</ts:setting> 
<ts:setting name=""maximal-area-size"" type=""integer"" access=""visible""> 
<ts:value>0x20000</ts:value> 
</ts:setting> 
<ts:setting name=""available-area-size"" type=""integer"" access=""visible""> 
<ts:value>0x10000</ts:value> 
</ts:setting> 
<ts:setting name=""allocation-plus-in-percent"" type=""integer"" access=""visible""> 
<ts:value>0</ts:value> 
</ts:setting> 
</ts:section> 

Then the available size will be checked for each download and online change. In the upper example, the code size is not allowed to increase the 0x10000. The additional size is only allowed for online changes. 
If a POU is changed by online change, the code is allocated for the old and the new POU, but the calculated size is only considering the new POU. 

Thus you avoid the situation, that an online change is not possible, but a Download would be possible. 
Note that the code calculation is not 100 % correct. There might be minor differences between the code size calculated at online change, and the code size really used for download. ",
 String.Empty, // no plug-in component
				null, null));

			// The default start address is 0. According to the description, it only has a meaning
			// for fixed-size areas, whose data references are not relocated on the controller.
			AddSetting(_tsm.RegisterSetting("memory-layout\\areas\\area_{0}\\start-address", 
				0, @"Only used for Areas with Flag “FixedSize”!  
The start address for the area as used on the runtime system. If 
the area contains data (variables), any reference in code to this will 
not be relocated on the runtime system, but will contain the correct 
address. ", 
				String.Empty, // no plug-in component
				null, null));
			// The default is 0 for both stack limits. This one covers the application stack, and
			// the next one adds the stack needed by each external call to every calling unit.
			AddSetting(_tsm.RegisterSetting("memory-layout\\max-stack-size", 
				0, @"Enables the check of the used stack at compile time. The 
maximum number of bytes available on the runtime system. In case of recursive function calls, the stack check will not be complete, but generate a warning for this situation.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("memory-layout\\max-stack-size-external-call", 
				0, @"Maximum number of bytes of stack required   by external function 
calls. This value is considered for calculating the used stack  for 
every IEC- POU that calls an external function. ", 
				String.Empty, // no plug-in component
				null, null));

			// The default is an empty string. A non-empty value is a type Guid in text form,
			// naming a plug-in that implements IAddressAssignmentStrategy.
			AddSetting(_tsm.RegisterSetting("memory-layout\\address-assignment-guid", 
				"", @"Guid for setting a different address assignment strategy. 
A plugin must implement the interface IAddressAssignmentStrategy with a TypeGuid. This TypeGuid must be set here to switch to the customer
address assignment calculation", 
				String.Empty, // no plug-in component
				null, null));
		}
		
		/// <summary>
		/// Registers the code generator settings. Many of them apply to a single processor family,
		/// as their descriptions state, and about a third use CGConstants keys. A few are
		/// registered only so that obsolete paths still resolve.
		/// </summary>
		private void RegisterCodeGenSettings()
		{
			// The default is a Guid in brace text form, stored as a string like the
			// codegenerator-guid default below. Consumers must parse it before they can use it as
			// a type Guid.
			AddSetting(_tsm.RegisterSetting("codegenerator\\backend-guid", "{CC6D601F-AB32-4991-AC54-1EE1B3E1C871}", 
				"Only for RISC targets: The type guid of the used back end class (codegenerator). Default: ARM", 
				String.Empty, // no plug-in component
				null, null));
			// The key comes from CGConstants, not a literal. Only the second version argument is
			// set, to 3.5.6.0.
			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_BREAKPOINT_MARK_AFTER_EXTERNAL_CALL, false,
				@"To support improved watchdog handling. A NOP is generated after each external function call
                to mark the breakpoint position used by the runtime system after a watchdog exception in the
                external call. This enables a controlled suspend of the task after a watchdog exception in an
                external function.",
				String.Empty, // no plug-in component
				null, new Version(3, 5, 6, 0)));

			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_MOTOROLABYTEORDER, false,
				@"If true the device uses the Motorola byte order (Big Endian).",
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("codegenerator\\codegenerator-guid", "{C746DD9C-011F-4ab9-A555-EB14C69F50CF}", 
				"The type guid of the codegenerator class", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\compiler-defines", "", 
				"A comma separated list of defines to use for compile.", 
				String.Empty, // no plug-in component
				null, null));
			// Described as obsolete with no effect, but still registered, so GetSetting on this
			// path finds an entry. The same holds for the other obsolete entries in this method.
			AddSetting(_tsm.RegisterSetting("codegenerator\\support-system-applications", false,
				"This setting is obsolete and will have no effect",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\new_vf_table", false, 
				"Use a C++ like virtual function table. Do not use for standard elrevia runtimes.", 
				String.Empty, // no plug-in component
				null, null));
			// The default is true. The description ties this setting to lreal-data-type below:
			// LREAL support needs the 64-bit integer types enabled as well. The two keys are
			// registered independently, and nothing here checks that they agree.
			AddSetting(_tsm.RegisterSetting("codegenerator\\lint-data-types", true, 
				"Enables the usage of 64-Bit-Integer types. Should be enabled for all 32 and 64 Bit runtime systems. If LREAL is supported (by setting lreal-data-type), this setting is necessary.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\lreal-data-type", true, 
				"Enables the usage of double precision float values (LREAL). If true, then the setting lint-data-types should also be enabled." , 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\no-precompile-messages", false,
				"This setting is obsolete and will have no effect",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\no-bytes-in-retain", false,
				"Special setting for special hardware: if bytes cannot be addressed in retain memory, then all 1 Byte size data types in Retain memory will allocate 2 Bytes.",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\check_misaligned_address", false, 
				"Variables allocated on direct addresses (%Q...) will be checked on alignment correctness. Should be enabled if a target produces misalignment exceptions.", String.Empty, null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\link-all-globalvariables", false,
				"All global variables will be linked and downloaded, even if not used.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\no_default_initialisation", false, 
				"With this setting no code will be generated for the default initialisation.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\unsupported-operators", String.Empty, 
				"A comma separated list of operators not supported by the device.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\supported-system-operators", String.Empty, 
				"This setting is obsolete and will have no effect", 
				String.Empty, // no plug-in component
				null, null));
			// The default for this CGConstants key is true. Only the second version argument is
			// set, to 3.4.0.0. According to its description, turning byte support off doubles the
			// size of byte-sized types and STRINGs.
			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_BYTESUPPORT, true, 
				@"Use this target setting if the memory on your device cannot be accessed byte wise, but only word-wise.
                All byte sized types will allocate two bytes. STRINGs will have double size.", 
				String.Empty, // no plug-in component
				null, new Version(3,4,0,0)));
			AddSetting(_tsm.RegisterSetting("codegenerator\\lreal-as-real", false,
				"When enabled, the compiler treats all LREAL-variables in Code as REAL.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\int64-as-int32", false, 
				"When enabled, the compiler treats all 64 Bit Integer types as 32 Bit Integer types (e.g. LINT as DINT)", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\generate_direct_calls", false, 
				@"Connected to the target setting -> minimal system. Calls will be generated without using a function pointer indirection.
                Not possible for targets with online change possibility.
                Compilerversion >= 3.5.1.0                               
                Implemented for C166, ARM, MIPS and CortexM3", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\gvl_init_functions", true, 
				"All code for initialisation of global variables will be generated in one function. Produces less code, should never be used on targets with online change possibility.", 
				String.Empty, // no plug-in component
				null, null));
			// The default is false. According to the description, with true all retain variables
			// live in normal memory and are copied to retain memory at the end of every cycle.
			// retain-cycle-task below names the task that runs that copy.
			AddSetting(_tsm.RegisterSetting("codegenerator\\retain-in-cycle", false, 
				@"If enabled, all retain variables will be allocated in normal memory, and copied at the end of each cycle to the retain memory.
                With this option, a single retain variable in a function block instance will not cause the whole function block instance
                being allocated to retain memory.
                If the value for this setting is 'true' and compiler version is >= 3.2.2.20, then
                all retain parameters will be handled in the following way:
                - All retain variables (not only that for function blocks) are located in the standard data memory
                - Additional code is generated for all retain variable (especially for all
                  retains in FB-instances) to copy all retains at the end of a cycle to the retain area.
                - After booting with a project the retain variables are initialized with the data in retain memory.
                As a consequence, it is now also possible to declare variables on direct output addresses as RETAIN variables.
                Note: This behavior may have effects on code size and performance.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\retain-cycle-task", String.Empty,
				@"If not empty, this setting names the task to perform the cycle code for copying retain variables.
                Only to use in connection with the targetsetting 'retain-in-cycle'",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\do-persistent-code", true, 
				@"In ELREVIA V3 persistent variables are handled differently to V2.3. If
                there are persistent variables defined in a function block, but their instance
                paths are not mapped in the list of persistent variables, then warnings resp.
                error messages will be created. If do-persistent-code is set to 'true', then
                these messages will be suppressed. This enables customers to implement an own persistent handling.
                If true, no code at all will be generated for persistent variables. Only for adapted automation platform 
                systems with different implementation of persistent variables.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\varconfig-generator-guid", Guid.Empty.ToString(),
				"Only for Automation Platform. Changes the object producing code for VAR_CONFIG.",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\memory-allocation-callback", Guid.Empty.ToString(),
				"Only for Automation Platform. Registers an object for each allocation of a variable or code in memory.",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\multithreading", true, 
				@"The ELREVIA compiler uses multiple threads to increase the compile speed.
                Because of timing effects, the result of a multithreading build might be different across single compiles. 
                Typically the code is generated by as many concurring threads as there are cores.
                Switching off is necessary for safety SIL-2 runtimes.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\check-multiple-task-output-write", false, "Enables a check whether multiple tasks write on the same output",
				String.Empty, // no plug-in component
				null, null));
			// The default is int.MaxValue, so the compile-time warning on the application count
			// cannot trigger until a device description lowers the value.
			AddSetting(_tsm.RegisterSetting("codegenerator\\maximum_num_applications", int.MaxValue, 
				@"Maximum number of applications, which can be used in the project without
                getting a warning at compile time.Also implicitly generated applications will
                be regarded, like e.g. symbol application. You might use this setting to
                control the number of applications for download to the target system. Note
                however that the applications for a certain target may be distributed over
                several projects, so that a download might fail even if there has been no
                warning at compilation of a particular project.", 
				String.Empty, null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\unsupported-data-types", String.Empty, 
				"A comma separated list of unsupported data types.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\address-calculator-guid", Guid.Empty.ToString(), 
				"For Automation Platform: A guid of an object to create for calculating the real address of an IEC-address (%MW156).",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_OPERATING_SYSTEM, String.Empty, 
				@"The operating system of the runtime system. The only supported value is 'Linux'.
                Necessary for x86-64 code generation for Linux runtime systems", 
				String.Empty, // no plug-in component
				null, new Version(3,5,0,10)));
			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_WINDOWS_STACK_ALLOCATION, false, 
				@"Use the windows stack allocation mechanism required for windows runtime systems
                Necessary for x86 and x86-64 windows runtime systems", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_SSE2_UNIT, false, 
				@"x86 and x86-64 code generation: The SSE2-Unit is used for REAL/LREAL operations. The FPU is not used.
                Default for x86 is 'false'. Default for x86-64 is 'true'", 
				String.Empty, // no plug-in component
				null, new Version(3,5,2,0)));
			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_FPU, false, 
				@"Enable floating-point unit support. For all targets that have a floating-point unit the setting should be switched on.
                The default depends on the selected codegenerator.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\dp-register-addressing", false, 
				"Only used for TIC28x code generation: User data-page pointer for global data access", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\CPU", "SH-3", 
				@"Only for Hitachi SuperH code generation: The exact SH CPU used for code generation. 
                Possible values are: SH-1, SH-2, SH-2A, SH-3, SH-4", 
				String.Empty, // no plug-in component
				null, null));
			// The default breakpoint length is 4 bytes. The description says one code generator
			// needs 5, which a device description has to supply.
			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_BREAKPOINT_SIZE, 4, 
				@"Very special setting to define the lenght of a breakpoint instruction in bytes.
                The default depends on the selected codegenerator and normally the value should not be changed.
                For x86 code generation it must be 5.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\set-precision-mode", true, 
				@"Only for Hitachi SuperH code generation: Switching precision mode for IEC code. 
                The precision mode bit in the Floating-Point Status/Control Register (FPSCR) is set appropriate before the FPU is used. 
                Only evaluated if the 'Floating Point Unit' setting is true", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\single-precision-mode", false, 
				@"Only for Hitachi SuperH code generation: Use FPU only for single precision data.
                True: All REAL operations are done with native FPU instructions in single precision mode.
                      All LREAL operations are done via external function call.
                False: All FPU operations (REAL and LREAL) are done with native FPU instructions
                       in double precision mode. REAL values are implicit converted to double precision after
                       load and converted back to single precision before store.
                Only evaluated if the 'Floating Point Unit' setting is true", 
				String.Empty, // no plug-in component
				null, null));
			// -1 is the default register number, as for the dpp register settings below. These
			// keys are stored as ints, unlike the CPU name, which is a string.
			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_RTS_GLOBALDATAPOINTER_AREA, -1, 
				@"Only for Hitachi SuperH code generation: Register number of the global data pointer initialized by the runtime system
                Global data in the specified area is accessed via register 10 holding the base address initialized by the runtime system.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\gbr-always-zero", false, 
				@"Only for Hitachi SuperH code generation: The GBR register contains always zero
                The GBR register is used for bit access and must not be set to zero before.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\restore-gbr", false,
				@"Only for Hitachi SuperH code generation: The GBR register must be preserved by the IEC code.
                Only evaluated if gbr-always-zero is set to false",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\external-linkage", String.Empty,
				@"A comma separated list of externally linked functions for IEC operators
                NIOS code generation: Possible for MUL and DIV
                PowerPC code generation: Possible for DIV and FDIV",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_RESERVED_REGISTERS, String.Empty, 
				@"A comma separated list of general purpose registers which won't be used by the ELREVIA codegenerator.
                Possible for ARM, CortexM3 and PowerPC code generation.", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_MISALIGNED_ACCESS, true, 
				@"PowerPC code generation: Misaligned memory access possible.
                Memcopy is performed 4 byte-wise. On some platform this misalignment may lead to alignment exceptions", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\generate-real-to-integer-native", false,
				@"Only for PowerPC code generation:
                If true inline code is generated for conversions from LREAL/REAL to integer. 
                Else an external function is called. Attention: Inline code uses the rounding mode of
                the processor (The rounding mode set in the RN filed of the FPSCR register)
                The external function always rounds to nearest integer according to IEC61131-3.
                ",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\double-precision-floating-point-apu", false,
				"PowerPC code generation: Enable the double precision floating point APU",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\single-precision-floating-point-apu", false, 
				@"PowerPC code generation: Enable the single precision floating point APU.
                Only evaluated if double-precision-floating-point-apu is false", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_VECTORUNIT, false,
				@"PowerPC code generation: Enable the vector floating point APU.
                Only evaluated if double-precision-floating-point-apu and single-precision-floating-point-apu are false",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\embedded-floating-point-unit", false, 
				@"PowerPC code generation: Enable the single floating point unit.
                Only evaluated if 'Floating Point Unit' is false", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_RTS_OPERATING_SYSTEM, String.Empty,
				@"MIPS code generation: The operating system of the runtime. Should be used for Linux runtime systems.
                The only supported value is 'LINUX'",
				String.Empty, // no plug-in component
				null, new Version(3,5,0,10)));
			AddSetting(_tsm.RegisterSetting("codegenerator\\floating-point-precision", String.Empty,
				@"CortexM3 (ARM Thumb2) code generation: Type of the floating point unit.
                The only supported value is 'single' to use the FPU only for REAL.
                Only evaluated if 'Floating Point Unit' is 'false'", 
				String.Empty, // no plug-in component
				null, new Version(3,5,4,0)));
			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_C_CALLING_CONVENTION, String.Empty, 
				@"x86 and ARM code generation: The used calling convention of the c-compiler. The only supported value is 'CDECL'
                Only used with the attribute 'c-calling-convention' for external functions to call with the CDECL calling convention",
				String.Empty, // no plug-in component
				null, new Version(3,5,1,0)));
			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_CESTACKFRAME, false, 
				"ARM code generation: Use the stack layout of WindowsCE",
				String.Empty, // no plug-in component
				null, null));
			// The key contains spaces. Keys are stored exactly as given, so a lookup must include
			// the spaces as well.
			AddSetting(_tsm.RegisterSetting("codegenerator\\24 bit mode", false, 
				"This setting is obsolete and will have no effect",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\dpp-instance", -1, 
				"C167 code generation: DPP register number used for instance data access.",
				String.Empty, // no plug-in component
				null, null));
			// The only register setting with a non-negative default: 2. The instance and dppN
			// register settings around it default to -1.
			AddSetting(_tsm.RegisterSetting("codegenerator\\dpp-stackpointer", 2, 
				"C167 code generation: DPP register number used for the stack access",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\dppN", -1, 
				"C167 code generation: Page offset loaded to dppN. Used for global data access.",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\compiler", "Keil", 
				"C167 code generation: Used C-Compiler. Possible values are: 'Keil', 'Tasking VX', 'BSO', 'GNU'",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_ATOMIC_READ_WRITE_64BIT, false,
				"ARM, CortexM3 (ARM Thumb2) and x86 code generation: If true special instructions are used for atomic access to 64-bit integers",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_HEXFILE, false, 
				"Activates the command for the generation of a hex file for the active application",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_LTICK, false,
				@"x86 and x86-64 code generation: If false, LTIME() is called for the __GETLTICK operator.
                Else code is generated to access the tick count register. This may be faster.
                Depends also from the compile attribute 'LTICK'", 
				String.Empty, // no plug-in component
				null, new Version(3,5,6,20)));
			// Unlike most descriptions, this one is a regular string with \r\n escapes and leading
			// spaces rather than a verbatim string. Both forms produce multi-line text.
			AddSetting(_tsm.RegisterSetting("codegenerator\\external-real-string-conversions", false,
				"Compilerversion >= 3.5.7.0\r\n                If 'true' conversions between string and REAL/LREAL types are handled by external function calls\r\n                The appropriate functions must be available in the runtime system.",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting(CGConstants.TRG_GENERATE_DIV, false, 
				@"CortexM3 (ARM Thumb2) code generation: The codegenerator generates SDIV/UDIV instruction for the DIV operator.
                Otherwise an external function call is generated", 
				String.Empty, // no plug-in component
				null, new Version(3,5,7,0)));
			AddSetting(_tsm.RegisterSetting("codegenerator\\EABIStackFrame", false,
				@"PowerPC code generation:
                Attention:
                The stack frame of the ELREVIA PowerPC and PowerPC VLE codegenerator changed in a way that it is now according to Embedded
                Application Binary Interface (EABI) and thus the same in ELREVIA application context and in C context. This requires an
                adaptation of the runtime system layer, which implicitly relies on the stack frame of the ELREVIA application.

                Following functions of SysCpuHandlingOS.c must be adapted:

                -SysCpuGetInstancePointer()
                This function is used to get the instance pointer, which is placed on the stack by the ELREVIA application relatively to the base pointer.The relative offset of the instance pointer to the base pointer changed from 16 byte to 8 byte.

                - SysCpuGetCallstackEntry2():
                To roll back the call stack in case of an exception or a breakpoint in the ELREVIA IDE, this function gets the necessary information like the return address and the previous base pointer, by using the current base pointer.
                As the stack frame of ELREVIA application context and the C context is usually different, there is an differentiation between those contexts. This is not necessary anymore and the implementation may be the same for both contexts now, which is usually implemented in the function SysCpuGetCallstackEntry().

                - SysCpuSearchOnStack_():
                In case of an exception in an external C function and the case that SysCpuGetCallstackEntry2() was not able to roll back  the call stack, it is tried to find a pattern, placed by the ELREVIA application on the stack.This allows to roll back the call stack of the ELREVIA application independent of the number of nested function call in the external C implementation.As the stack frame is the same for both contexts now, this function is not needed and should return ERR_NOTIMPLEMENTED.

                Please refer to the interface documentation of the SysCpuHandling interface in Components/SysCpuHandlingItf.h of your runtime toolkit for more detailed information and to the example implementation of the described functions in SysTemplates/Sys/SysCpuHandlingOS.c of your runtime toolkit.
                ",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\memcopy-bytewise", false,
				@"x86 code generation only: Code is generated that copies memory byte by byte and not wordwise.
                Only necessary if memory can't be accessed wordwise", 
				String.Empty, // no plug-in component
				null, new Version(3,5,9,60)));
            // Both data breakpoint limits default to 0, the size here and the count below. The
            // count is checked separately from runtime_features\data_breakpoints_supported, which
            // has its own default of false.
            AddSetting(_tsm.RegisterSetting("codegenerator\\max_data_breakpoint_size", 0,
                @"The maximum size in bytes a data breakpoint can be set.
                Until now data breakpoints are possible only for x86 and x86-64 with windows runtime systems and the ELREVIA realtime runtime",
                String.Empty, // no plug-in component
                null, null));
            AddSetting(_tsm.RegisterSetting("codegenerator\\max_data_breakpoint_number", 0,
                @"The maximum number of available data breakpoints.
                 Until now data breakpoints are possible only for x86 and x86-64 with windows runtime systems and the ELREVIA realtime runtime",
                String.Empty, // no plug-in component
                null, null));
            AddSetting(_tsm.RegisterSetting("codegenerator\\use-breakpoint-register", true, 
				@"PowerPC code generation: Initialise and use the count register as breakpoint register.
                Default value (=true) is strongly recommended!", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("codegenerator\\memory-barrier", false, 
				@"Code is generated for operator __MemoryBarrier. Implemented for x86, x86-64, ARM and ARM-Thumb2.                
                For all other codegenerators the operator is replaced by an empty instruction without a breakpoint position.
                For x86 a 'mfence' instruction is generated. For ARM a DMB (data memory barrier) instruction. 
                The target setting is necessary because not all versions of the cpu supports these instructions.                
                In general a memory barrier may be necessary in parallel processing because of out-of-order execution of instructions.", 
				String.Empty, // no plug-in component
				null, null));
		}
		
		/// <summary>
		/// Registers the visualization, keyboard and text list settings. Most of them pass null for
		/// both versions; a few font and drawing settings set both versions to the same value.
		/// </summary>
		private void RegisterVisuSettings()
		{
			// Holds String.Empty and is passed as the component for most target visualization
			// settings. Giving it another value changes all of those registrations together, while
			// the settings that pass String.Empty or a literal component name directly are not
			// affected.
			String cmpTv = String.Empty;
			// Registered with a null default, as are the user-management XML fragments and several
			// application task defaults. No default type can be taken from a null value.
			AddSetting(_tsm.RegisterSetting("visualization\\defaultstyle", 
				null, "Using this optional setting the default style can be set. This style will be used initially when a visualization manager is\r\ninserted to applications below an according device. The value can either be 'none' to start without using a style, a full\r\nname of a visualization style like 'styletitle, 1.2.3.4 (authoringcompany)' or a reference without an explicit version \r\n'styletitle,authoringcompany' to use the recent installed version of this style.\r\nIf this setting is not used, the style last chosen by the developer will be used in such a situation.",
				cmpTv, null, null));

			// The component argument lists three components separated by commas in one string. The
			// default is true, and the description asks devices without this feature to set false.
			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\visualizationinplc",
				true, "Whether the runtime supports the calculations of visualizations. The default value is true for historical reasons so there should be an\r\naccording value of false when the feature is not supported by a plc.",
				"CmpVisuHandler,CmpDynamicText,CmpBitmapPool", null, null));
			
			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\targetvisualization_antialiasing", 
				false, 
				"Whether the implementation of the targetvisualization supports the Anti-aliasing feature", 
				cmpTv, null, null));
			// Both version arguments are 3.5.12.0. The font download settings below likewise pass
			// the same version twice.
			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\targetvisualization_antialiasing_per_single_element", 
				false, 
				"Whether the Anti-aliasing feature can be selected/deselected for each visual element", 
				cmpTv, new Version(3, 5, 12, 0), new Version(3, 5, 12, 0)));
			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\supportslocalvisualizationfiles", 
				false,
				@"Whether access to absolutely referenced local visualization files is possible (typically only on runtimes systems running on the
same PC than the development environment. 				
1=File Transfer settings can be made in the Visualization Manager dialog in the programming system
0=No File Transfer, settings available; default",
				cmpTv, null, null));
			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\transferfilestoplc", 
				true, 
				"No longer evaluated!",
				String.Empty, null, null));
			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\targetvisualization", true, 
				"Whether the targetvisualization is supported. This setting has the value true for historic reason so it must be \r\ndisabled explicitly with a value false if this feature is not supported by a device", 
				cmpTv, null, null));
			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\integratedwebserver", false,
				"Whether the plc has an integrated webserver", 
				String.Empty, null, null));
			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\supportshmiclient", false,
				"Whether the plc supports the remote targetvisualization. In fact the only requirement on a plc for this feature is that it can licensed on the plc.\r\nThe required functionality itself is available when the target setting 'visualization\\targetsupport\\visualizationinplc' yields true.",
				cmpTv, null, null));
			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\webvisualization", false,
				"Whether the webvisualization is supported", 
				String.Empty, null, null));
			// This overload receives two values (false, false) before the description. How the
			// manager uses the second value is decided in RegisterSetting.
			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\webvisualization_client",
				false,
				false,
				"This setting is no longer supported. For that reason a value of true will not work with visualization profiles >= 3.5.2", 
				String.Empty, null, null));
			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\targetvisualization_insertbydefault", 
				true, 
				"Whether a targetvisualization object should be inserted by default when a visualization is inserted the first time to an application below this device", cmpTv, null, null));
			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\webvisualization_insertbydefault", 
				false, 
				"Whether a webvisualization object should be inserted by default when a visualization is inserted the first time to an application below this device", String.Empty, null, null));
			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\targetvisualization_antialiasing_default", 
				false, 
				"Whether antialiasing for the targetvisualization should be active when a visualization is inserted the first time to an application below this device", cmpTv, null, null));
			// The default update rate is 200 ms for new target visualizations. The web
			// visualization below has its own key with the same default.
			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\targetvisualization_defaultupdaterate", 
				200, 
				"Update-rate for newly inserted targetvisualization objects in milliseconds.", 
				cmpTv, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\targetvisualization_supportskeyboard", 
				false,
				"Whether the targetvisualization device has a connected keyboard or is touch only. Information will be used for the decision about using on-screen dialogs or \r\ntext fields for input of values.", 
				cmpTv, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\webvisualization_defaultupdaterate", 
				200, 
				"Update-rate for newly inserted webvisualization objects in milliseconds.", 
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\ActivatedVisualizationExtensions",
				String.Empty, 
				"Using this target setting, a visualization extension can be activated by default. This list can contain a \r\nlist of full names of extensions separated by the '|' character. If the version of an extension is defined with '*',\r\nthe newest version of this extension is used (e.g. Demo-Elemente, * (Company)).\r\nExample: Demo-Elemente, 1.0.0.0 (Company)|Demo-Elemente2, 1.0.0.0 (Company2)", 
				cmpTv, null, null));

			// The default is 0, which means no font download is needed, per the description. Only
			// the value 1 (bitmap download) is listed besides it.
			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\targetvisualization_fontdownloadusage", 
				0, @"For some types of visualizations, a download of fonts is necessary. With this setting,
the type of visualization can be set, as each type do need a different handling of the download. At moment
the following settings are supported: 
0: no font download needed. In this case the user control for further settings is not visible
1: BitmapFontDownload: download via binary data", 
				cmpTv, new Version(3,5,7,0), new Version(3,5,7,0)));
			// This is another two-value overload, with 3 and 3. According to the description, 3
			// means a full download of the fonts in use.
			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\targetvisualization_fontdownloaddefaulttype", 
				3, 3, 
				@"Optional default setting for the type of download. Can be changed in the visumanager. 
0: no font download
1: minimal selection (only usable for targetvisulight)
2: download of range, range has to be selected in the visumanager
3: full download of used fonts", 
				cmpTv, new Version(3,5,7,0), new Version(3,5,7,0)));
			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\targetvisualization_fontdownloadTargetFonts",
				String.Empty, 
				@"Optional list of fonts, that are available on the device and don't need to be considered
for the font download. Will also not be shown in the download dialog. Entry list example: Arial|Tahoma",
				cmpTv, new Version(3,5,7,0), new Version(3,5,7,0)));
			// The default is a Guid in brace text form, naming the font data file creator. A
			// device can replace it with its own implementation of IFontDownloadDataCreator.
			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\targetvisualization_fontdownloadFontFileCreatorGuid",
				"{4ED9F310-1B27-4CD0-B043-8F7A66C3C8AB}", 
				@"Optional guid of own implementation to fill the font-datafile. Class has to 
implement interface IFontDownloadDataCreator of plugin +VisualObject",
				cmpTv, new Version(3,5,7,0), new Version(3,5,7,0)));

			AddSetting(_tsm.RegisterSetting("visualization\\targetsupport\\remotetargetvisualization", 
				true, 
				"Whether the remote target visualization is supported", 
				cmpTv, null, null));
			
			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\UseUnicodeStrings", 
				false, 
				"Whether unicode strings should be used for that device. If this target setting exists the \r\noption use unicode settings in the visualization manager is initialized with this value.", 
				cmpTv, null, null));
			
			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\TargetVisuLight",
				false, 
				"Whether the target visu light is used for that device. The target visu light has not the full feature set \r\nof the targetvisualization but generates less code and less data for small visualizations.",
				cmpTv, null, null));

			// The default is -1 for polygon points, and for polyline points below. The
			// descriptions say -1 means no limit and applies only when TargetVisuLight is active.
			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\MaxNumOfPolygonPoints",
				-1, "Only if 'visualization\\TargetConstraints\\TargetVisuLight' is active! Allows limiting the maximal number of points a polygon can have.\r\nA value of -1 will mean no limitation at all.",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\MaxNumOfPolylinePoints",
				-1, "Only if 'visualization\\TargetConstraints\\TargetVisuLight' is active! Allows limiting the maximal number of points a polyline can have.\r\nA value of -1 will mean no limitation at all.",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\InteriorRotationElements", String.Empty,
				"This setting allows specifying for which elements the interior rotation of visualization elements is supported. \r\nThe value is a a string containing the canonical names of visualization elements separated by the pipe character '|'.\r\nThe default for this setting is an empty string meaning no element supports this feature.\r\nSince runtime version 3.5.4, the interior rotation is supported for the following elements \r\n(already in the appropriate syntax) when the targetvisualization is based on GDIPlus (Windows, not CE) or Qt:\r\nRectangle|Rounded Rectangle|Ellipse|Image",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\TargetColorValues", String.Empty,
				"This setting allows the restriction of colors that are available for the visualization. The value is a string \r\nconsisting of a list of color values (decimal or hexadecimal) in RGB-order specifying an available color each.\r\nThe values in this list are separated by the pipe character '|'",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\TargetColorValuesBGR", String.Empty,
				"This setting allows the restriction of colors that are available for the visualization. The value is a string \r\nconsisting of a list of color values (decimal or hexadecimal) in BGR-order specifying an available color each.\r\nThe values in this list are separated by the pipe character '|'",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\TargetVisualElements\\AvailableElements",
				String.Empty, 
				"A list of visual elements which are supported by the device. If this list is empty all elements of the active visualization profile\r\nare available. Only one of the both targetsettings 'AvailableElements' and 'NotAvailableElements' should be used to restrict the number of available elements. \r\nThe control NativeControl has had another behaviour until V3.5.6. If only these special control is in the list also all other controls of the active visualization \r\nprofile are available. For additional controls which must be activated by the target use the target setting AdditionalAvailableElements.",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\TargetVisualElements\\AdditionalAvailableElements",
				String.Empty, "A list of additional visual elements which must be activated and which are supported by the device.", String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\TargetVisualElements\\NotAvailableElements",
				String.Empty, "A list of visual elements which are not supported by the device. If this list is empty all elements of the active profile\r\nare available.  Only one of the both targetsettings 'AvailableElements' and 'NotAvailableElements' should be used to restrict the number of available elements.",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\TargetImageFormats",
				String.Empty, "A list of supported image formats that can be used for images in visualizations on this device, and in fact are supported by the device. \r\n" +
				"The value is a string containing a list of image formats separated by the pipe character '|'. A typical value could be '*.bmp|*.jpg|*.png|*.svg'.\r\nThe meaning of '*.svg' is a little bit different than the other values. The difference is that the svg format will be allowed\r\nby the programming system in any case. Depending on whether this format is supported by the plc, it will downloaded directly or \r\nit will be converted to a supported image format (typically png) during download.", 
				cmpTv, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\ImageFormatsToConvert", String.Empty, "All image formats in this value are converted to the bmp format 24 bit before they are downloaded to the device. The content of this\r\nvalue is a string containing a list of image formats separated by the pipe character '|' like '*.jpg|*.png'.",
				String.Empty, null, null));

			// The default is 0, which per the description means no restriction. The next key
			// limits elements per visualization with the same 0 convention.
			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\MaxNumOfVisualizations", 0, "Optional setting to restrict the maximal number of visualizations that may be downloaded to the plc. A value of 0 means no restriction at all.",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\MaxNumOfElementsPerVisualization", 0, "Optional setting to restrict the maximal number of elements within a single visualization that may be \r\ndownloaded to the plc. A value of 0 means no restriction at all.",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\SupportedBMPBitCounts", String.Empty, "Optional setting that allows to specify the color depths of images of the format '*.bmp'. If the format of an image is not \r\ncontained with the given list, it will be converted to a 24-Bit BMP during download. The value is a string containing\r\nof color depths separated by the pipe character '|' like '8|16",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\SupportedSVGProfile", "Full", "This setting allows to specify whether the device supports only the limited SVG-Profile 'SVG-Tiny'. \r\nIn this situation ELREVIA will evaluate SVG images and convert them during download if necessary.\r\nAt the moment only the values 'Tiny' or 'Full' are supported. Default value is 'Full'.\r\nTypically Qt based targetvisualizations only support the tiny profile.",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\SupportGradientFill", 
				false, "Setting to control whether the 'gradient-fill' feature for colors will be supported by the device.\r\n(Note: currently available for Windows, Linux, however not WinCE). \r\nIf the setting is missing, compile messages will appear with visualization projects containing gradient fill definitions.",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\SupportButtonImagePosition", 
				false,
				true, 
				"This setting allows to configure where images are located on buttons. For accordingly recent runtimes, this setting should be true",
				String.Empty, new Version(3,5,1,0), null));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\SupportSemiTransparentDrawing", 
				false, 
				"When this setting is true, the device is able to draw semitransparent. In the visualization-editor, it is possible to set an transparency value with the color",
				String.Empty, null, new Version(3,5,6,0)));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\TransferSvgAndConvertedImagesDefaultValue", 
				false, 
				"This setting contains the default value for the flag, whether both svg images and converted images have to downloaded to the plc",
				String.Empty, null, new Version(3,5,6,0)));
			
			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\TargetDisplaySize\\width", 
				0, 
				"The display width of the targetvisualization. This can be specified to see an according hint in the offline visualization editor",
				String.Empty, null, null));
			
			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\TargetDisplaySize\\height", 
				0, 
				"The display height of the targetvisualization. This can be specified to see an according hint in the offline visualization editor",
				String.Empty, null, null));

			// Passes its own literal component name instead of cmpTv, so changing cmpTv does not
			// affect this registration. Both version arguments are 3.5.9.0.
			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\SupportRealPaintCommands", 
				false, 
				@"Setting to control whether the paint commands based on floating point coordinates, used for absolute movement, will be supported by the device.
(Note: currently available like this:
Windows: always supported, 
Linux / QT based visuclient: always supported,
WinCE: never supported). 
If the setting is missing or has the value false, compile warnings will appear with visualization projects 
with active option for paint commands based on floating point coordinates. The painting of absolute movement will be done with the already existing paint
commands, based on integer point coordinates",
				"CmpTargetVisu", new Version(3,5,9,0), new Version(3,5,9,0)));

			// A dynamic section: the child entries are named by the device, each being the name of
			// a property that the light visualization does not support. Only the section path is
			// cached.
			AddSetting(_tsm.RegisterDynamicSection("visualization\\TargetConstraints\\TargetVisualElementProperties", "If the target setting 'visualization\\TargetConstraints\\TargetVisuLight' is active, the properties for the TargetVisuLight elements can be restricted.\r\nPossible properties which can be restricted:\r\n\t'center-x'\r\n\t'center-y'\r\n\t'colors_normal_state_fill_color'\r\n\t'colors_normal_state_frame_color'\r\n\t'colors_alarm_state_fill_color'\r\n\t'colors_alarm_state_frame_color'\r\n\t'colors_color'\r\n\t'colors_alarm_color'\r\n\t'element-look-line-width'\r\n\t'element-look-fill-attributes'\r\n\t'element-look-line-style'\r\n\t'text-properties-horizontal-alignment'\r\n\t'text-properties-vertical-alignment'\r\n\t'text-properties-font'\r\n\t'texts-text'\r\n\t'absolute-movement-x'\r\n\t'absolute-movement-y'\r\n\t'absolute-movement-rotation'\r\n\t'absolute-movement-scaling'\r\n\t'relative-movement-top-left-x'\r\n\t'relative-movement-top-left-y'\r\n\t'relative-movement-bottom-right-x'\r\n\t'relative-movement-bottom-right-y'\r\n\t'text-variables-text-variable'\r\n\t'font_variables_flags'\r\n\t'font_variables_color'\r\n\t'color_variables_toggle_color'\r\n\t'color_variables_normal_state_frame_color'\r\n\t'color_variables_normal_state_fill_color'\r\n\t'color_variables_alarm_state_frame_color'\r\n\t'color_variables_alarm_state_fill_color'\r\n\t'state_variables_invisible'\r\n\t'absolute-movement-interior-rotation'\r\n\t'dynamic-points-array-of-points'\r\n\t'dynamic-points-number-of-points'\r\n\t'show-frame'\r\n\t'static-id'\r\n\t'bitmap-id-variable'\r\n\t'switch-frame-variable'\r\nExample:\r\n<ts:section name='TargetVisualElementProperties'>\t\r\n\t\t\t\t<ts:section name='NotSupportedElementProperties'>\r\n\t\t<ts:setting name='font_variables_flags' type='string' access='visible'>\r\n\t\t\t\t\t<ts:value>null</ts:value>\r\n\t\t\t\t</ts:setting>\r\n\t\t<ts:setting name='font_variables_color' type='string' access='visible'>\r\n\t\t\t\t\t<ts:value>null</ts:value>\r\n\t\t\t\t</ts:setting>\r\n\t\t\t</ts:section>\r\n</ts:section>\r\n",
				String.Empty, null, null));

			// A dynamic section where each child section is a font name. Inside it, a matching
			// font, its sizes and its styles are given as strings, as in the description's
			// example.
			AddSetting(_tsm.RegisterDynamicSection("visualization\\TargetConstraints\\TargetFonts", "These settings allow to restrict the fonts that are available for the visualization. \r\nIf this section is not available, the default font selection will be available, otherwise only those fonts described here will\r\nbe selectable. If the fonts defined here do not specify explicit font styles, the style options in the font dialog will be disabled.\r\nSee the following example for the concrete configuration of this section:\r\n\t<ts:section name=\"TargetFonts\">\r\n\t\t<ts:section name=\"Arial CE\">\r\n\t\t<ts:setting name=\"WindowsMatchingFont\" type=\"string\" access=\"visible\">\r\n\t\t\t<ts:value>Arial</ts:value>\r\n\t\t</ts:setting>\r\n        <ts:setting name=\"WindowsMatchingFontLight\" type=\"string\" access=\"visible\">\r\n\t\t\t<ts:value>Arial Narrow</ts:value>\r\n\t\t</ts:setting>\r\n        <ts:setting name=\"WindowsMatchingFontMedium\" type=\"string\" access=\"visible\">\r\n\t\t\t<ts:value>Arial Narrow|bold</ts:value>\r\n\t\t</ts:setting>\r\n        <ts:setting name=\"WindowsMatchingFontBlack\" type=\"string\" access=\"visible\">\r\n\t\t\t<ts:value>Arial Black</ts:value>\r\n\t\t</ts:setting>\r\n\t\t<ts:setting name=\"Sizes\" type=\"string\" access=\"visible\">\r\n\t\t\t<ts:value>9,10,12,14</ts:value>\r\n\t\t</ts:setting>\r\n\t\t<ts:setting name=\"Styles\" type=\"string\" access=\"visible\">\r\n\t\t\t<ts:value>light|light_italic|regular|italic|medium|medium_italic|bold|bold_italic|black|black_italic</ts:value>\r\n\t\t</ts:setting>\r\n\t\t</ts:section>\r\n\t</ts:section>\r\n",
				String.Empty, null, null));

			// The default image name is an empty string. The X and Y offsets below default to 0
			// pixels and mark where the display starts in that image.
			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\VisualizationEditorDeviceImageSettings\\ImageName",
				String.Empty, 
				"Necessary for the feature CDS-46160. The name of the additional file in the device info. The device image for the visualization editor must be added in the additional files",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\VisualizationEditorDeviceImageSettings\\OffsetX",
				0, "Necessary for the feature CDS-46160. The offset X in pixels where the display starts in the device image",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\VisualizationEditorDeviceImageSettings\\OffsetY",
				0, "Necessary for the feature CDS-46160. The offset Y in pixels where the display starts in the device image",
				String.Empty, null, null));

			// The presets are 400000 for the visualization memory and 50000 for the paint buffer
			// below. Both can be changed later in the visualization manager.
			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\SizeOfMemoryForVisu",
				400000, "Optional setting to preset the value for memory setting 'Size of Memory for Visu' in the advanced settings of the visualization manager. \r\nThe value can be changed by using the according configuration control at any time.",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\TargetConstraints\\SizeOfPaintbuffer",
				50000, "Optional setting to preset the value for memory setting 'Size of Paintbuffer' in the advanced settings of the visualization manager. \r\nThe value can be changed by using the according configuration control at any time.",
				String.Empty, null, null));

			// The default is the word "default", which selects the predefined key set. If a device
			// gives no basekeys value, every key must come from the additionalkeys dynamic section
			// registered further down.
			AddSetting(_tsm.RegisterSetting("visualization\\keyboardusage\\basekeys",
				"default", @"Allows the usage of a predefined set of keys. If no basekeys setting is given, all available keys must be 
defined in the section 'additionalkeys'. 
Possible values: 'default': the following keys are available (given the key, keycode and a description)
'A' to Z'		0x41-0x5A			letter keys
0 to 9			0x30-0x39			number keys
NUM0 to NUM9	0x60-0x69			number keys in number pad
F1 to F12		0x70-0x7B			function keys
BACKSPACE		0x08	
TAB				0x09	
RETURN			0x0D	
PAUSE			0x13	
SPACE			0x20	
END				0x23	
HOME			0x24	
LEFT			0x25	
UP				0x26	
RIGHT			0x27	
DOWN			0x28	
PRINT			0x2A	
INSERT			0x2D	
DELETE			0x2E	
MULTIPLY		0x6A				*
ADDITION		0x6B				+
SUBTRACT		0x6D				-
COMMA			0x6E				,
DIVIDE			0x6F				/
",
				String.Empty, null, null));
			AddSetting(_tsm.RegisterSetting("visualization\\keyboardusage\\availablemodifiers",
				String.Empty, 
				"Defines exactly those key modifiers that are available on the device. The \r\nvalue must be a comma separated list of the generally available modifiers.\r\nPossible values: 'SHIFT', 'CTRL' and 'ALT'. \r\nIf this restricting setting is not available, all modifiers will be treated as if they were available.",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\keyboardusage\\standardkeyboardhandlingactivebydefault",
				false, "Allows to activate or deactivate standard keyboard handling by default. This setting can later be changed in the Visualization Manager for each project.\r\nIt is deactivated by default since today the majority of devices use touch screens.",
				String.Empty, null, null));

			// A dynamic section where each child setting defines one extra key with an integer
			// code, such as 300 and 301 in the example. The display names are localized in the
			// device description, not here.
			AddSetting(_tsm.RegisterDynamicSection("visualization\\keyboardusage\\additionalkeys",
 @"This section allows the definition of additional keys that should be available in the visualization.
Please see the following example for an explanation of the definition additional keys (two keys EMERGENCY_STOP, MACHINE_SHUTDOWN):
	<ts:section name=""additionalkeys"">
		<ts:setting name=""EMERGENCY_STOP"" type=""integer"" access=""visible"">
		<ts:value>300</ts:value>
		</ts:setting>
		<ts:setting name=""MACHINE_SHUTDOWN"" type=""integer"" access=""visible"">
		<ts:value>301</ts:value>
		</ts:setting>
	</ts:section>
The names of these keys shown to the user can be localized using the according mechanisms of device descriptions. 
Please see the following example:
	<Strings namespace=""keyboardusage"">
		<Language lang=""de"">""
		<String identifier=""EMERGENCY_STOP"">
			NOT AUS
		</String>
		<String identifier=""MACHINE_SHUTDOWN"">
			Maschine ausschalten
		</String>
		</Language>
		<Language lang=“fr“>“
		<String identifier=""EMERGENCY_STOP"">
			Arrêt d’urgence
		</String>
		<String identifier=""MACHINE_SHUTDOWN"">
			Eteindre la machine
		</String>
		</Language>
		<Language lang=""en"">""
		<String identifier=""EMERGENCY_STOP"">
			Emergency Stop)
		</String>
		<String identifier=""MACHINE_SHUTDOWN"">
			Shut down machine
		</String>
		</Language>
	</Strings>
",
				String.Empty, null, null));

			// A dynamic section where the name of each child removes a key defined earlier. Its
			// value is ignored, per the description.
			AddSetting(_tsm.RegisterDynamicSection("visualization\\keyboardusage\\notavailablekeys",
 @"This section allows to remove some of the keys that are previously defined (probably using the ""basekeys"") 
because they are not available on the current platform. Please see the following example (value is ignored):
	<ts:section name=""notavailablekeys"">
		<ts:setting name=""BACKSPACE"" type=""string"" access=""visible"">
		<ts:value/>
		</ts:setting>
	</ts:section>
",
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("visualization\\webvisualization\\includedextensions", 
				String.Empty, 
				"An optional setting that can be used to force the inclusion of webvisualization extension scripts during the \r\ndownload of the webvisualization. Such scripts can be used to extend the functionality of the webvisualization\r\nby elements that are not supported by default (might be PDF, Media-player,...).\r\nThe format of this setting is a comma separated list of object paths referencing external file objects that\r\nare located in libraries typically. Such an object path is then typically of the form <namespace>.<objectname>.", 
				cmpTv, null, null));

			// The text list setting is registered in this group although its prefix is textlist,
			// not visualization.
			AddSetting(_tsm.RegisterSetting("textlist\\supportedbydevice", 
				true, "This setting can be set on the plc whether text lists can be inserted", String.Empty, null, null));
		}

		/// <summary>
		/// Registers the trace settings. The first and the third tie themselves to a component and
		/// set the first version argument to 3.4.2.0. The middle one only matters when tracemanager
		/// is false.
		/// </summary>
		private void RegisterTraceSettings()
		{
			AddSetting(_tsm.RegisterSetting("trace\\tracemanager", false,
				"Whether to use the runtime system component CmpTraceMgr or the old, application based trace", 
				"CmpTraceMgr", new Version(3,4,2,0), null));

			AddSetting(_tsm.RegisterSetting("trace\\max-area-size", -1,
				"The maximum area size for the trace application. Only used if target setting tracemanager is false.", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("trace\\systemtasks", String.Empty,
				"List of system tasks in the runtime system that are supported by CmpTraceMgr", 
				"CmpTraceMgr", new Version(3,4,2,0), null));

		}

		private void RegisterAlarmSettings()
		{
			AddSetting(_tsm.RegisterSetting("alarmmanager\\alarms", false, @"Boolean:
0: Alarm management is disabled [Default].
1: Alarm management is enabled in the runtime, i.e. the programming system allows to insert an alarm configuration", 
				String.Empty, // no plug-in component
				null, null));

			// The component string here is a short name, while the page size below passes a
			// different component string. Each string is sent to the manager exactly as written.
			AddSetting(_tsm.RegisterSetting("alarmmanager\\storage", false, @"Boolean:
			0: Persistent storage of alarms is disabled [Default].
			1: Persistent storage of alarms is enabled in the runtime, i.e. the programming system allows to insert an alarm storage object", 
				"CAAStorage", null, null));

			AddSetting(_tsm.RegisterSetting("alarmmanager\\pagesize", 4096, 
				"The page size in bytes of the sqlite alarm storage database",
				"CmpCAAStorage", new Version(3,5,11,10), new Version(3,5,11,10)));
		}
        
        /// <summary>
        /// Registers the trend recording settings. The flag has the opposite sense from similar
        /// keys: its default false means trend recording is enabled.
        /// </summary>
        private void RegisterTrendSettings()
		{
			AddSetting(_tsm.RegisterSetting("trendrecording\\disabled", false, @"Boolean:
0 (=False): Trend recording is enabled [Default].
1 (=True): Trend recording is disabled in the runtime, i.e. the programming system does not allow to insert a trend recording", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("trendrecording\\pagesize", 4096, 
				"The page size in bytes of the sqlite trend storage database",
				"CmpCAAStorage", new Version(3,5,11,10), new Version(3,5,11,10)));
		}

		/// <summary>
		/// Registers the task configuration settings. Value types vary by key:
		/// default-watchdog-sensitivity is the string "1" while maxwatchdogsensitivity is the int
		/// 10, so code that compares the two has to convert between them.
		/// </summary>
		private void RegisterTaskSettings()
		{
			AddSetting(_tsm.RegisterSetting("taskconfiguration\\default-watchdog-sensitivity", "1",
				"defining the default watchdog sensitivity", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\watchdog-enabled", false, 
				"IEC Task Watchdog is enabled", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\default-watchdog-time", "",
				"The default watchdog time", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\supportprofiling", false, 
				"obsolete: The Profiling functionality is supported, the resp. dialogs are available in the Task-Editor", 
				String.Empty, // no plug-in component
				null, null));
			// A runtime_features key registered in the task group. A maintainer looking for it in
			// RegisterRuntimeSettings will not find it.
			AddSetting(_tsm.RegisterSetting("runtime_features\\cycle_control_in_iec", false,
				"1 = Task FB is always called, irrespective of the application status. The task FB uses this switch to check the status of the task and no longer calls the task POUs in stop state. 0 = CmpApp in the runtime system must evaluate the status of an application and call the task FB accordingly.", 
				String.Empty, // no plug-in component
				null, null));
			
			AddSetting(_tsm.RegisterSetting("taskconfiguration\\supportmicroseconds", false, 
				"1= IEC task cycles in the microsecond range are supported. 0= IEC task cycles in the microsecond range are NOT supported. Only tasks in the millisecond range can be projected. ", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\supportfreewheeling", true, 
				"1= free-running IEC tasks are supported; 0= free-running IEC tasks are NOT supported", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\supportinterval", true, 
				"1= cyclical IEC tasks are supported; 0= cyclical IEC tasks are NOT supported ", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\supportexternal", false, 
				"1= external event-driven IEC tasks are supported; 0= external event-driven IEC tasks are NOT supported ", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\supportevent", false, 
				"1= event-driven IEC tasks are supported; 0= event-driven IEC tasks are NOT supported ", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\supportextendedwatchdog", false, 
				"1= watchdog monitoring of IEC tasks is supported; 0= watchdog monitoring of IEC tasks is NOT supported", 
				String.Empty, // no plug-in component
				null, null));

			// The default is 400000000. Read as microseconds, as the _us suffix suggests, that is
			// 400 seconds.
			AddSetting(_tsm.RegisterSetting("taskconfiguration\\watchdogtimemax_us", 400000000, 
				"Maximum watchdog time; a value exceeding the maximum length within the task configuration will lead to compile errors", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\maxwatchdogsensitivity", 10, 
				"Maximum watchdog sensitivity; a value exceeding the maximum will lead to compile errors", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\supportstatus", false,
				"1= Status IEC tasks are supported; 0= Status IEC tasks are NOT supported", 
				String.Empty, // no plug-in component
				null, null));

			// The task count limits here and below all default to 1, so a device that allows more
			// tasks of any kind must say so explicitly.
			AddSetting(_tsm.RegisterSetting("taskconfiguration\\maxnumoftasks", 1, 
				"Maximum number of IEC tasks ", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\maxeventtasks", 1,
				"Maximum number of event-driven IEC tasks ", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\maxstatustasks", 1, 
				"Maximum number of status tasks ", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\maxintervaltasks", 1, 
				"Maximum number of cyclical IEC tasks ", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\maxexternalevents", 1, 
				"Maximum number of external event-driven IEC tasks ", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\maxfreetasks", 1,
				"Maximum number of free-running IEC tasks ", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\defaulttaskpriority", 0, 
				"Standard priority of an IEC task ", 
				String.Empty, // no plug-in component
				null, null));

			// The range defaults to 0 up to 15. The descriptions call 0 the maximum task priority,
			// so a smaller number means a higher priority.
			AddSetting(_tsm.RegisterSetting("taskconfiguration\\mintaskpriority", 0, 
				"Minimum priority for an IEC task (maximum task priority)", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\maxtaskpriority", 15, 
				"Maximum priority for an IEC task (minimum task priority)", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\cycletimedefault", "t#20ms", 
				"Default values for the cycle time", 
				String.Empty, // no plug-in component
				null, null));

			// Registered with a bool default although the description speaks of a cycle time.
			// Whatever reads this key must expect a bool.
			AddSetting(_tsm.RegisterSetting("taskconfiguration\\externaleventcycletime", false, 
				"Cycle time for an external event task", 
				String.Empty, // no plug-in component
				null, null));

			// The default range runs from 0 to int.MaxValue, so cycle times are not limited until
			// a device narrows them.
			AddSetting(_tsm.RegisterSetting("taskconfiguration\\cycletimemin_us", 0, 
				"Minimum length of time interval; a value under-running the minimum length within the task configuration will lead to compile errors", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\cycletimemax_us", int.MaxValue, 
				"Maximum length of time interval; a value exceeding the maximum length within the task configuration will lead to compile errors ", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\systemtick", String.Empty, 
				"The cycle time must be a integral multiple of the systemtick", 
				String.Empty, // no plug-in component
				null, null));
			
			AddSetting(_tsm.RegisterSetting("taskconfiguration\\timesliceplc_percent", 0, 
				"Cycle time must be a multiple of a calculated factor", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\prohibit-duplicate-priorities", false, 
				"Duplicate use of the same priority for different tasks is not allowed", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\externalevents", String.Empty, 
				"List of names of supported external events ", 
				String.Empty, // no plug-in component
				null, null));

			// A dynamic section whose children describe the task priorities. They are shown in a
			// tooltip, per the description.
			AddSetting(_tsm.RegisterDynamicSection("taskconfiguration\\priorityinfo", 
				"In this section the meaning of the task priorities can be described. An information icon shows the priority information in the tooltip of the configuration window ", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\systemevents\\library", String.Empty, 
				"Name of a library containing general functions needed for event handling; the library will be included automatically in the project when using the event function", 
				String.Empty, // no plug-in component
				null, null));

			// The system event keys describe a single systemevent template path, not one entry per
			// event. The component, event and parameter IDs are stored as strings.
			AddSetting(_tsm.RegisterSetting("taskconfiguration\\systemevents\\systemevent\\eventname", String.Empty,
				"Name for event ", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\systemevents\\systemevent\\description", String.Empty, 
				"Short description for event", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\systemevents\\systemevent\\component-id", String.Empty, 
				"Integer ID of the component providing the event as defined in the library specified by setting library", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\systemevents\\systemevent\\event-id", String.Empty, 
				"Integer ID of the event as defined in the library specified by setting library", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\systemevents\\systemevent\\parameter-id", String.Empty, 
				"Integer ID of the parameter structure as defined in the library specified by setting library", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\systemevents\\systemevent\\parameter-version", String.Empty, 
				"Version of the event parameter, as defined in the library specified by setting library", 
				String.Empty, // no plug-in component
				null, null));

		 	AddSetting(_tsm.RegisterSetting("taskconfiguration\\systemevents\\systemevent\\parameter-struct", String.Empty,
				"Name of the parameter structure as defined in the library specified by setting library", 
				String.Empty, // no plug-in component
				null, null));

			// The four externalevent keys are marked obsolete but are still registered. The id
			// below is the only int among them, with a default of -1.
			AddSetting(_tsm.RegisterSetting("taskconfiguration\\externalevents\\externalevent\\name", String.Empty, 
				"obsolete", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\externalevents\\externalevent\\description", String.Empty,
				"obsolete", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\externalevents\\externalevent\\id", -1,
				"obsolete", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\externalevents\\externalevent\\parameterlist", String.Empty,
				"obsolete", 
				String.Empty, // no plug-in component
				null, null));

			// The default is "-2,-1,-3,0-3". Following the description, the first entry, -2
			// (FixedPinned), is the default for a task, and 0-3 allows cores 0, 1, 2 and 3.
			AddSetting(_tsm.RegisterSetting("taskconfiguration\\multicore-cores", "-2,-1,-3,0-3", 
                @"Number of cores used for IEC-Tasks. Also the core numbers are defined
                    Examples for allowed values:
                    -1:    SequencialPinned
                    -2:    FixedPinned
                    -3:    FreeFloating
                    0 :    Only core number 0 can be configured. 
                    2 :    Only core number 2 can be configured.
                    0-3:   QuadCore target. Core 0,1,2 or 3 can be configured.
                    0,2,6-7: 8 Core target, but not all cores are configurable
                    -1,0,3 : Every core (-1) or core 0 or core 3 can be configured
                    the first core in the list is the default used for a task", 
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("taskconfiguration\\taskgroups\\taskgroups-editable", true, 
				"The task groups can be edited within the taskconfiguration editor",
				String.Empty, // no plug-in component
				null, null));
			AddSetting(_tsm.RegisterSetting("taskconfiguration\\taskgroups\\taskgroup\\groupname", String.Empty, 
				"Name of the task group",
				String.Empty, // no plug-in component
				null, null));			
			// The default core is -1, which the description calls undefined for a task group.
			AddSetting(_tsm.RegisterSetting("taskconfiguration\\taskgroups\\taskgroup\\core", -1, "The core number of the task group. -1 = undefined",
				String.Empty, // no plug-in component
				null, null));			

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\applicationtasks\\defaulttaskpriority", 0,
				"Standard priority of an IEC task",
				String.Empty, // no plug-in component
				null, null));
			
			// The application task defaults here and below, except the priority, are registered as
			// null. The datasources priority defaults to 31 and sets only the second version
			// argument, 3.5.10.0.
			AddSetting(_tsm.RegisterSetting("taskconfiguration\\applicationtasks\\cycletimedefault", null, 
				"Default values for the cycle time",
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\applicationtasks\\defaultkindoftask", null, 
				"Default values for the kind of task",
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\applicationtasks\\defaulteventname", null,
				"<TODO>",
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\applicationtasks\\datasources\\defaulttaskpriority", 31,
				"Priority of the datasources task.",
				String.Empty, null, new Version(3,5,10,0)));

			AddSetting(_tsm.RegisterSetting("taskconfiguration\\applicationtasks\\datasources\\cycletimedefault", null,
				"Default value for the cycle time of the datasources task.",
				String.Empty, null, null));
		}

		/// <summary>
		/// Registers the symbol configuration settings. All six pass the same component string and
		/// use mode strings or ints as their values.
		/// </summary>
		private void RegisterSymbolConfigSettings()
		{
			// A two-value overload with true and false. According to the description, true (a
			// separate child application) is the default, while false is recommended for new
			// devices.
			AddSetting(_tsm.RegisterSetting("symbolconfiguration\\generate_as_separate_application", true, false,
				@"Boolean:
			0: Symbolconfiguration is generated in father application [recommended setting for new devices]
			1: Symbolconfiguration is generated as a separate child application [Default]
			(This setting is only valid if 'symbolconfiguration\\transfer_xml_only' is false.",
				"CmpIecVarAccess", null, null));
        			
			AddSetting(_tsm.RegisterSetting("symbolconfiguration\\transfer_xml_only", false, 
				"Only the XML will be generated, but no binary symbol information or code is actually generated nor downloaded to the device. This is useful for very small devices, or when the symbol configuration logic is on a different device. Usually is combined with the 'symbolconfiguration\\generate_address_info' setting.", 
				"CmpIecVarAccess", null, null));
			
			AddSetting(_tsm.RegisterSetting("symbolconfiguration\\generate_address_info", false, 
                "Include the address information in the generated XML file. This can be used to implement symbolic access without the IecVarAccess component and library, for example directly by a different runtime component, or via the monitoring protocol (PLCHandler library). Useful for small PLCs which don't support OPC or even Symbol Configuration.", 
                "CmpIecVarAccess", null, null));

			AddSetting(_tsm.RegisterSetting("symbolconfiguration\\max-area-size", -1, 
				"Integer defining the maximums size [in bytes] of the memory area for the symbol configuration if it is generated as separate child application.",
				"CmpIecVarAccess", null, null));
			
			// The value is one of four mode strings, and the default is "Allowed". The key below
			// reads the same way but defaults to "Forbidden", and its description says it is
			// ignored when this key is "Forbidden".
			AddSetting(_tsm.RegisterSetting("symbolconfiguration\\include_opcua_information", 
				"Allowed", @"Setting whether the runtime supports and needs extended symbol information (e. G. for OPC UA support): 
                - 'Forced': The feature is selected, and the user cannot edit it. (This hardwires and disables the corresponding checkboxes in the wizard and the symbol config editor.)
                - 'Enabled': The feature is selected, but the user can change it.
                - 'Allowed': The feature is disabled, but the user can change it. (This is the default value if the setting is not present, and the default behaviour for older compiler versions.)
                - 'Forbidden': The feature is disabled, and the user cannot enable it. (This also hides or disables the corresponding settings in the wizard and the symbol config editor.) ", 
				"CmpIecVarAccess", null, new Version(3,5,11,0)));

			AddSetting(_tsm.RegisterSetting("symbolconfiguration\\allow_calls_through_opcua", 
				"Forbidden", @"Setting whether the runtime supports calls into IEC code via IecVarAccess (e. G. for extended UPC UA support).
                This setting will be ignored if 'symbolconfiguration\include_opcua_information' is set to 'Forbidden', or 'symbolconfiguration\generate_as_separate_application' is not set to 'false'. 
                - 'Forced': The feature is selected, and the user cannot edit it. (This value is not recommended, as this feature implies some compile-time overhead.)
                - 'Enabled': The feature is selected, but the user can change it.
                - 'Allowed': The feature is disabled, but the user can change it. (This is the recommended value if the runtime actually supports calls, e. G. through an OPC UA Server or other extension.)
                - 'Forbidden': The feature is disabled, and the user cannot enable it. (This is the default value if the setting is not present, and also hides or disables the corresponding settings in the wizard and the symbol config editor.) ", 
				"CmpIecVarAccess", new Version(3,5,11,0), new Version(3,5,11,0)));
		}
        
        /// <summary>
        /// Registers the recipe settings. The defaults are read from RecipeManOptionsHelper once,
        /// when this method runs, so later changes to the helper do not reach the registered
        /// defaults.
        /// </summary>
        private void RegisterRecipeManSettings()
        {
            AddSetting(_tsm.RegisterSetting("recipemanagement\\supportedbydevice", 
				true, "This setting describes if the device supports the recipemanagement in the runtime", 
                "SysFile,SysSem,SysMem,SysDir,CmpLog", null, null));

			// The cast to int makes the registered default an int, matching the 0 (binary) and 1
			// (textual) values in the description. Without it, the enum value would be passed
			// boxed as the enum type.
			AddSetting(_tsm.RegisterSetting("RecipeManager\\StorageType",
				(int)RecipeManOptionsHelper.StorageType,
				@"With this setting the default storage type of a new created RecipeManager can be defined.
            0 = Binary
            1 = Textual", 
				String.Empty, null, null));
			
			AddSetting(_tsm.RegisterSetting("RecipeManager\\FileExtension",
				RecipeManOptionsHelper.FileExtension,
				"With this setting the default file extension of a new created RecipeManager can be defined.", 
				String.Empty, null, null));
			
			AddSetting(_tsm.RegisterSetting("RecipeManager\\FilePath",
				RecipeManOptionsHelper.FilePath,
				"With this setting the default file path of a new created RecipeManager can be defined.", 
				String.Empty, null, null));
			
			AddSetting(_tsm.RegisterSetting("RecipeManager\\TokenSeparator",
				RecipeManOptionsHelper.TokenSeparator,
				"With this setting the default token separator of a new created RecipeManager can be defined.", 
				String.Empty, null, null));
			
			AddSetting(_tsm.RegisterSetting("RecipeManager\\SelectedColumns",
				RecipeManOptionsHelper.ColumnList,
				"With this setting the default selected columns of a new created RecipeManager can be defined.", 
				String.Empty, null, null));
			
			AddSetting(_tsm.RegisterSetting("RecipeManager\\AutoSaveRecipes",
				RecipeManOptionsHelper.AutoSaveRecipes,
				"With this setting the default for the option 'auto save recipes' of a new created RecipeManager can be defined.", 
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("RecipeManager\\RecipesInPlc",
				true,
				"With this setting the default can be set if the recipe management should be used in the PLC.", 
				String.Empty, null, null));
        }
        
		/// <summary>
		/// Registers the user management and online manager settings. The two XML fragment keys
		/// default to null, and the rest have concrete defaults.
		/// </summary>
		private void RegisterOnlineManagerSettings()
		{
			AddSetting(_tsm.RegisterSetting("device-user-management\\users-and-groups", null,
				"An XML-fragment containing the predefined users and groups for a device", 
				String.Empty, null, null));
			
			AddSetting(_tsm.RegisterSetting("device-user-management\\rights", null, 
				"An XML-fragment containing the predefined rights for a device", 
				String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("device-user-management\\show-access-rights-page", false, 
				"With this setting the 'Access Rights' page can be activated.", 
				String.Empty, 
				null, 
				null));

			// The default is 65536 bytes (64 KiB). According to the description, it is only used
			// for offline boot applications, because online sessions get the size at login.
			AddSetting(_tsm.RegisterSetting("onlinemanager\\communication-buffer-size", 65536, 
				"size of the communication buffer. The target setting is only used for creating offline bootapplication. For online communication the size is transmitted at login.", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("online\\close_windows_on_bootproject", false,
				"all windows get closed when creating a boot project. ", 
				String.Empty, // no plug-in component
				null, null));
			
			AddSetting(_tsm.RegisterSetting("online\\download\\preserve-application", false, 
				"If set, no child applications are supported", 
				String.Empty, // no plug-in component
				null, null));

			// The default of 200 lies inside the 10 ms to 1000 ms range given in the description.
			// Nothing in this registration enforces that range.
			AddSetting(_tsm.RegisterSetting("onlinemanager\\monitoring-interval", 200, 
				"The interval for sending monitoring requests. Valid range is 10ms - 1000ms.", 
				String.Empty, // no plug-in component
				null, null));

			AddSetting(_tsm.RegisterSetting("online\\customizedonlinemgr", false, 
				"If true then the a custom online manager is used. A system interface which implements ILegacyOnlineManager is required. It is used for example to connect to a ELREVIA V2.3 runtime.", 
				String.Empty, // no plug-in component
				null, null));
		}

		/// <summary>
		/// Registers the image pool settings, both as bools. supportedbydevice defaults to true and
		/// RLE compression to false.
		/// </summary>
		private void RegisterImagePoolSettings()
		{
			AddSetting(_tsm.RegisterSetting("imagepool\\supportedbydevice",
				true, "This setting can be set on the plc where the imagepool can be inserted", String.Empty, null, null));

			AddSetting(_tsm.RegisterSetting("imagepool\\rlecompression", false, 
				"If this value is set to true, then this image pool object opens the RLE compression editor for choosing an image file", String.Empty, null, null));
		}

		/// <summary>
		/// Registers the ODX export settings. Apart from the bool export flag, each one is an
		/// empty-string reference, which a device sets when it exports ODX.
		/// </summary>
		private void RegisterODXSettings()
		{
			AddSetting(_tsm.RegisterSetting("odx\\support-odx-export", 
				false, 
				"Defines if ODX export is supported for this device.", 
				String.Empty,
				null, 
				null));

			AddSetting(_tsm.RegisterSetting("odx\\base-variant\\base-variant-id-ref", 
				string.Empty, 
				"Defines the base variant ECU ID which should be used for inheritance.", 
				String.Empty,
				null, 
				null));

			AddSetting(_tsm.RegisterSetting("odx\\base-variant\\base-variant-dlc-ref", 
				string.Empty, 
				"Defines the diagnostic layer ID containing the base variant defined by target setting base-variant-id-ref.", 
				String.Empty,
				null, 
				null));
						
			AddSetting(_tsm.RegisterSetting("odx\\base-variant\\variantidentification-diagcomm-shortname", 
				string.Empty, 
				"Defines the short name of the Variant Identification service defined by the Base Variant (used as DIAG_COMM-SNREF).", 
				String.Empty,
				null, 
				null));
			
			AddSetting(_tsm.RegisterSetting("odx\\base-variant\\variantidentification-out-param-shortname", 
				 string.Empty, 
				"Defines the short name of the out parameter in the Variant Identification service (used as OUT-PARAM-IF-SNREF).", 
				String.Empty,
				null, 
				null));

		}

		/// <summary>
		/// Caches all target settings.
		/// </summary>
		LDictionary<string, IRegisteredTargetSetting> _targetSettings = new LDictionary<string, IRegisteredTargetSetting>();

		/// <summary>
		/// Adds a setting to the list of valid target settings.
		/// </summary>
		private void AddSetting(IRegisteredTargetSetting setting)
		{
			// Keys the cache by the Path reported by the returned object, not by the literal
			// passed to the manager. A null result from the manager would throw a
			// NullReferenceException on setting.Path. Each path may be added only once, since it
			// is the dictionary key.
			_targetSettings.Add(setting.Path, setting);
		}

		#region ITargetSettingsProvider methods

		/// <summary>
		/// Returns the cached object itself, not a copy, so any force applied through
		/// ForceOverrideSetting shows on what this returns. The path must match the stored key
		/// exactly, including any {0} template text.
		/// </summary>
		public virtual IRegisteredTargetSetting GetSetting(string path)
		{
			return _targetSettings[path];
		}
		
		/// <summary>
		/// Returns the cached setting when its default already equals ovrDefaultValue. Otherwise it
		/// returns a duplicate carrying the new default, so the cached entry and its default are
		/// never changed by this call.
		/// </summary>
		public virtual IRegisteredTargetSetting GetSetting(string path, object ovrDefaultValue)
		{
			// The as-cast yields null when the cached object is not a RegisteredTargetSetting. In
			// that case the method returns null, even though the plain GetSetting would return an
			// object.
			RegisteredTargetSetting rts = GetSetting(path) as RegisteredTargetSetting;
			// Uses static object.Equals, so two nulls count as equal and values are compared after
			// boxing. For example, int 3 against int 3 returns the cached object, while int 3
			// against the string "3" makes a copy.
			if(null != rts && !Equals(rts.DefaultValue, ovrDefaultValue))
			{
				// copy this setting so that we can override the default value
				
				// DANGER: only RegisteredTargetSetting supports this interface!
				var copy = rts.Duplicate();
				// Only the copy gets the new default. Callers that hold the cached object still
				// see the registered default.
				copy.DefaultValue = ovrDefaultValue;
				// The local now points to the copy, so the return below hands out the duplicate
				// instead of the cached instance.
				rts = copy;
			}
			
			// Returns the cached instance, a fresh duplicate, or null when no
			// RegisteredTargetSetting is available.
			return rts;
		}

		/// <summary>
		/// Forcefully override the value of specific target setting. Setting remains in effect until UnforceOverrideSetting() is called
		/// </summary>
		public void ForceOverrideSetting(string path, object forcedValue)
		{
			// Unknown paths are ignored without error here, unlike GetSetting, which goes straight
			// to the indexer.
			if(_targetSettings.ContainsKey(path))
			{
				// Only a RegisteredTargetSetting can be forced. Any other implementation stored
				// under the path is left unchanged.
				var rts = _targetSettings[path] as RegisteredTargetSetting;
				if(null != rts)
				{
					// The value is stored before the flag is raised, so Forced is never true while
					// ForcedValue still holds an old value between the two steps.
					rts.ForcedValue = forcedValue;
					// Changes the cached instance in place, so every holder of the object returned
					// by GetSetting(path) sees the force until UnforceOverrideSetting runs.
					rts.Forced = true;
				}
			}
		}

		/// <summary>
		/// Unforce a target setting that was previously forcefully overridden
		/// </summary>
		public void UnforceOverrideSetting(string path)
		{
			// As with forcing, a path that is not in the cache is ignored without error.
			if(_targetSettings.ContainsKey(path))
			{
				// Settings of another implementation type were never forced, so nothing needs to
				// be undone for them.
				var rts = _targetSettings[path] as RegisteredTargetSetting;
				if(null != rts)
				{
					// The flag is lowered before the value is cleared: the reverse of the forcing
					// order, so Forced is never true with a null value between the two steps.
					rts.Forced = false;
					// Clearing the value releases the forced object. Forcing the same path again
					// later starts from a clean state.
					rts.ForcedValue = null;
				}
			}
		}

		#endregion ITargetSettingsProvider methods
	}
	
	#endregion TargetSettingsProvider
}
