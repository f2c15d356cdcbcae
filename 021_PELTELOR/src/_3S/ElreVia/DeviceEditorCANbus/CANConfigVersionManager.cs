/*
 * Reads, writes and converts a configuration version that CAN device objects keep as a 32-bit
 * integer parameter on their connectors, and checks it against the project profile and the version
 * of a referenced CANopen stack library. The version is packed one byte per component with the
 * major number in the highest byte: ReadVersionParam unpacks it, and SetVersion and
 * SetRequiredVersion pack it. ConvertConfiguration runs a bulk conversion of every slave under a
 * master. GetSlaveToModify checks out each slave and its modules, ConvertConfigOfSlave chooses an
 * upgrade or a downgrade routine, and the master's version is written last. Each object checked
 * out with GetObjectToModify is handed back through SetObject, with true to keep its changes or
 * false to discard them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
   public class CANConfigVersionManager
   {
      /// <summary>
      /// Latest Version of the ConfigVersion( must be updated if UpgradeTo03050100() or DowngradeTo03050000() is changed ) 
      /// </summary>
      public static readonly Version LATEST_CONFIG_VERSION = new Version(3, 5, 1, 0);

      #region Public Methods

      /// <summary>
      /// Check, if the profile of IEC project is exact or newest.
      /// </summary>
      /// <param name="MinimalVersion">The Minimal Version of the profile which should be allowed</param>
      /// <returns>if the profile of IEC project is exact or newest</returns>
      public static bool CheckVersionProfile(Version MinimalVersion)
      {
         // Returns false when there is no primary project, when the profile cannot be read, or
         // when the profile holds neither a newest nor an exact constraint for the component
         // below.
         Profile primaryProfile;
         string sStorageProfile;
         int nProjectHandle = 0;

         if (APEnvironment.Engine.Projects.PrimaryProject != null)
         {
            nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
         }
         else
            return false;

         if (APEnvironment.ObjectMgr.GetProfile(nProjectHandle, out primaryProfile, out sStorageProfile) && primaryProfile != null)
         {
            // Looks up the constraint the profile holds for one fixed component GUID; any other
            // constraint type falls through to false.
            VersionConstraint verConstraint = primaryProfile.GetVersionConstraint(new Guid("2A785A6D-F546-47d1-9107-6BCAA0F232CF"));
            ExactVersionConstraint exactConstraint = verConstraint as ExactVersionConstraint;
            return (verConstraint is NewestVersionConstraint) || (exactConstraint != null && exactConstraint.Version >= MinimalVersion);
         }

         return false;
      }

      /// <summary>
      /// Gets the ConfigVersion of the master
      /// </summary>
      /// <param name="deviceguid"></param>
      /// <returns></returns>
      public static Version GetConfigVersion(Guid deviceguid)
      {
         Version configVersion = null;

         // Handle 0 is used when there is no primary project, so the lookup below runs against
         // that handle.
         int nProjectHandle = 0;

         if (APEnvironment.Engine.Projects.PrimaryProject != null)
         {
            nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
         }

         // An empty GUID skips the lookup and yields null, as does an object that does not resolve
         // to a device object.
         if (deviceguid != Guid.Empty)
         {
            IMetaObject metaManager = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, deviceguid);

            if (CANHelper.GetDeviceObject(metaManager) != null)
            {
               configVersion = GetConfigVersion(CANHelper.GetDeviceObject(metaManager));
            }
         }

         return configVersion;
      }

      /// <summary>
      /// Gets the required version of the device
      /// </summary>
      /// <param name="managerguid"></param>
      /// <returns></returns>
      public static Version GetRequiredConfigVersion(Guid managerguid)
      {
         Version required = null;
         int nProjectHandle = 0;

         if (APEnvironment.Engine.Projects.PrimaryProject != null)
         {
            nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
         }

         if (managerguid != Guid.Empty)
         {
            // GetDeviceObject yields null for an object that is not a device, which leaves
            // required as null.
            IDeviceObject deviceobject = CANHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, managerguid));

            if (deviceobject != null)
            {
               required = GetRequiredConfigVersion(deviceobject);
            }
         }

         return required;
      }

      /// <summary>
      /// Gets the required version of the device
      /// </summary>
      /// <param name="manager"></param>
      /// <returns></returns>
      public static Version GetRequiredConfigVersion(IDeviceObject manager)
      {
         // Reads the required version, which SetRequiredVersion writes only on the master's CAN
         // connector.
         return ReadVersionParam(manager, CANConstants.CAN_REQUIREDCONFIG_VERSION);
      }

      /// <summary>
      /// Gets the version of the device
      /// </summary>
      /// <param name="device"></param>
      /// <returns></returns>
      public static Version GetConfigVersion(IDeviceObject device)
      {
         // The result is never null for a device with connectors, because ReadVersionParam falls
         // back to an inferred version when nothing is stored.
         return ReadVersionParam(device, CANConstants.CAN_CONFIG_VERSION);
      }

      /// <summary>
      /// Reads the version parameter in the given device
      /// </summary>
      /// <param name="device">the device</param>
      /// <param name="lParamId">the parameter id</param>
      /// <returns>the version in the device specified</returns>
      private static Version ReadVersionParam(IDeviceObject device, Int64 lParamId)
      {
         // Null is returned only for a missing device, missing connectors or a missing converter;
         // otherwise the result is a stored or inferred version.
         if (device != null && device.Connectors != null)
         {
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            if (converter == null)
               return null;

            // The first CAN or remote-device connector that has host parameters decides the
            // result; connectors of other types are passed over, and a stored value that cannot be
            // converted moves on to the next connector.
            foreach (IConnector cConnector in device.Connectors)
            {
               if (cConnector.HostParameterSet != null)
               {
                  if (cConnector.ModuleType == CANConstants.CAN_TYPE || cConnector.ModuleType == CANConstants.REMOTE_DEVICE)
                  {
                     if (cConnector.HostParameterSet.Contains(lParamId))
                     {
                        IParameter parameter = cConnector.HostParameterSet.GetParameter(lParamId);

                        object value = null;
                        TypeClass tc = default(TypeClass);
                        // The stored value is IEC literal text, for example a plain decimal
                        // number, which the converter turns into an integer object.
                        converter.GetInteger(parameter.Value, out value, out tc);
                        UInt32 configuaration;
                        try
                        {
                           // An out-of-range or non-numeric value throws here, and the connector
                           // is skipped rather than the read failing.
                           configuaration = Convert.ToUInt32(value);
                        }
                        catch (Exception)
                        {
                           continue;
                        }

                        // BitConverter yields the bytes in machine order; on a little-endian
                        // machine 50659584 (0x03050100) becomes [0x00, 0x01, 0x05, 0x03].
                        byte[] configVersionBytes = BitConverter.GetBytes(configuaration);

                        if (configVersionBytes.Length != 4)
                           break;
                        else
                        {
                           return new Version(configVersionBytes[3], configVersionBytes[2], configVersionBytes[1], configVersionBytes[0]);
                        }
                     }
                     else
                     {
                        bool bSDOArrayFormat = false;
                        try
                        {
                           // Only a remote-device connector without the SDO-count parameter can be
                           // judged as array format; CAN_TYPE connectors and connectors that have
                           // that parameter give 3.5.0.0.
                           if (cConnector.ModuleType == CANConstants.REMOTE_DEVICE && !cConnector.HostParameterSet.Contains(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS))
                           {
                              if (cConnector.HostParameterSet.Contains(CANConstants.CAN_SDO_START_ADDRESS))
                              {
                                 IParameter10 sdoAddressParameter = cConnector.HostParameterSet.GetParameter(CANConstants.CAN_SDO_START_ADDRESS) as IParameter10;

                                 if (sdoAddressParameter != null)
                                 {
                                    // The type name is compared after lowering its case and
                                    // trimming it, so " LocalTypes:ARRAY..." also counts as array
                                    // format.
                                    if (sdoAddressParameter.ParamType.ToLowerInvariant().Trim().StartsWith("localtypes:array"))
                                       bSDOArrayFormat = true;
                                 }
                                 else
                                    bSDOArrayFormat = true;
                              }
                              else
                                 bSDOArrayFormat = true;
                           }
                        }
                        catch { }
                        // An exception in the probe above is swallowed and leaves the flag false,
                        // which gives 3.5.0.0.
                        if (bSDOArrayFormat)
                           return new Version(3, 5, 1, 0);
                        else
                           return new Version(3, 5, 0, 0);
                     }
                  }
               }
            }

            //when no device version is available
            return new Version(3, 5, 0, 0);
         }

         // Reached only for a null device or null connector collection.
         return null;
      }

      /// <summary>
      /// Checks whether the Version is compatible to the version of the installed stack
      /// </summary>
      /// <param name="ConfigVersion"></param>
      /// <param name="StackVersion"></param>
      /// <returns></returns>
      public static bool IsCompatible(Version ConfigVersion, Version StackVersion)
      { 
         if ((ConfigVersion >= new Version(3,5,1,0) && StackVersion < new Version(3,5,1,0)) || 
            (ConfigVersion < new Version(3,5,1,0) && StackVersion >= new Version(3,5,1,0)))
         {
            //versions are not compatible
            return false;
         }
         return true;
      }

      /// <summary>
      /// Checks, if the ConfigVersion of the canMaster matches to the CANopen Stack version
      /// and if the Version of the Profile fits for the ConfigVersion
      /// </summary>
      /// <param name="canMasterGuid"></param>
      /// <param name="nProjectHandle"></param>
      /// <param name="IoApplication"></param>
      /// <param name="ConfigVersion"></param>
      /// <param name="StackVersion"></param>
      /// <returns></returns>
      public static bool CheckVersion( Guid canMasterGuid, int nProjectHandle, Guid IoApplication, out Version ConfigVersion, out Version StackVersion)
      {
         // The out values are set first so that callers see defined values even when the body
         // throws into the empty catch.
         ConfigVersion = null;
         StackVersion = null;
         try
         {
            //check, whether the config version matches the installed version of the PELTELOR CANopenstack
            ConfigVersion = GetConfigVersion(canMasterGuid);

            StackVersion = null;
            // Every matching referenced library is checked, and the first incompatible one returns
            // false; when none is found, StackVersion stays null and the result is true.
            foreach (string sLibName in APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, IoApplication, "PELTELOR CANopenStack", "PELTELOR - Smart Software Solutions GmbH", true, true))
            {
               string sName, sVersion, sManufacturer;
               APEnvironment.LibraryLoader.ParseDisplayName(sLibName, out sName, out sVersion, out sManufacturer);
               // Malformed version text throws here, ends in the catch and yields true.
               StackVersion = new Version(sVersion);
               System.Version CheckedVersion = StackVersion;
               //for stack versions of the form 0.3x.x.x, the Version of the Stack has to be 
               //interpreted as 3.x.x.x
               if (ConfigVersion != null && StackVersion != null) 
               {
                  if (StackVersion.Major == 0)
                  {
                     string sSubVersion = StackVersion.Minor.ToString();
                     if (sSubVersion.StartsWith("3"))
                     { 
                        sSubVersion = sSubVersion.Remove(0, 1);
                        // A bare minor of 3 leaves an empty remainder, so the version is compared
                        // unchanged as 0.3.y.z; a minor of 310 becomes 3.10.
                        if (!string.IsNullOrWhiteSpace(sSubVersion))
                        {
                           CheckedVersion = new Version(3, int.Parse(sSubVersion), StackVersion.Build, StackVersion.Revision);
                           
                        }
                     }
                  }

                  // When the config version is null, no comparison is made at all, so a master
                  // without a readable version counts as compatible.
                  if (!IsCompatible(ConfigVersion, CheckedVersion))
                  {  //versions are not compatible
                     return false;
                  }
               }
            }

         }
         catch
         {

         }

         // True is also the result after any exception and when no stack library is referenced.
         return true;
      }

      /// <summary>
      /// Converts the devices configuration to the new device description.
      /// </summary>
      /// <param name="canMasterGuid">the guid of the master</param>
      /// <param name="CurrentVersion">the current configversion of all connected slaves</param>
      /// <param name="DestinationVersion">the desired configversion</param>
      /// <param name="stError">return string for a message, if the conversion fails</param>
      /// <returns>false, if an error occured. True otherwise</returns>
      public static bool ConvertConfiguration(Guid canMasterGuid, Version CurrentVersion, Version DestinationVersion, out string stError)
      {
         // Runs in three stages: checking out and validating all slaves, converting them, then
         // committing everything or, through CANCEL, discarding everything.
         int nProjectHandle = 0;
         // Each slave checked out here stays checked out until the commit block or the CANCEL
         // block hands it back.
         List<DeviceContainer> lToModifyDevices = new List<DeviceContainer>();
         IProgressCallback loadProgress = null;
         stError = string.Empty;
         try
         {
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
               nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }

            // A destination above the latest known version cancels at once, before anything is
            // checked out.
            if (DestinationVersion <= CANConfigVersionManager.LATEST_CONFIG_VERSION )
            {
               #region prepare conversion
               // The storage profile is upgraded first when its constraint does not allow 3.5.1.0.
               if (!CheckVersionProfile(new Version(3, 5, 1, 0)))
                  APEnvironment.ObjectMgr.ForceUpgradeStorageProfile(nProjectHandle);

               loadProgress = APEnvironment.Engine.StartLengthyOperation();
               loadProgress.Abortable = true;

               IMetaObjectStub canMaster = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, canMasterGuid);

               if (canMaster != null)
               {
                  if (loadProgress.Aborting)
                     goto CANCEL;
                  // The first pass only checks out and validates, so a missing slave or a missing
                  // description aborts before any slave is converted.
                  loadProgress.NextTask(DeviceEditorCANbus.Strings.PrepareConversion, canMaster.SubObjectGuids.Length, string.Empty);
                  //get the slave devices
                  foreach (Guid g in canMaster.SubObjectGuids)
                  {
                     bool bDevdescMissing = false;
                     loadProgress.TaskProgress(string.Empty);

                     // An empty container (MetaDevice null) marks a child that is not a CANopen
                     // slave and is skipped below, while null marks a failure.
                     DeviceContainer slaveContainer = GetSlaveToModify(g, out bDevdescMissing);
                     if (bDevdescMissing)
                     {
                        // The error text is handed back through stError for the caller to show,
                        // and the rollback then runs at CANCEL.
                        stError = DeviceEditorCANbus.Strings.Error_MissingDevdesc;
                        goto CANCEL; //Error Message, that there is modulized device without a dev desc imported will be shown at the calling method
                     }
                     if (slaveContainer == null || bDevdescMissing)
                        goto CANCEL;
                     
                     if (slaveContainer.MetaDevice != null)
                     {
                        lToModifyDevices.Add(slaveContainer);
                     }
                  }

                  if (loadProgress.Aborting)
                     goto CANCEL;
                  // The task length is the child count, not the number of collected slaves, so the
                  // progress may not reach its end.
                  loadProgress.NextTask(DeviceEditorCANbus.Strings.ConvertingConfig, canMaster.SubObjectGuids.Length, DeviceEditorCANbus.Strings.Devices);
                  //convert the device objects
                  foreach (DeviceContainer slaveContainer in lToModifyDevices)
                  {
                     if (loadProgress.Aborting)
                        goto CANCEL;

                     loadProgress.TaskProgress(slaveContainer.MetaDevice.Name);
                     // bForce is false, so UpgradeTo03050100 or DowngradeTo03050000 returns false
                     // for a slave already at the target layout, and that cancels the whole
                     // conversion.
                     if (!ConvertConfigOfSlave(slaveContainer.MetaDevice, slaveContainer.lMetaModuleList, CurrentVersion, DestinationVersion, false))
                        goto CANCEL;
                  }
               }
               #endregion
            }
            else
               goto CANCEL;
         }
         catch
         {
            // Any exception in the preparation or conversion joins the same rollback path as a
            // user abort.
            goto CANCEL;
         }
         finally
         {
            // The finally also runs when a goto leaves the try, so the progress stops being
            // abortable before either the commit or the rollback.
            if (loadProgress != null)
            {
               loadProgress.Abortable = false;
            }
         }

         #region mark objects for modification
         try
         {
            //save all devices to modify
            foreach (DeviceContainer slaveContainer in lToModifyDevices)
            {
               // SetObject with true keeps the changes made to each checked-out slave and module.
               if (slaveContainer.MetaDevice != null && slaveContainer.MetaDevice.IsToModify)
               {
                  APEnvironment.ObjectMgr.SetObject(slaveContainer.MetaDevice, true);
               }
               if (slaveContainer.lMetaModuleList != null)
               {
                  foreach (IMetaObject metaModule in slaveContainer.lMetaModuleList)
                  {
                     if (metaModule.IsToModify)
                     {
                        APEnvironment.ObjectMgr.SetObject(metaModule, true);
                     }
                  }
               }
            }

            // The master's version is written only after all slaves are committed, and SetVersion
            // checks the master out and commits it itself.
            SetVersion(canMasterGuid, DestinationVersion, nProjectHandle);
         }
         finally
         {
            if (loadProgress != null)
            {
               // There is no catch here, so an exception in the commit still finishes the progress
               // but then propagates to the caller, and the rollback block is skipped.
               loadProgress.Finish();
            }
         }
         #endregion

         return true;

         // Target of every goto CANCEL; only objects already added to lToModifyDevices are
         // released, and a slave released inside GetSlaveToModify is not among them.
         CANCEL: ;
         if (loadProgress != null)
         {
            // Passes -1 as the task length for the rollback step.
            loadProgress.NextTask(DeviceEditorCANbus.Strings.RevertingChanges, -1, string.Empty);
         }
         #region cancel modifications
         try
         {
            foreach (DeviceContainer slaveContainer in lToModifyDevices)
            {
               if (slaveContainer.MetaDevice != null && slaveContainer.MetaDevice.IsToModify)
               {
                  // SetObject with false discards the changes and releases the checked-out object.
                  APEnvironment.ObjectMgr.SetObject(slaveContainer.MetaDevice, false);
               }
               if (slaveContainer.lMetaModuleList != null)
               {
                  foreach (IMetaObject metaModule in slaveContainer.lMetaModuleList)
                  {
                     if (metaModule.IsToModify)
                     {
                        APEnvironment.ObjectMgr.SetObject(metaModule, false);
                     }
                  }
               }
            }
         }
         finally
         {
            if (loadProgress != null)
            {
               loadProgress.Finish();
            }
         }
         #endregion

         return false;
      }

      public static bool CheckConfigVersionParam(IDeviceObject device)
      {
         // Unlike ReadVersionParam, which infers a default, this reports only whether a version
         // value is actually stored on a CAN or remote-device connector.
         if (device == null)
            return false;

         foreach (IConnector cConnector in device.Connectors)
         {
            if (cConnector.HostParameterSet != null)
            {
               if (cConnector.ModuleType == CANConstants.CAN_TYPE || cConnector.ModuleType == CANConstants.REMOTE_DEVICE)
               {
                  if (cConnector.HostParameterSet.Contains(CANConstants.CAN_CONFIG_VERSION))
                  {
                     return true;
                  }
               }
            }
         }

         return false;
      }

      /// <summary>
      /// Sets the required ConfigVersion of the master
      /// </summary>
      /// <param name="managerGuid"></param>
      /// <param name="Version"></param>
      /// <param name="nProjectHandle"></param>
      /// <returns></returns>
      public static bool SetRequiredVersion(Guid managerGuid, Version Version, int nProjectHandle)
      {
         // Checks out the master, writes the required version and commits it in the finally block,
         // whether or not the write succeeded.
         IMetaObject metaManager = null;

         bool bSuccess = false;
         try
         {
            metaManager = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, managerGuid);

            bSuccess = SetRequiredVersion(CANHelper.GetDeviceObject(metaManager), Version);
         }
         catch
         {

         }
         finally
         {
            if (metaManager != null && metaManager.IsToModify)
            {
               APEnvironment.ObjectMgr.SetObject(metaManager, true);             
            }
         }

         return bSuccess;      
      }

      /// <summary>
      /// Sets the required ConfigVersion of the master
      /// </summary>
      /// <param name="managerToModify"></param>
      /// <param name="Version"></param>
      /// <returns></returns>
      public static bool SetRequiredVersion(IDeviceObject managerToModify, Version Version)
      {
         // Writes only to the first CAN_TYPE connector, and the loop stops there whether or not
         // the write succeeded.
         bool bSuccess = false;

         try
         {
            foreach (IConnector connector in managerToModify.Connectors)
            {
               if (connector.ModuleType == CANConstants.CAN_TYPE)
               {
                  UInt32 configVersion;


                  configVersion = (UInt32)(Version.Revision);
                  configVersion += (UInt32)(Version.Build << 8);
                  configVersion += (UInt32)(Version.Minor << 16);
                  configVersion += (UInt32)(Version.Major << 24);


                  IParameter parameter = connector.HostParameterSet.GetParameter(CANConstants.CAN_REQUIREDCONFIG_VERSION);

                  if (parameter == null)
                  {
                     // When missing, the parameter is created as std:UDINT so that the whole
                     // 32-bit value fits.
                     parameter = connector.HostParameterSet.AddParameter(CANConstants.CAN_REQUIREDCONFIG_VERSION, "RequiredConfigVersion", AccessRight.ReadWrite,
                        AccessRight.ReadWrite, ChannelType.MessageChannel, "std:UDINT");
                  }

                  if (parameter != null)
                  {
                     // Stored as decimal text, which the IEC converter in ReadVersionParam parses
                     // back.
                     parameter.Value = configVersion.ToString();
                     bSuccess = true;
                  }

                  break;
               }
            }

            return bSuccess;
         }
         catch
         {

         }

         // Any exception, for example a null device, gives false.
         return false;
      }

      /// <summary>
      /// Sets the ConfigVersion of the device
      /// </summary>
      /// <param name="deviceGuid"></param>
      /// <param name="Version"></param>
      /// <param name="nProjectHandle"></param>
      /// <returns></returns>
      public static bool SetVersion(Guid deviceGuid, Version Version, int nProjectHandle)
      {
         // Checks out a device, writes its version and commits it in the finally block;
         // ConvertConfiguration uses this for the master after all slaves are committed.
         IMetaObject metaDevice = null;

         bool bSuccess = false;

         try
         {
            metaDevice = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, deviceGuid);

            bSuccess = SetVersion(CANHelper.GetDeviceObject(metaDevice), Version);
         }
         catch
         {

         }
         finally
         {
            if (metaDevice != null && metaDevice.IsToModify)
            {
               APEnvironment.ObjectMgr.SetObject(metaDevice, true);             
            }
         }


         return bSuccess;        
      }

      /// <summary>
      /// Sets the ConfigVersion of the device
      /// </summary>
      /// <param name="deviceToModify"></param>
      /// <param name="Version"></param>
      /// <returns></returns>
      public static bool SetVersion(IDeviceObject deviceToModify, Version Version)
      {
         // Writes to the first CAN or remote-device connector only; the packing matches
         // SetRequiredVersion.
         bool bSuccess = false;
         try
            {
               foreach (IConnector connector in deviceToModify.Connectors)
               {
                  if (connector.ModuleType == CANConstants.CAN_TYPE || connector.ModuleType == CANConstants.REMOTE_DEVICE)
                  {
                     UInt32 configVersion;


                     configVersion = (UInt32)(Version.Revision);
                     configVersion += (UInt32)(Version.Build << 8);
                     configVersion += (UInt32)(Version.Minor << 16);
                     configVersion += (UInt32)(Version.Major << 24);
 

                     IParameter parameter = connector.HostParameterSet.GetParameter(CANConstants.CAN_CONFIG_VERSION);

                     if (parameter == null)
                     {
                        // Created as std:UDINT when missing, like the required version parameter.
                        parameter = connector.HostParameterSet.AddParameter(CANConstants.CAN_CONFIG_VERSION, "ConfigVersion", AccessRight.ReadWrite, 
                           AccessRight.ReadWrite, ChannelType.MessageChannel,"std:UDINT");
                     }

                     if (parameter != null)
                     {
                        bool bDownload = false;
                        // The value is marked for download only on a CAN_TYPE connector; on a
                        // remote-device connector it is stored with download turned off.
                        if (connector.ModuleType == CANConstants.CAN_TYPE)
                        {
                           bDownload = true;
                        }

                        // Download marking is possible only when the parameter implements
                        // IParameter4; otherwise only the value is set.
                        if (parameter is IParameter4)
                        {
                           ((parameter as IParameter4)).SetDownload(bDownload);
                        }
                        parameter.Value = configVersion.ToString();
                        bSuccess = true;
                     }
                     
                     break;
                  }
               }

               return bSuccess;
            }
         catch 
            {
               
            }

            return false;
      }

      /// <summary>
      /// Returns a container object with all objects which have to be modified
      /// </summary>
      /// <param name="slaveguid"></param>
      /// <param name="bDevdescMissing"></param>
      /// <returns></returns>
      private static DeviceContainer GetSlaveToModify(Guid slaveguid, out bool bDevdescMissing)
      {
         // Returns an empty container for a child that is not a CANopen slave, a filled container
         // with the device and its modules checked out on success, and null on any failure, which
         // it releases itself.
         int nProjectHandle = 0;
         IDeviceObject deviceToModify = null;
         DeviceContainer slaveContainer = new DeviceContainer();
         bDevdescMissing = false;

         IMetaObject metaDevice = null;

         try
         {
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
               nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }

            //if this node is not a CANopen slave, it cannot contain a CANopen config
            if (!CANHelper.IsCANopenSlave(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, slaveguid)))
               return slaveContainer;

            // From here the device is checked out, so every failure path below must release it
            // with SetObject(false).
            metaDevice = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, slaveguid);
            if (metaDevice == null)
               return null;

            slaveContainer.MetaDevice = metaDevice;
            // A device whose object is null skips to the release code and yields null.
            if (metaDevice.Object != null)
            {
               deviceToModify = CANHelper.GetDeviceObject(metaDevice);

               //if this device objects dev desc is missing, it is not possible to convert the device
               if (APEnvironment.DeviceRepository.GetDevice(deviceToModify.DeviceIdentification) == null)
               {
                  // A device whose description is missing from the repository cannot be converted;
                  // the flag tells ConvertConfiguration to report Error_MissingDevdesc, and the
                  // device is released below.
                  bDevdescMissing = true;
               }
               else
               {
                  bool bModuleMissing = false;
               
                  // Only modular devices bring modules; each CANopen module among the children is
                  // checked out as well.
                  if (CANHelper.IsModularCANDevice(deviceToModify))
                  {
                     foreach (Guid moduleGuid in deviceToModify.MetaObject.SubObjectGuids)
                     {
                        if (CANHelper.IsCANopenModule(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, moduleGuid)))
                        {
                           IMetaObject module = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, moduleGuid);
                           if (module == null)
                           {
                              bModuleMissing = true;
                              break;
                           }
                           // The module is added before its object is checked, so the release loop
                           // below also hands back a module whose object is null.
                           slaveContainer.lMetaModuleList.Add(module);
                           if (module.Object == null)
                           {
                              bModuleMissing = true;
                              break;
                           }
                        }
                     }
                  }
                  // Success path: the device and all its modules stay checked out and belong to
                  // the caller.
                  if (!bModuleMissing)
                     return slaveContainer;
               }
            }

            // Failure path: everything checked out so far is discarded before null is returned.
            if (metaDevice != null && metaDevice.IsToModify)
            {
               APEnvironment.ObjectMgr.SetObject(metaDevice, false);             
            }

            foreach (IMetaObject module in slaveContainer.lMetaModuleList)
            {
               if (module.IsToModify)
               {
                  APEnvironment.ObjectMgr.SetObject(module, false);              
               }
            }

         }
         catch
         {
            // On an exception only the device is released here, not any modules already added to
            // the container.
            if (metaDevice != null && metaDevice.IsToModify)
            {
               APEnvironment.ObjectMgr.SetObject(metaDevice, false);           
            }
            
         }
         return null;
      }

      /// <summary>
      /// Converts the config of a slave to the given device description 
      /// </summary>
      /// <param name="slaveguid">the guid of the slave</param>
      /// <param name="CurrentVersion">The version of the old device desc</param>
      /// <param name="DestinationVersion">The version of the new device desc</param>
      /// <param name="bForce">force the conversion of the config in any case</param>
      /// <returns></returns>
      public static bool ConvertConfigOfSlave(Guid slaveguid, Version CurrentVersion, Version DestinationVersion,bool bForce)
      {
         // Handles a single slave from start to end: checks it out, converts it, and in the
         // finally block commits it when the conversion succeeded or discards it when it failed.
         bool bSuccess = false;
         bool bmissingDevdesc = false;
         
         DeviceContainer slaveContainer = null;
         try
         {
            slaveContainer = GetSlaveToModify(slaveguid, out bmissingDevdesc);
            // Non-slaves (empty container) and failures (null) leave bSuccess false, and the
            // missing-description flag is not reported.
            if (slaveContainer != null && slaveContainer.MetaDevice != null)
            {
               bSuccess = ConvertConfigOfSlave(slaveContainer.MetaDevice, slaveContainer.lMetaModuleList, CurrentVersion, DestinationVersion,bForce);
            }
         }
         finally
         {
            if (slaveContainer != null)
            {
               if (slaveContainer.MetaDevice != null && slaveContainer.MetaDevice.IsToModify)
               {
                  APEnvironment.ObjectMgr.SetObject(slaveContainer.MetaDevice, bSuccess);
               }
               if (slaveContainer.lMetaModuleList != null)
               {
                  foreach (IMetaObject module in slaveContainer.lMetaModuleList)
                  {
                     if (module != null && module.IsToModify)
                     {
                        APEnvironment.ObjectMgr.SetObject(module, bSuccess);
                     }
                  }
               }
            }
         }

         return bSuccess;
      }

      /// <summary>
      /// Converts the config of the device
      /// </summary>
      /// <param name="deviceToModify">the device</param>
      /// <param name="lModuleToModify">connected modules</param>
      /// <param name="CurrentVersion">the source version</param>
      /// <param name="DestinationVersion">the target version</param>
      /// <param name="bForce">force the conversion</param>
      /// <returns>true, if the conversion was successful</returns>
      public static bool ConvertConfigOfSlave(IMetaObject deviceToModify, List<IMetaObject> lModuleToModify, Version CurrentVersion, Version DestinationVersion,bool bForce)
      {
         // Works on objects already checked out by the caller, who must commit or discard them
         // afterwards.
         IDeviceObject device = CANHelper.GetDeviceObject(deviceToModify);
         List<IDeviceObject> lModules = new List<IDeviceObject>();
         bool bSuccess = true;

         if (lModuleToModify != null)
         {
            foreach (IMetaObject metaModule in lModuleToModify)
            {
               lModules.Add(CANHelper.GetDeviceObject(metaModule));
            }
         }


         // Equal versions count as success without touching the device or writing its version.
         if (CurrentVersion == DestinationVersion)
         {
            return true;
         }
         else if (CurrentVersion < DestinationVersion)
         {
            //upgrade
            if (CurrentVersion <= new Version(3, 5, 1, 0))
               bSuccess = UpgradeTo03050100(device, lModules, bForce);
         }
         else if (CurrentVersion > DestinationVersion)
         {
            //downgrade
            if (CurrentVersion == new Version(3, 5, 1, 0))
               bSuccess = DowngradeTo03050000(device, lModules, bForce);

         }

         // The version is written to the device object only after a successful conversion; the
         // caller decides whether it is committed.
         if (bSuccess)
            SetVersion(device, DestinationVersion);

         return bSuccess;
      }

      public static void UpdateSlaveConfig(IDeviceObject deviceToModify)
      {
         try
         {
            // A device with no manager is left unchanged.
            IDeviceObject MasterDevice = CANHelper.GetCanOpenManagerDevice(deviceToModify);
            if (MasterDevice == null)
            {
               //no manager, so no update is needed
               return;
            }

            if (GetConfigVersion(MasterDevice) > new Version(3, 5, 0, 0))
            {
               UpdateDeviceConvert03050100(deviceToModify);
            }

         }
         catch
         {

         }
      }

      /// <summary>
      /// Converts the given Config from version 3.5.0.0 to 3.5.1.0
      /// </summary>
      /// <param name="deviceToModify">the device which should be modified</param>
      /// <param name="lModulesToModify">modules, if this is a modular device</param>
      /// <param name="bForce">the conversion is done, even if the deviceToModify is up to date</param>
      /// <returns>true, if the conversion was successful</returns>
      private static bool UpgradeTo03050100(IDeviceObject deviceToModify, List<IDeviceObject> lModulesToModify, bool bForce)
      {
         // The steps run in order: PDOs, then SDOs, then OptimizeConfig, then the download flags
         // for node guarding and heartbeat; an exception at any step leaves the earlier changes
         // made and returns false.
         bool bSuccess = false;

         try
         {
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            IConnector remoteDeviceConnector = CANHelper.GetRemoteDeviceConnector(deviceToModify);
                        
            // Returning false here makes ConvertConfigOfSlave fail, and in ConvertConfiguration
            // that cancels the whole batch.
            if (GetConfigVersion(deviceToModify) == new Version(3, 5, 1, 0) && !bForce)
            {
               //return false, if the device config is already converted and no force conversion is requested
               return false;
            }

#region PDO Processing

            //Only TxPDOs are affected by the config format change
            PDOHelper.ConvertTo03050100(deviceToModify, lModulesToModify);
#endregion
#region SDO Processing
            //SDO format changes, if config version is > 3.5.0.0
            SDOHelper.ConvertTo03050100(deviceToModify, new Version(3, 5, 0, 0));

#endregion
            // Runs after the PDO and SDO conversion, so it works on the converted layout.
            CANHelper.OptimizeConfig(deviceToModify);
#region Heartbeat and NodeGuarding Producing Times
            //The heartbeat and NodeGuarding times have to be sent, if changed from an supporting master to an unsupporting master
            IParameter4 nodeGuarding = remoteDeviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING) as IParameter4;
            // A missing remote-device connector throws here and ends in the catch with false.
            if (nodeGuarding != null && nodeGuarding.SubElements.Contains(CANConstants.CAN_NODEGUARDING_GUARDTIME) && nodeGuarding.SubElements.Contains(CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR))
            {
               //if one of the values is zero, don't download the node guarding object
               object objGuardTime = null;
               TypeClass tc = default(TypeClass);
               converter.GetInteger(nodeGuarding.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value, out objGuardTime, out tc);
               // Convert.ToUInt32 turns a null result into 0, so a guard time that cannot be
               // parsed counts as zero and turns off the download.
               UInt32 guardTime = Convert.ToUInt32(objGuardTime);

               converter.GetInteger(nodeGuarding.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value, out objGuardTime, out tc);
               // A lifetime factor above 65535 makes ToUInt16 throw, which ends in the catch and
               // fails the upgrade.
               UInt16 lifetimeFactor = Convert.ToUInt16(objGuardTime);

               // For example, guard time 100 with factor 0 turns off the node guarding download,
               // while 100 with factor 3 leaves it as it is.
               if (guardTime == 0 || lifetimeFactor == 0)
               {
                  nodeGuarding.SetDownload(false);
               }

            }

            IParameter4 heartbeat = remoteDeviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME) as IParameter4;
            if (heartbeat != null)
            {
               object heartbeatTime = null;
               TypeClass tc = default(TypeClass);
               converter.GetInteger(heartbeat.Value, out heartbeatTime, out tc);
               // A producer time of zero turns off the heartbeat download; a nonzero time leaves
               // the flag unchanged.
               if (Convert.ToUInt16(heartbeatTime) == 0)
               {
                  heartbeat.SetDownload(false);
               }
            }
#endregion
            bSuccess = true;
         }
         catch
         {

         }

         return bSuccess;
      }

      private static bool DowngradeTo03050000(IDeviceObject deviceToModify, List<IDeviceObject> lModulesToModify, bool bForce)
      {
         bool bSuccess = false;

         try
         {
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            if (GetConfigVersion(deviceToModify) == new Version(3, 5, 0, 0) && !bForce)
            {
               //return false, if version does not change and no force conversion
               return false;
            }

#region PDO Processing
            PDOHelper.ConvertTo03050000(deviceToModify, lModulesToModify);
#endregion
#region SDO Processing
            SDOHelper.ConvertTo03050000(deviceToModify, new Version(3, 5, 1, 0));
#endregion
#region Heartbeat and NodeGuarding Producing Times
            //undo the automatic disabling of heartbeat and nodeguarding
            IConnector remoteDeviceConnector = CANHelper.GetRemoteDeviceConnector(deviceToModify);
            // Download is turned back on whatever the stored times are, undoing the zero-value
            // checks made by the upgrade.
            IParameter4 nodeGuarding = remoteDeviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING) as IParameter4;
            if (nodeGuarding != null)
            {
               nodeGuarding.SetDownload(true);
            }

            IParameter4 heartbeat = remoteDeviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME) as IParameter4;
            if (heartbeat != null)
            {            
               heartbeat.SetDownload(true);
            }
#endregion
            bSuccess = true;
         }
         catch
         {

         }

         return bSuccess;
      }

      /// <summary>
      /// Updates the given Config from version 3.5.0.0 to 3.5.1.0, if the memory format changed
      /// </summary>
      /// <param name="deviceToModify">the device which should be modified</param>
      private static void UpdateDeviceConvert03050100(IDeviceObject deviceToModify)
      {
         // Repeats the SDO, optimisation and download-flag steps of UpgradeTo03050100 with no
         // version check and no PDO conversion, and swallows any exception.
         try
         {
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            IConnector remoteDeviceConnector = CANHelper.GetRemoteDeviceConnector(deviceToModify);
#region SDO Processing
            SDOHelper.ConvertTo03050100(deviceToModify, new Version(3, 5, 0, 0));
#endregion
            CANHelper.OptimizeConfig(deviceToModify);
#region Heartbeat and NodeGuarding Producing Times
            //The heartbeat and NodeGuarding times have to be sent, if changed from an supporting master to an unsupporting master
            IParameter4 nodeGuarding = remoteDeviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING) as IParameter4;
            // Uses the same zero rule as the upgrade: guard time 0 or lifetime factor 0 turns off
            // the node guarding download.
            if (nodeGuarding != null && nodeGuarding.SubElements.Contains(CANConstants.CAN_NODEGUARDING_GUARDTIME) && nodeGuarding.SubElements.Contains(CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR))
            {
               //if one of the values is zero, don't download the node guarding object
               object objGuardTime = null;
               TypeClass tc = default(TypeClass);
               converter.GetInteger(nodeGuarding.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value, out objGuardTime, out tc);
               UInt32 guardTime = Convert.ToUInt32(objGuardTime);

               converter.GetInteger(nodeGuarding.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value, out objGuardTime, out tc);
               UInt16 lifetimeFactor = Convert.ToUInt16(objGuardTime);
               if (guardTime == 0 || lifetimeFactor == 0)
               {
                  nodeGuarding.SetDownload(false);
               }

            }

            IParameter4 heartbeat = remoteDeviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME) as IParameter4;
            if (heartbeat != null)
            {
               object heartbeatTime = null;
               TypeClass tc = default(TypeClass);
               converter.GetInteger(heartbeat.Value, out heartbeatTime, out tc);
               if (Convert.ToUInt16(heartbeatTime) == 0)
               {
                  heartbeat.SetDownload(false);
               }
            }
#endregion
         }
         catch
         {

         }

      }

      #endregion

      /// <summary>
      /// Pairs a checked-out slave with its checked-out modules so they can be committed or
      /// discarded together.
      /// </summary>
      private class DeviceContainer
      {
         public IMetaObject MetaDevice = null;
         /// <summary>
         /// Starts as an empty list rather than null, so GetSlaveToModify can add modules and
         /// release loops can iterate without a null check.
         /// </summary>
         public List<IMetaObject> lMetaModuleList = new List<IMetaObject>();
      }
   }
}
