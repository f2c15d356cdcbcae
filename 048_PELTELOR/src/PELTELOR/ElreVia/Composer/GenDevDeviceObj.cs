/*
 * Links a generator device entry to a project device object, with two slots, one for the normal
 * tree and one for the hidden and transient tree, each kept as a cached reference plus a GUID so
 * that a stale reference can be resolved again. SetDevice is the entry point. A top-level module
 * takes its device from GetToplevelDevice. An entry with an identification first finds a
 * compatible parent up the module chain, then AddOrPersistDevice reuses, replaces or creates the
 * device. An entry without an identification deletes its stored device. AddCompleteDevice creates
 * the device, and AddAutoInserted then registers its sub devices as auto-inserted entries in the
 * owning module's Devices dictionary.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	///<summary>
	///Defines a device or a module
	///IGenDevDeviceObj: only for package documentation
	///</summary>
   	public class GenDevDeviceObj : IGenDevDeviceObj
   	{
		/// <summary>
		/// Project handle for re-resolving either slot. Both slots share it, so setting either slot
		/// overwrites the handle. -1 means no device was recorded, and GetDevice then makes no
		/// attempt to resolve.
		/// </summary>
		private int m_nProj;
		private Guid m_gdDev;
		private Guid m_gdDevHidden;
		/// <summary>
		/// Cached device for the normal slot. It is treated as stale once its MetaObject is null,
		/// and GetDevice then resolves it again from m_gdDev.
		/// </summary>
		IDeviceObject m_Dev;
		IDeviceObject m_DevHidden;

		IGenDevDeviceDecl m_Decl;
		IDeviceIdentification m_DevId;
		IGenDevModuleObj m_ModObj;
		IList<IGenDevIOObj> m_IOs;

		IGeneratedDeviceProperties m_Props;
		
		IGeneratorData m_GenData;

		/// <summary>
		/// True for entries created by AddAutoInserted for sub devices. AddOrPersistDevice never
		/// creates a device for them, and GetDevice drops them from the module when their device is
		/// gone.
		/// </summary>
		bool m_bAutoInserted;
		
		/// <summary>
		/// Both slots start empty. devId is null for wildcard objects, and that null sends
		/// SetDevice into its deletion branch.
		/// </summary>
		public GenDevDeviceObj(IGenDevModuleObj devObj, IDeviceIdentification devId, IGenDevDeviceDecl decl, bool bAutoInserted)
        {
			m_nProj = -1;
			m_gdDev = Guid.Empty;
			m_gdDevHidden = Guid.Empty;
			m_Dev = null;
			m_DevHidden = null;
			
            m_DevId = devId;
			m_ModObj = devObj;
			m_Decl = decl;
			m_Props = null;
			m_bAutoInserted = bAutoInserted;
			m_GenData = null;
			
			m_IOs = new List<IGenDevIOObj>();
        }
		
		public bool AutoInserted
		{
			get
			{
				return m_bAutoInserted;
			}
		}

		public IGenDevModuleObj ModuleDeviceObj
		{
			get
			{
				return m_ModObj;
			}
		}

		/// <summary>
		/// Fetched once from the owning instance's project handle and cached for the life of this
		/// object.
		/// </summary>
		private IGeneratorData GeneratorData
		{
			get
			{
				if(m_GenData==null)
				{
					m_GenData = GenerateCommand.GetGeneratorData(m_ModObj.Instance.MetaObject.ProjectHandle);
				}
				return m_GenData;
			}
		}

		/// <summary>
		/// Hidden devices use the shared GenDevice.StoredHiddenDevices store, and normal devices
		/// use the store of this project's generator data. Both stores map a generator device entry
		/// to a device GUID.
		/// </summary>
		public GenDevStoredDevices StoredDevTree(bool bHiddenAndTransient)
		{
			if(bHiddenAndTransient)
				return GenDevice.StoredHiddenDevices;
			else
				return GeneratorData.StoredDevices;
		}
		
		/// <summary>
		/// Returns the cached device, first resolving it again when it is null or stale and a
		/// handle and GUID were recorded. If the object has vanished and this entry was
		/// auto-inserted, the entry removes itself from the module's Devices under Decl.DeviceID
		/// and the cached value is returned unchanged.
		/// </summary>
		public virtual IDeviceObject GetDevice(bool bHiddenAndTransient)
		{
			if(bHiddenAndTransient)
			{
				if(m_DevHidden == null || m_DevHidden.MetaObject == null)
				{
					if(m_nProj != -1 && m_gdDevHidden != Guid.Empty)
					{
						if(OH.Exists(m_nProj, m_gdDevHidden))
							m_DevHidden = OH.Resolve<IDeviceObject>(m_nProj, m_gdDevHidden);
						else if(AutoInserted)
							ModuleDeviceObj.Devices.Remove(Decl.DeviceID);
					}
				}
				return m_DevHidden;
			}
			else
			{
				if(m_Dev == null || m_Dev.MetaObject == null)
				{
					if(m_nProj != -1 && m_gdDev != Guid.Empty)
					{
						if(OH.Exists(m_nProj, m_gdDev))
							m_Dev = OH.Resolve<IDeviceObject>(m_nProj, m_gdDev);
						else if(AutoInserted)
							ModuleDeviceObj.Devices.Remove(Decl.DeviceID);
					}
				}
				return m_Dev;
			}
		}
		/// <summary>
		/// stError stays empty unless a parent cannot be found or resolved, or a device cannot be
		/// added. The result is always written into the chosen slot, so a null result clears that
		/// slot.
		/// </summary>
		public virtual IDeviceObject SetDevice(bool bHiddenAndTransient, bool bCreateIfNecessary, out string stError)
		{
			stError = string.Empty;
			
			if(AutoInserted && !bHiddenAndTransient)	///if the Device has been autoinserted,
														///the hidden device exists, but there is no normal device
														///So normal device will not be created... 
			{
				bCreateIfNecessary = false;				
			}
			
			// Devices are always resolved and created in the primary project.
			int nProj = Common.PrimaryProject().Handle;
			IDeviceObject devObj = null;
			// For top-level modules the device is only resolved, never created, so
			// bCreateIfNecessary has no effect in this branch.
			if(m_ModObj is IGenDevToplevelModuleObj)
			{
				devObj = OH.Resolve<IDeviceObject>(Common.PrimaryProject().Handle, (m_ModObj as IGenDevToplevelModuleObj).GetToplevelDevice(bHiddenAndTransient));
			}
			else if( DeviceIdentification!=null )
			{
				IGenDevDeviceObj genDevObjParent = FindCompatibleParentDevice(m_ModObj, this, bHiddenAndTransient);
				if(genDevObjParent!=null)
				{
					devObj = AddOrPersistDevice(nProj, StoredDevTree(bHiddenAndTransient), this, genDevObjParent, bHiddenAndTransient, bCreateIfNecessary, out stError);
				}
				else
				{
					stError = string.Format(Strings.DevGen_Err_CouldNotFindParent_1, Decl.DeviceID);
				}
			}
			else //wildcard devices
			{
				// Wildcard branch. The stored GUIDs of the descendants are removed before the
				// object itself. After deletion, RemoveAllStoredChildGuids would return early
				// because the parent no longer exists.
				Guid gdDev = StoredDevTree(bHiddenAndTransient).Get(this);
				if(gdDev != Guid.Empty && OH.Exists(nProj, gdDev))
				{
					using( new NoObjectProtection())
					{
						RemoveAllStoredChildGuids(nProj, gdDev, StoredDevTree(bHiddenAndTransient));
						OH.OM.RemoveObjectWithoutParentCheck(nProj, gdDev);
						StoredDevTree(bHiddenAndTransient).Remove(this);
					}
				}
				devObj = null;
			}
			
			SetDeviceDirectly(bHiddenAndTransient, devObj);

			return devObj;
		}

		/// <summary>
		/// The search starts at the module's parent, or at the module itself when the declaration
		/// names a parent device ID, and then walks up the Parent chain. The first other entry that
		/// matches ParentDeviceID case-insensitively (any entry when ParentDeviceID is null) and
		/// whose device passes DevChecker is returned.
		/// </summary>
		static IGenDevDeviceObj FindCompatibleParentDevice(IGenDevModuleObj devObj, IGenDevDeviceObj genDevObj, bool bHiddenAndTransient)
		{
			IGenDevModuleObj modObjPar = devObj.Parent;
			if(genDevObj.Decl.ParentDeviceID != null)
			{
				modObjPar = devObj;
			}
			while(modObjPar != null)
			{
				// The values are copied first because GetDevice can remove auto-inserted entries
				// from Devices during this loop.
				foreach(IGenDevDeviceObj genDevObjParPro in new List<IGenDevDeviceObj>(modObjPar.Devices.Values))
				{
					// check whether expected parent DeviceID is present
					if( genDevObj != genDevObjParPro &&
					   (genDevObj.Decl.ParentDeviceID == null || GenH.StrEqCI(genDevObjParPro.Decl.DeviceID, genDevObj.Decl.ParentDeviceID)))
					{
						// check whether a matching device is linked with the parent device 
						IDeviceObject devChild = genDevObjParPro.GetDevice(bHiddenAndTransient);
						if(devChild != null)
						{
							// device is already linked with the parent
							DevChecker devCheck = new DevChecker(devChild, true);
							if(devCheck.Match(genDevObj, bHiddenAndTransient))
							{
								return genDevObjParPro;
							}
						}
					}
				}
				modObjPar = modObjPar.Parent;
			}
			return null;
		}
		
		/// <summary>
		/// The parent GUID is the parent device itself when it matches. Otherwise it is an explicit
		/// connector child that matches, and when several connectors match, the last one wins. The
		/// method returns null with an error when neither exists in the project.
		/// </summary>
		private IDeviceObject AddOrPersistDevice(int nProj, GenDevStoredDevices stored, IGenDevDeviceObj genDevObj, IGenDevDeviceObj genDevObjParent, bool bHiddenAndTransient, bool bCreateIfNecessary, out string stError)
		{
			stError = string.Empty;

			Guid gdParent = Guid.Empty;
			if(genDevObjParent.GetDevice(bHiddenAndTransient) != null)
			{
				// check whether a matching device is linked with the parent device 
				IDeviceObject devChild = genDevObjParent.GetDevice(bHiddenAndTransient);
				DevChecker devCheckChild = new DevChecker(devChild, false);
				if(!devCheckChild.Match(genDevObj, bHiddenAndTransient))
				{
					// device is already linked with the parent
					// but does not match... check connectors
					foreach(IExplicitConnector expConChild in OH.EnumChildrenT<IExplicitConnector>(OH.GetStub(devChild.MetaObject)))
					{
						DevChecker devCheck = new DevChecker(expConChild);
						if(devCheck.Match(genDevObj, bHiddenAndTransient))
						{
							// device is already linked with the parent
							gdParent = expConChild.MetaObject.ObjectGuid;
						}
					}
				}
				else
				{
					gdParent = genDevObjParent.GetDevice(bHiddenAndTransient).MetaObject.ObjectGuid;;
				}
			}

			if(gdParent == Guid.Empty || !OH.Exists(nProj, gdParent))
			{
				stError = string.Format(Strings.DevGen_Err_CouldNotResolvParent_2, genDevObjParent.Decl.DeviceID, Decl.DeviceID);
				return null;
			}

			/// find device of genDevObj;
			Guid gdDev = stored.Get(genDevObj);
			IDeviceObject devObj = null;
			// For example, DeviceID "Drv" in instance "M1" gives the base name "Drv_M1" followed
			// by the amendment string, made unique under the parent.
			string stName = DGH.MakeDevNameUnique(nProj, gdParent, genDevObj.Decl.DeviceID + "_" + genDevObj.ModuleDeviceObj.Instance.InstanceName + Strings.DevGen_DevNameAddmendment, gdDev);
			// Nothing is stored yet, so a device is created only when creation is allowed and the
			// entry is not auto-inserted. Otherwise gdDev stays empty and the final else returns
			// null.
			if(gdDev == Guid.Empty)
			{
				/// new device creation
				if(bCreateIfNecessary)
				{
					if(genDevObj.AutoInserted)
					{
						return null;
					}
					devObj = AddCompleteDevice(nProj, genDevObj, stName, gdParent, Guid.NewGuid(), stored, bHiddenAndTransient);
					if(devObj == null)	// create if missing, but not possible
					{
						stError = string.Format(Strings.DevGen_Err_CouldNotAddToParent_2, Decl.DeviceID, genDevObjParent.Decl.DeviceID);
						return null;
					}
					gdDev = devObj.MetaObject.ObjectGuid;
				}
			}

			if(gdDev != Guid.Empty)
			{
				// The stored GUID no longer exists in the project. Auto-inserted entries give up.
				// Others are recreated under a new GUID when allowed, or else return null.
				if(!OH.Exists(nProj, gdDev) )
				{
					if(genDevObj.AutoInserted)
					{
						return null;
					}
					if(bCreateIfNecessary)
					{
						devObj = AddCompleteDevice(nProj, genDevObj, stName, gdParent, Guid.NewGuid(), stored, bHiddenAndTransient);
						if(devObj == null)	// create if missing, but not possible
						{
							stError = string.Format(Strings.DevGen_Err_CouldNotAddToParent_2, Decl.DeviceID, genDevObjParent.Decl.DeviceID);
							return null;
						}
						gdDev = devObj.MetaObject.ObjectGuid;
					}
					else
					{
						gdDev = Guid.Empty;
					}
				}
				if(gdDev == Guid.Empty)
					return null;

				if(devObj == null)
					devObj = OH.Resolve<IDeviceObject>(nProj, gdDev);
				
				// A replacement keeps the hidden and transient nature of the existing device, not
				// the mode of the request.
				bool bDevTransient = devObj is IHiddenObject && devObj is ITransientObject;

				/// check whether existent device is compatible with demand
				if(!DGH.DevIdEq(devObj.DeviceIdentification, genDevObj.DeviceIdentification))
				{
					/// find a device in the library with the matching version and type
					if(bCreateIfNecessary)
					{
						if (genDevObj.AutoInserted) {
							return null;
						}
						// The replacement reuses the old name and GUID, so references to this GUID
						// stay valid after the old object is removed.
						string stDevName = devObj.MetaObject.Name;
						Guid subGuid = devObj.MetaObject.ObjectGuid;
						using( new NoObjectProtection())
						{
							///remove all Guids of the child's children stored by DevStore 
							RemoveAllStoredChildGuids(nProj, subGuid, stored);

							OH.OM.RemoveObjectWithoutParentCheck(devObj.MetaObject.ProjectHandle, devObj.MetaObject.ObjectGuid);
							gdDev = Guid.Empty;
						}
						devObj = AddCompleteDevice(nProj, genDevObj, stDevName, gdParent, subGuid, stored, bDevTransient);
						if(devObj == null)	// create if missing, but not possible
						{
							stError = string.Format(Strings.DevGen_Err_CouldNotAddToParent_2, Decl.DeviceID, genDevObjParent.Decl.DeviceID);
							return null;
						}
						gdDev = devObj.MetaObject.ObjectGuid;
					}
				}

				// Also reached with a mismatched identification when creation is not allowed, and
				// the existing device is then kept as it is.
				return devObj;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// DGH.AddDevice returns Guid.Empty on failure, and then no slot is touched. On success the
		/// device is stored in this object's slot, and its sub devices are registered.
		/// </summary>
		public IDeviceObject AddCompleteDevice(int nProj, IGenDevDeviceObj genDevObj, string name, Guid gdParent, Guid gdObj, GenDevStoredDevices stored, bool bHiddenAndTransient)
		{
			Guid gdResDev = DGH.AddDevice(nProj, genDevObj.DeviceIdentification, name, gdParent, gdObj,
			                              bHiddenAndTransient, true);
			if(gdResDev == Guid.Empty)
			{
				return null;
			}

			IDeviceObject devObj = OH.Resolve<IDeviceObject>(nProj, gdResDev);
			SetDeviceDirectly(bHiddenAndTransient, devObj);

			AddAutoInserted(nProj, genDevObj, devObj, bHiddenAndTransient);

			return devObj;
		}
			
		/// <summary>
		/// Walks the created device depth first. Each child device gets an AutoGenProperty and is
		/// linked to the entry keyed "&lt;parent DeviceID&gt;_&lt;child name&gt;". For example,
		/// child "Axis" of "Drv" gives "Drv_Axis", and its child "Enc" gives "Drv_Axis_Enc". Only
		/// in hidden mode are these entries created here; otherwise they must already exist.
		/// </summary>
		public void AddAutoInserted(int nProj, IGenDevDeviceObj genDevObj, IDeviceObject device, bool bHiddenAndTransient)
		{
			if(device.MetaObject.SubObjectGuids.Length > 0)
			{
				IEnumerable<IDeviceObject> devs = OH.EnumChildrenT<IDeviceObject>(device);
				foreach(IDeviceObject subDev in devs)
				{
					ObjHelper.AddProperty(nProj, subDev.MetaObject.ObjectGuid, new AutoGenProperty());
					if(bHiddenAndTransient)	// hack for parameter- und functiongenerator
					{
						GenDevDeviceObj subGenDev = new GenDevDeviceObj(genDevObj.ModuleDeviceObj, subDev.DeviceIdentification,
						                                                new GenDevDeviceDecl(genDevObj.Decl.DeviceID + "_" + subDev.MetaObject.Name, genDevObj.Decl.DeviceID), true);
						genDevObj.ModuleDeviceObj.Devices[subGenDev.Decl.DeviceID] = subGenDev;
					}
					IGenDevDeviceObj subGenDevNew;
					if(genDevObj.ModuleDeviceObj.Devices.TryGetValue(genDevObj.Decl.DeviceID + "_" + subDev.MetaObject.Name, out subGenDevNew))
					{
						
						subGenDevNew.SetDeviceDirectly(bHiddenAndTransient, subDev);
						genDevObj.ModuleDeviceObj.Devices[genDevObj.Decl.DeviceID + "_" + subDev.MetaObject.Name] = subGenDevNew;
						
						if(subDev.MetaObject.SubObjectGuids.Length > 0)
						{
							AddAutoInserted(nProj, subGenDevNew, subDev, bHiddenAndTransient);
						}
					}
					else
					{
						// This return also stops processing of any remaining sibling devices.
						return;	// strange..
					}
				}
			}
		}

		/// <summary>
		/// A null device, or one without a MetaObject, clears the GUID and resets the shared handle
		/// to -1.
		/// </summary>
		public void SetDeviceDirectly(bool bHiddenAndTransient, IDeviceObject device)	// not persisted!
		{
			if(bHiddenAndTransient)
			{
				m_nProj = device!=null && device.MetaObject != null ? device.MetaObject.ProjectHandle : -1;
				m_gdDevHidden = device== null || device.MetaObject == null ? Guid.Empty : device.MetaObject.ObjectGuid;
				m_DevHidden = device;
			}
			else
			{
				m_nProj = device!=null && device.MetaObject != null ? device.MetaObject.ProjectHandle : -1;
				m_gdDev = device== null || device.MetaObject == null ? Guid.Empty : device.MetaObject.ObjectGuid;
				m_Dev = device;
			}
		}
		
		/// <summary>
		/// Removes every descendant's GUID from the store, depth first. The parent's own entry is
		/// left in place, and objects missing from the project end the recursion.
		/// </summary>
		public void RemoveAllStoredChildGuids(int nProj, Guid gdParent, GenDevStoredDevices stored)
		{
			if(!OH.Exists(nProj, gdParent))
			{
				return;
			}
			IMetaObjectStub mosParent = OH.GetStub(nProj, gdParent);

			foreach(Guid subGuid in mosParent.SubObjectGuids)
			{
				stored.Remove(subGuid);
				RemoveAllStoredChildGuids(nProj, subGuid, stored);
			}
		}

		/// <summary>
		/// Null marks a wildcard for SetDevice. Flexible wildcards copy or clear this value through
		/// the setter.
		/// </summary>
		public virtual IDeviceIdentification DeviceIdentification
		{
			get
			{
				return m_DevId;
			}
			set
			{
				m_DevId = value;
			}
		}
		public IGenDevDeviceDecl Decl
		{
			get
			{
				return m_Decl;
			}
		}
		public IList<IGenDevIOObj> IOs
		{
			get
			{
				return m_IOs;
			}
		}
		/// <summary>
		/// Created on first access and bound to this object.
		/// </summary>
		public IGeneratedDeviceProperties OfferingProperties
		{
			get
			{
				if(m_Props == null)
				{
					m_Props = new GeneratedDeviceProperties(this);
				}
				return m_Props;
			}
		}
    }
}
