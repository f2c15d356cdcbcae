using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Decides whether a device fits a connector, either by an explicit allowed-only list or by a
    /// catalogue connector filter built from the collected filter strings.
    /// </summary>
    public class DevChecker
    {
        IDeviceCatalogueFilter m_CatalogueFilter;
        private List<IDeviceIdentification> m_AllowedOnly = new List<IDeviceIdentification>();
        List<string> m_Filter = new List<string>();
        IDeviceObject m_DevObj;

        //if the device object is from a device that has the entry Allowed only its connectors in the filter we need to handle that
        //this is important if this deviceObject can be connected to an explicit connector
        public DevChecker(IDeviceObject devObj, bool bIncludeExplicit)
        {
            m_DevObj = devObj;

            if(devObj == null)
            {
                // With a null device object no filter is built, so Match on a description always
                // returns false.
                return;
            }


            DGH.GetFiltersForDevice(devObj, bIncludeExplicit, m_Filter, m_AllowedOnly);

            // Only used when no allowed-only identifications were collected.
            m_CatalogueFilter = DeviceCatalogue.CreateChildConnectorFilter(m_Filter.ToArray());
        }

        public DevChecker(IExplicitConnector con)
        {
            // No device object here, so the sub-object shortcut in Match never applies.
            m_DevObj = null;

            if(con == null)
            {
                return;
            }

            DGH.GetFiltersForExplicitConnector(con, m_Filter, m_AllowedOnly);


            m_CatalogueFilter = DeviceCatalogue.CreateChildConnectorFilter(m_Filter.ToArray());

        }

        static IDeviceCatalogue s_Catalogue;

        /// <summary>
        /// Lazily created from the first registered catalogue type; stays null if none is
        /// registered, and is then retried on the next access.
        /// </summary>
        public static IDeviceCatalogue DeviceCatalogue
        {
            get
            {
                if (s_Catalogue == null)
                {
                    Guid[] ids = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IDeviceCatalogue).FullName, null);

                    if (ids.Length > 0)
                    {
                        s_Catalogue = (IDeviceCatalogue)ComponentManager.Singleton.CreateInstance(ids[0]);
                    }
                }

                return s_Catalogue;
            }
        }

        public bool Match(IGenDevDeviceObj genDevObj, bool bHiddenAndTransient)
        {
            IDeviceObject devObj = genDevObj.GetDevice(bHiddenAndTransient);

            // A device already held as a sub-object of this device object matches regardless of
            // its identification.
            if(devObj != null && m_DevObj != null && m_DevObj.MetaObject != null && m_DevObj.MetaObject.SubObjectGuids.Contains(devObj.MetaObject.ObjectGuid))
            {
                return true;
            }

            // Falls back to the identification check, which also covers a device object that could
            // not be obtained.
            return Match(genDevObj.DeviceIdentification);
        }
        public bool Match(IDeviceIdentification devId)
        {
            // An identification unknown to the repository never matches.
            IDeviceDescription devDesc = DGH.DeviceRepository.GetDevice(devId);

            if (devDesc != null)
            {
                return Match(devDesc);
            }

            return false;
        }

        /// <summary>
        /// Checks if a device object fits
        /// </summary>
        /// <param name="devDesc">device description</param>
        /// <returns>true if device object has at least one type device connector compatible to one of the specific connector identifications</returns>
        public bool Match(IDeviceDescription devDesc)
        {
            // When allowed-only entries exist, the catalogue filter is ignored entirely.
            if(m_AllowedOnly.Count > 0)//method 1 check the available connectors that are part of the allowed explicit connectors
            {
                foreach(IDeviceIdentification id in m_AllowedOnly) 
                {
                    //additional check is made concering module ids if present
                    if(id is IModuleIdentification)
                    {
                        // A module identification additionally requires the candidate to be a
                        // module with the same module id.
                        if(!(devDesc.DeviceIdentification is IModuleIdentification) || (id as IModuleIdentification).ModuleId != (devDesc.DeviceIdentification as IModuleIdentification).ModuleId)
                        {
                            continue;
                        }
                    }

                    if (id.Id == devDesc.DeviceIdentification.Id && id.Type == devDesc.DeviceIdentification.Type)
                    {
                        // An empty version in an allowed entry accepts any version of that id and
                        // type.
                        if(id.Version == string.Empty || id.Version == devDesc.DeviceIdentification.Version)
                        {
                            return true;
                        }                        
                    }
                }

                return false;
            }
            else//method 2
            {
                return m_CatalogueFilter != null && m_CatalogueFilter.Match(devDesc);
            }
        }
    }
}
