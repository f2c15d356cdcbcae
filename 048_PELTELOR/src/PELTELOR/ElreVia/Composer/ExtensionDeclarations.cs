/*
 * Declares the contracts for generating devices from extension declarations. Declaration types
 * (Decl) carry the static ids and parent ids of generated devices, wildcards, IOs, instance
 * references and parameters. Object types (Obj) form a tree of module objects whose string-keyed
 * dictionaries hold the matching runtime objects, each pointing back to its module object and
 * declaration. Wildcard and flexible wildcard types refine the plain device types.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;

using XC = System.Xml.XmlConvert;
using XM = System.Xml.XmlElement;
using PELTELOR.ElreVia.TextDocument;

using PELTELOR.ElreVia.DeviceObject;
using System.ComponentModel;
using System.Runtime.Serialization.Formatters.Binary;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// An IDevGenDecl provides access to the information within one IExtensionDecl
	/// </summary>
	public interface IDevGenDecl : IExtensionDecl
	{
		/// <summary>
		/// Declared items of one extension declaration; parameters are grouped in lists under a
		/// string key.
		/// </summary>
		IEnumerable<IGenDevDeviceDecl> GeneratedDevices { get; }
		IEnumerable<IGenDevInstRefDecl> GeneratedInstRefs { get; }
		IDictionary<string, IList<IGenDevParameterDecl>> GeneratedParameters { get; }
		IEnumerable<IGenDevIODecl> GeneratedIOs { get; }
	}
	
	/// <summary>
	/// Root of a module object tree, returning the top-level device guid for the given
	/// bHiddenAndTransient flag.
	/// </summary>
	public interface IGenDevToplevelModuleObj : IGenDevModuleObj
	{
		Guid GetToplevelDevice(bool bHiddenAndTransient);
		string Name {get;}
		string HiddenName { get;}
	}
	
	/// <summary>
	/// One node of the module object tree: Parent and Children link it, and Instance ties it to a
	/// module instance object.
	/// </summary>
	public interface IGenDevModuleObj
	{
		IGenDevModuleObj Parent {get; set;}
		IList<IGenDevModuleObj> Children  {get;}
		IModuleInstanceObject Instance {get; set;}
		IDictionary<string, IGenDevDeviceObj> Devices {get;}
		IDictionary<string, IGenDevIOObj> IOs {get;}
		IDictionary<string, IGenDevInstRefObj> InstRefs {get;}
		IDictionary<string, IGenDevParametersObj> Parameters {get;}
	}
	
	public interface IGenDevDeviceObj
	{
		IGenDevModuleObj ModuleDeviceObj {get;}
		IGenDevDeviceDecl Decl {get;}
		IDeviceIdentification DeviceIdentification {get; set;}
		/// <summary>
		/// SetDevice reports problems through stError; its flags choose the hidden-and-transient
		/// variant and whether a new device may be generated.
		/// </summary>
		IDeviceObject SetDevice(bool bHiddenAndTransient, bool bGenerateNewIfNecessary, out string stError); 
		void SetDeviceDirectly(bool bHiddenAndTransient, IDeviceObject device);
		IDeviceObject GetDevice(bool bHiddenAndTransient);
		IList<IGenDevIOObj> IOs {get;}
		IGeneratedDeviceProperties OfferingProperties {get;}
		
		/// <summary>
		/// true if this device is a native wildcard
		/// </summary>
		bool AutoInserted { get; }
		
		/// <summary>
		/// Stores/restores the devices stored in the generator data so each device is only created once.
		/// </summary>
		GenDevStoredDevices StoredDevTree(bool bHiddenAndTransient);
	}
	
	public interface IGenDevWildcardObj : IGenDevDeviceObj
	{
		IGenDevWildcardDecl WildcardDecl {get;}
		IEnumerable<IGenDevIODemandObj> DemandedIOs { get; }
	}
	
	/// <summary>
	/// A wildcard that can stand for several devices; FlexiWildcardDecl gives the declared maximum
	/// and DeviceCount the current number.
	/// </summary>
	public interface IGenDevFlexiWildcardObj : IGenDevWildcardObj
	{
		IGenDevFlexiWildcardDecl FlexiWildcardDecl {get;}
		int DeviceCount {get;}
		/// <summary>
		/// AddDevice returns the new device object and RemoveDevice takes one; both report errors
		/// through stError.
		/// </summary>
		IGenDevFlexiWildcardObj AddDevice(out string stError);
		void RemoveDevice(IGenDevFlexiWildcardObj devObj, out string stError);
	}
	
	public interface IGenDevIOObj
	{
		IGenDevModuleObj ModuleDeviceObj {get;}
		IGenDevIODecl Decl {get;}
		IGenDevDeviceObj Device {get; set;}
		ParamLoc ParamLoc {get;set;}
	}
	
	/// <summary>
	/// IO object created from a demand declaration, which adds a description and a property list.
	/// </summary>
	public interface IGenDevIODemandObj : IGenDevIOObj
	{
		IGenDevIODemandDecl DemandDecl {get;}
	}
	
	public interface IGenDevInstRefObj {
		IGenDevModuleObj ModuleDeviceObj {get;}
		IGenDevInstRefDecl Decl {get;}
		IGenDevDeviceObj Device {get; set;}
		string TargetFB {get; set;}
	}
	
	public interface IGenDevInstRefDemandObj : IGenDevInstRefObj
	{
		IGenDevInstRefDemandDecl DemandDecl {get;}
	}

	public interface IGenDevParametersObj
	{
		IList<IGenDevParameterDecl> ParameterDecls {get;}
	}
	
	public interface IGenDevDeviceDecl {
		string DeviceID {get;}
		string ParentDeviceID {get;}
	}
	
	public interface IGenDevWildcardDecl : IGenDevDeviceDecl {
		string WildcardType {get;}
		string Description {get;}
	}
	
	/// <summary>
	/// Flexible wildcard declaration that adds a maximum number of devices.
	/// </summary>
	public interface IGenDevFlexiWildcardDecl : IGenDevWildcardDecl {
		int MaxDevices {get;}
	}
	
	public interface IGenDevIODecl
	{
		string IOID {get;}
		string ParentID {get;}
	}
	
	public interface IGenDevIODemandDecl : IGenDevIODecl
	{
		string Desc {get;}
		IList<string> Properties {get;}
	}
	
	public interface IGenDevInstRefDecl
	{
		string InstRefID {get;}
		string ParentID {get;}
	}
	
	public interface IGenDevInstRefDemandDecl : IGenDevInstRefDecl
	{
		string Desc {get;}
		IList<string> Properties {get;}
	}
	
	
	/// <summary>
	/// Base of the parameter declarations; ConnectorID is nullable, so a parameter need not name a
	/// connector.
	/// </summary>
	public interface IGenDevParameter {
		long ParameterID {get;}
		int? ConnectorID {get;}
		string ElemPath {get;}
	}
	
	public interface IGenDevParameterDecl : IGenDevParameter {
		string ID {get;}
	}
	
	/// <summary>
	/// The add variant declares a parameter by name and type, and the set variant below assigns a
	/// value.
	/// </summary>
	public interface IGenDevAddParameterDecl : IGenDevParameterDecl {
		string ParameterName {get;}
		string ParameterType {get;}
	}
	
	public interface IGenDevSetParameterDecl : IGenDevParameterDecl {
		string Value {get;}
	}

	/// <summary>
	/// Properties of a generated device, as a flat list and grouped by string key, loaded from and
	/// saved to the device description.
	/// </summary>
	public interface IGeneratedDeviceProperties {
		IList<string> AllProperties {get;}
		IDictionary<string, IList<string>> SortedProperties {get;}
		void LoadAtDeviceDescription();
		void SaveAtDeviceDescription();
	}
}
