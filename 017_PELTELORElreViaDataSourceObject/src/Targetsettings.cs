/*
 * Resolves the target settings of one device and answers data server capability questions from
 * them. The three constructors accept an identification, a device object or an object stub, and
 * all of them reduce to Initialize, which stores the settings in _ts. Each query then reads _ts
 * through the setting descriptors in LocalTargetSettings.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DataSourceObject
{
   internal class Targetsettings
   {
      public Targetsettings(IDeviceIdentification devIdent)
      {
         if (devIdent == null)
            throw new ArgumentNullException("devIdent");

         this.Initialize(devIdent);
      }

      public Targetsettings(IDeviceObject devObject)
      {
         if (devObject == null)
            throw new ArgumentNullException("devObject");

         // Prefers the identification without simulation when the device object offers it, so the
         // real target's settings are used.
         if (devObject is IDeviceObject5)
            this.Initialize((devObject as IDeviceObject5).DeviceIdentificationNoSimulation);
         else
            this.Initialize(devObject.DeviceIdentification);
      }

      public Targetsettings(IMetaObjectStub mosDevice)
      {
         if (mosDevice == null)
            throw new ArgumentNullException("mosDevice");

         // Rejects stubs of non-device objects before GetDeviceIdentification asserts the same
         // condition.
         if (!typeof(IDeviceObject).IsAssignableFrom(mosDevice.ObjectType))
            throw new ArgumentException("No device object passed", "mosDevice");

         this.Initialize(GetDeviceIdentification(mosDevice));
      }

      /// <summary>
      /// Uses the configured runtime version, or the setting's default when that is empty. If
      /// parsing fails, the result is null, which the &gt;= comparison below treats as older.
      /// </summary>
      private Version RtsVersion
      {
         get
         {
            string stVersion = LocalTargetSettings.RuntimeVersion.GetStringValue(this._ts);
            Version version;
            if (!string.IsNullOrEmpty(stVersion))
               Version.TryParse(stVersion, out version);
            else
               Version.TryParse(LocalTargetSettings.RuntimeVersion.DefaultValue.ToString(), out version);

            return version;
         }
      }


      /// <summary>
      /// Returns null when either the dataserver section or the supportedbydevice entry is absent,
      /// letting callers tell "not defined" apart from a false value.
      /// </summary>
      private ITargetSetting FindSupportedByDeviceSetting()
      {
         ITargetSection section = _ts.Sections["dataserver"];
         if (section == null)
            return null;
         return section.Settings["supportedbydevice"];
      }

      public bool SupportedByPlc
      {
         get
         {
            if (RtsVersion >= new Version(3, 5, 9, 20))
               return LocalTargetSettings.SupportedByDevice.GetBoolValue(_ts);

            if (this.FindSupportedByDeviceSetting() == null)
               return true;
            
            return LocalTargetSettings.SupportedByDevice.GetBoolValue(_ts);
         }
      }

      /// <summary>
      /// An empty value allows every protocol and "none" allows no protocol. Otherwise the value is
      /// a list split on ';' or ',' and matched case-insensitively: "3S_Addresses;3S_Symbolic"
      /// accepts "3s_symbolic".
      /// </summary>
      public bool IsProtocolSupported(string protocol)
      {
         string strValue = LocalTargetSettings.ProtocolSupport.GetStringValue(this._ts);
         if (strValue == string.Empty)
            return true;
         if (strValue.Equals("none", StringComparison.OrdinalIgnoreCase))
            return false;
         string[] splits = strValue.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
         for (int index = 0; index < splits.Length; ++index)
         {
            string strSupportedProtocol = splits[index];
            if (strSupportedProtocol.Equals(protocol, StringComparison.OrdinalIgnoreCase))
               return true;
         }
         return false;
      }

      public PlcCommAddressDerivation DefaultStdPlcCommunicationType
      {
         get
         {
            // Values outside 0..3 fall back to 3: -1 or 7 both give 3.
            int intValue = LocalTargetSettings.DefaultStdPlcCommunicationType.GetIntValue(this._ts);
            if (intValue < 0 || intValue > 3)
               intValue = 3;
            return (PlcCommAddressDerivation)intValue;
         }
      }


      private void Initialize(IDeviceIdentification devIdent)
      {
         System.Diagnostics.Debug.Assert(devIdent != null, "devIdent != null");

         this._ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent);
      }

      /// <summary>
      /// First tries a device property already on the stub, avoiding a load. Only without one is
      /// the object opened for reading, again preferring the identification without simulation.
      /// </summary>
      private static IDeviceIdentification GetDeviceIdentification(IMetaObjectStub mosDevice)
      {
         System.Diagnostics.Debug.Assert(mosDevice != null, "mosDevice != null");
         System.Diagnostics.Debug.Assert(typeof(IDeviceObject).IsAssignableFrom(mosDevice.ObjectType), "typeof(IDeviceObject).IsAssignableFrom(mosDevice.ObjectType)");

         foreach (IObjectProperty property in mosDevice.Properties)
         {
            IDeviceProperty deviceProperty = property as IDeviceProperty;
            if (deviceProperty != null)
               return deviceProperty.DeviceIdentification;
         }

         IDeviceObject devobj = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(mosDevice.ProjectHandle, mosDevice.ObjectGuid).Object;
         System.Diagnostics.Debug.Assert(devobj != null);
         if (devobj is IDeviceObject5)
            return ((IDeviceObject5)devobj).DeviceIdentificationNoSimulation;
         else
            return devobj.DeviceIdentification;
      }

      private ITargetSettings _ts;


   }
}
