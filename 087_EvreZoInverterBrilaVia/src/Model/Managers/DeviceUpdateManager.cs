/*
 * Reads device descriptions from every source of the device repository and wraps each one with the
 * path of its description file and a flag marking the project's current device. It offers them
 * sorted by version, plus a list filtered to one device type. The current device is taken once in
 * the constructor from the parameter set provider. Its identity marks the matching repository
 * entry and supplies the project handle and object GUID used when replacing it. A caller picks an
 * entry through SelectedDeviceDescription, then UpdateUsingSelectedDevice runs the replace batch
 * command with it. OpenDeviceRepository runs the repository installation command.
 */
namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Interfaces;
    using EvreZo.Common;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core;
    using static PELTELOR.ElreVia.Core.SystemInstances;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// This makes use of the elrevia device repository to find drives and to replace the current device with another version.
    /// https://content.helpme-elrevia.com/en/ELREVIA%20Development%20System/_cds_man_using_different_device_repositories.html
    /// </summary>
    public class DeviceUpdateManager : IDeviceUpdateManager
    {
        #region Fields

        /// <summary>
        /// Command for replacing a device with another
        /// </summary>
        private static readonly Guid GUID_REPLACEDEVICECOMMAND = new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}");

        #endregion Fields

        private IDeviceObject15 currentDeviceObject;

        #region Constructors

        internal DeviceUpdateManager(IParameterSetProvider parameterSetProvider)
        {
            // The result is cast with as, and both the repository list and the replace command
            // read this field's identification and meta object, so the provider must return an
            // IDeviceObject15.
            this.currentDeviceObject = parameterSetProvider.GetDevice(false) as IDeviceObject15;
        }

        private List<IDeviceDescription> allDevicesInRepository = new List<IDeviceDescription>();
        private List<IDeviceDescription> ac30DevicesInRepository = new List<IDeviceDescription>();
        //Device ids will Not change unless we add a whole new device otherwise should all have the same type & id
        private readonly int ac30DeviceIdentType = 4099;//Type = IecDevice As 4099
        private readonly string AC30V_DeviceIdentId = "1629 0001";
        private readonly string AC30P_DeviceIdentId = "1629 0002";
        private readonly string AC30P_EIP_DeviceIdentId = "1629 0003";
        private readonly string AC30P_PIO_DeviceIdentId = "1629 0004";

        #endregion Constructors

        #region Properties

        //https://help.elrevia.com/webapp/sample_load_device_repository;product=elrevia;version=3.5.12.20
        public List<IDeviceDescription> AllDevicesInRepository
        {
            get
            {   //Means don't have to read the devices from repository too frequently
                // The list also serves as a cache: it is filled only while empty. The repository
                // is queried once per instance, unless it returned no devices, in which case every
                // get queries it again.
                if (allDevicesInRepository.Count == 0)
                {
                    //Code from https://content.helpme-elrevia.com/en/ELREVIA%20Development%20System/_cds_sample_load_device_repository.html 20/12/2016
                    IDeviceRepository2 repository =
                        ComponentManager.Singleton.CreateInstance<IDeviceRepository2>(GUID_DEVICEREPOSITORY);

                    foreach (IRepositorySource repositorySource in repository.Sources)
                    {
                        foreach (IDeviceDescription devDesc in repository.GetAllDevices(repositorySource))
                        {
                            CustomDeviceDesc newDesc = null;
                            // An entry counts as the current device when both Id and Version
                            // match; Type is not compared. CurrentDeviceDescription keeps the
                            // repository's own description, not the wrapper. If several entries
                            // match, the last one wins; if none match, it stays null.
                            if (this.currentDeviceObject.DeviceIdentification.Id == devDesc.DeviceIdentification.Id &&
                                this.currentDeviceObject.DeviceIdentification.Version == devDesc.DeviceIdentification.Version)
                            {
                                this.CurrentDeviceDescription = devDesc;
                                newDesc = new CustomDeviceDesc(repositorySource, devDesc.DeviceIdentification, devDesc.DeviceInfo, true);
                            }
                            else
                            {
                                newDesc = new CustomDeviceDesc(repositorySource, devDesc.DeviceIdentification, devDesc.DeviceInfo, false);
                            }
                            this.allDevicesInRepository.Add(newDesc);
                        }
                    }
                }
                //Sort valid versions ahead of naughty ones. Displaying invalid ones to user can be useful to help clean up the repository
                allDevicesInRepository.Sort(new DeviceDescComparer());
                // Sorting runs on every get, including cached ones, so a list a caller already
                // holds is reordered in place. Versions that parse are compared numerically, so
                // 1.10.0 sorts after 1.3.1; if either version fails to parse, the comparer
                // compares the version strings, y against x.
                return this.allDevicesInRepository;
            }
        }

        public List<IDeviceDescription> AC30DevicesInRepository
        {
            get
            {
                // Filtered from AllDevicesInRepository, so it shares the same wrapper objects and
                // the current-device flags. Only entries whose Type equals ac30DeviceIdentType are
                // kept. An empty result is not cached, so the filter runs again on the next get.
                if (ac30DevicesInRepository.Count == 0)
                {
                    foreach (IDeviceDescription d in AllDevicesInRepository)
                    {
                        if (d.DeviceIdentification.Type == this.ac30DeviceIdentType)
                        {
                            ac30DevicesInRepository.Add(d);
                        }
                    }
                    //Sort valid versions ahead of naughty ones. Displaying invalid ones to user can be useful to help clean up the repository
                    ac30DevicesInRepository.Sort(new DeviceDescComparer());
                }
                return ac30DevicesInRepository;
            }
        }

        public IDeviceDescription CurrentDeviceDescription { get; set; }

        /// <summary>
        /// Plain backing field; nothing checks that the value comes from the repository lists.
        /// </summary>
        public IDeviceDescription SelectedDeviceDescription
        {
            get
            {
                return this.selectedDeviceDescription;
            }
            set
            {
                selectedDeviceDescription = value;
            }
        }

        #endregion Properties

        #region Methods
        private IDeviceDescription selectedDeviceDescription;
        
        public void OpenDeviceRepository()
        {
            //https://help.elrevia.com/webapp/installation.devicerepository;product=elrevia;version=3.5.12.0;topic=batchcommand;cp=0_8_2_2_2_0_2_6
            string[] referencenames = { "installation", "devicerepository" };
            // The lookup is by reference names. A command that is not registered returns null and
            // the method does nothing, while a found command of another type makes the direct cast
            // throw.
            IStandardCommand standardCmd = (IStandardCommand)SystemInstances.Engine.CommandManager.GetBatchCommand(referencenames);
            Guid guid = this.currentDeviceObject.MetaObject.ObjectGuid;
            
            if (standardCmd != null)
            {
                string[] arguments = standardCmd.CreateBatchArguments();
                // Runs with the command's own default arguments from CreateBatchArguments.
                standardCmd.ExecuteBatch(arguments);
            }
        }

        public void UpdateUsingSelectedDevice()
        {
            // With no selection, the method does nothing.
            if (this.SelectedDeviceDescription != null)
            {
                IDeviceIdentification deviceIdentification = this.SelectedDeviceDescription.DeviceIdentification;

                //Does exist from http://help.elrevia.com/webapp/device.replace;product=elrevia;version=2.4.7.0;cp=0_8_3_4_1_7_16_3
                string[] referencenames = { "device", "replace" };
                IStandardCommand standardCmd = (IStandardCommand)SystemInstances.Engine.CommandManager.GetBatchCommand(referencenames);
                
                if (standardCmd != null)
                {
                    // The arguments are positional: project handle, then the selected device's
                    // type, id and version, then the current device's object GUID. For a selected
                    // entry of type 4099, the second argument is "4099".
                    string[] arguments = { this.currentDeviceObject.MetaObject.ProjectHandle.ToString(), deviceIdentification.Type.ToString(), deviceIdentification.Id, deviceIdentification.Version, this.currentDeviceObject.MetaObject.ObjectGuid.ToString() };
                    standardCmd.ExecuteBatch(arguments);
                }
            }
        }

        #endregion Methods

        /// <summary>
        /// Static, so it is initialised before any instance reads it in AllDevicesInRepository,
        /// even though it is declared last.
        /// </summary>
        private static readonly Guid GUID_DEVICEREPOSITORY = new Guid("{07710466-08C3-40fb-9676-E4A3AEF77B77}");
    }
}
