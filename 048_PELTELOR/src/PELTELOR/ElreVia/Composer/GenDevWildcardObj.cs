/*
 * Generator entries for wildcard devices. These carry no device identification, so SetDevice
 * removes their stored device instead of creating one unless an identification is assigned.
 * Flexible wildcards share one list of sibling objects. The public constructor immediately adds
 * one sibling, and AddDevice and RemoveDevice keep the list and the module's Devices dictionary in
 * step, within the declaration's MaxDevices.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	///<summary>
	///Defines a device or a module
	///IGenDevDeviceObj: only for package documentation
	///</summary>
    public class GenDevWildcardObj : GenDevDeviceObj, IGenDevWildcardObj
    {
        
        public GenDevWildcardObj(IGenDevModuleObj devObj, IGenDevWildcardDecl decl, bool bAutoInserted)
            : base(devObj, null, decl, bAutoInserted)
        {
        }
		public IGenDevWildcardDecl WildcardDecl
		{
			get
			{
				return Decl as IGenDevWildcardDecl;
			}
		}
		
		public IEnumerable<IGenDevIODemandObj> DemandedIOs
		{
			get
			{
				// Filters IOs down to demand objects each time it is read.
				return Fun.Cast<IGenDevIODemandObj>(Fun.Filter<IGenDevIOObj>(gio => gio is IGenDevIODemandObj, IOs));
			}
		}
    }
    
    public class GenDevFlexiWildcardObj : GenDevWildcardObj, IGenDevFlexiWildcardObj
    {
    	IList<IGenDevFlexiWildcardObj> m_Devices;
    	public GenDevFlexiWildcardObj(IGenDevModuleObj devObj, IGenDevFlexiWildcardDecl decl, bool bAutoInserted)
            : base(devObj, decl, bAutoInserted)
        {
        	m_Devices = new List<IGenDevFlexiWildcardObj>();
        	
        	string stError;
        	// The error is discarded. With a MaxDevices of 0, no sibling is added.
        	AddDevice(out stError);
        }
    	public GenDevFlexiWildcardObj(IGenDevModuleObj devObj, IGenDevFlexiWildcardDecl decl, IList<IGenDevFlexiWildcardObj> devices, bool bAutoInserted)
            : base(devObj, decl, bAutoInserted)
        {
        	m_Devices = devices;
        }
        

		public IGenDevFlexiWildcardDecl FlexiWildcardDecl
		{
			get
			{
				return Decl as IGenDevFlexiWildcardDecl;
			}
		}
		public int DeviceCount
		{
			get
			{
				return m_Devices.Count;
			}
		}
		
		public IGenDevFlexiWildcardObj AddDevice(out string stError)
		{
			stError = string.Empty;
			
			// For example, with MaxDevices 2 and two siblings already in the list, this returns
			// null with an error.
			if(m_Devices.Count >= FlexiWildcardDecl.MaxDevices)
			{
				stError = string.Format(Strings.DevGen_Err_MaximumFlexibleWildcards_1, WildcardDecl.DeviceID);
				return null;
			}
			
			// Keys are made unique against the existing Devices keys, so several siblings share
			// one declaration. For this reason RemoveDevice searches by reference rather than by
			// DeviceID.
			string stDevID = OH.MakeUnique(WildcardDecl.DeviceID, ModuleDeviceObj.Devices.Keys);
			IGenDevFlexiWildcardObj devObj = new GenDevFlexiWildcardObj(ModuleDeviceObj, FlexiWildcardDecl, m_Devices, false);
			// While this stays null, the SetDevice call below takes the wildcard branch and
			// creates no device.
			devObj.DeviceIdentification = this.DeviceIdentification;
			ModuleDeviceObj.Devices[stDevID] = devObj;
			m_Devices.Add(devObj);
			// The new sibling is returned even when SetDevice reports an error through stError.
			devObj.SetDevice(true, true, out stError);
			return devObj;
		}
		
		/// <summary>
		/// Clearing the identification first makes SetDevice take the wildcard branch, which
		/// deletes the stored hidden device. The entry is then removed under the key that holds
		/// this instance, which can differ from Decl.DeviceID.
		/// </summary>
		public void RemoveDevice(IGenDevFlexiWildcardObj devObj, out string stError)
		{
			devObj.DeviceIdentification = null;
			devObj.SetDevice(true, true, out stError);
			string stKey = Fun.Find(key => object.ReferenceEquals(ModuleDeviceObj.Devices[key], devObj), ModuleDeviceObj.Devices.Keys);
			if (stKey != null)
				ModuleDeviceObj.Devices.Remove(stKey);
			// Removing the sibling from the shared list frees a slot for AddDevice.
			m_Devices.Remove(devObj);
		}
    }
    
}
