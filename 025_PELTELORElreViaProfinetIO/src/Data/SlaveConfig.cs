/*
 * Holds a Profinet slave device's identification and communication parameters and moves them
 * between objects and the slave connector's host parameter set. SlaveIdentification carries the
 * station name, MAC and IPv4 addressing, and can make a deep copy of itself. SlaveParamters
 * carries timing, VLAN, watchdog and capability values. SlaveData loads these from the slave
 * parameter struct and its Identification sub-struct, and writes back the editable subset. It also
 * reads the slot list and the object UUID local index.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.DeviceEditor.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
  class SlaveIdentification : PNIODeviceIdentificationBase, ISlaveIdentification
  { 
    private byte[] mac;
    public byte[] Mac
    {
      get { return mac; }
      set { mac = value; }
    }

    /// <summary>
    /// Clones each array so that edits to the copy leave this object untouched; the string is
    /// shared because strings are immutable. Gateway, IP address, MAC and subnet mask must all be
    /// non-null here, because Clone is called on each of them.
    /// </summary>
    internal SlaveIdentification Copy()
    {
      SlaveIdentification result = new SlaveIdentification();
      result.DefaultGateway = (byte[])this.DefaultGateway.Clone();
      result.IPAddress = (byte[])this.IPAddress.Clone();
      result.Mac = (byte[])this.Mac.Clone();
      result.StationName = this.StationName;
      result.SubnetMask = (byte[])this.SubnetMask.Clone();
      return result;
    }
  }

  class SlaveParamters : ISlaveParamters
  {
    /// <summary>
    /// deviceID, vendorID and the capability fields below are filled by LoadSlaveParameters, but
    /// SaveSlaveParamters never writes them.
    /// </summary>
    internal ushort deviceID;
    internal ushort vendorID;
    ushort _RTClass;
    public ushort RTClass
    {
      get { return _RTClass; }
      set { _RTClass = value; }
    }

    ushort _VLANID;
    public ushort VLANID
    {
      get { return _VLANID; }
      set { _VLANID = value; }
    }
    ushort _VLANPriority;
    public ushort VLANPriority
    {
      get { return _VLANPriority; }
      set { _VLANPriority = value; }
    }
    ushort _sendClock;
    public ushort SendClock
    {
      get { return _sendClock; }
      set { _sendClock = value; }
    }

    ushort _reductionRatio;
    public ushort ReductionRatio
    {
      get { return _reductionRatio; }
      set { _reductionRatio = value; }
    }

    ushort _watchdogInterval;
    public ushort WatchdogInterval
    {
      get { return _watchdogInterval; }
      set { _watchdogInterval = value; }
    }

    bool _watchdogEnabled;
    public bool WatchdogEnabled
    {
      get { return _watchdogEnabled; }
      set { _watchdogEnabled = value; }
    }

    internal bool MultipleWriteSupported;
    internal bool IOXSRequired;
    internal ushort MaxInputLength;
    internal ushort MaxOutputLength;
    internal ushort MaxDataLength;
    internal ushort MinDeviceInterval;
    internal ushort ObjectUUID_LocalIndex;
  }

  /// <summary>
  /// Modulunabhängige Daten eines Profinet Devices
  /// </summary>
  class SlaveData
  {

    internal static SlaveParamters LoadSlaveParameters(IConnector con)
    {
      ParameterSetAdapter ps = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
      StructParameter slaveParameter = ps.ReadStruct(Parameters.SlaveParameters.Id);
      SlaveParamters result = new SlaveParamters();
      result.deviceID = (ushort)slaveParameter.ReadNumber<ushort>("DeviceId");
      result.vendorID = (ushort)slaveParameter.ReadNumber<ushort>("VendorId");

      result.RTClass = (ushort)slaveParameter.ReadNumber<ushort>("RTClass");
      result.VLANID = (ushort)slaveParameter.ReadNumber<ushort>("VLANID");
      result.VLANPriority = (ushort)slaveParameter.ReadNumber<ushort>("VLANPriority");
      result.SendClock = (ushort)slaveParameter.ReadNumber<ushort>("SendClock");
      result.ReductionRatio = (ushort)slaveParameter.ReadNumber<ushort>("ReductionRatio");
      result.WatchdogInterval = (ushort)slaveParameter.ReadNumber<ushort>("WatchdogInterval");
      // WatchdogEnabled is true when the raw text of WatchdogInterval is non-empty, which matches
      // SaveSlaveParamters clearing that text to disable the watchdog; for example, a stored ""
      // gives false and "100" gives true.
      result.WatchdogEnabled = !string.IsNullOrEmpty(slaveParameter.ReadNumber<ushort>("WatchdogInterval").Value);

      result.MultipleWriteSupported = (bool)slaveParameter.ReadBool("MultipleWriteSupported");
      result.IOXSRequired = (bool)slaveParameter.ReadBool("IOXSRequired");
      result.MaxInputLength = (ushort)slaveParameter.ReadNumber<ushort>("MaxInputLength");
      result.MaxOutputLength = (ushort)slaveParameter.ReadNumber<ushort>("MaxOutputLength");
      result.MaxDataLength = (ushort)slaveParameter.ReadNumber<ushort>("MaxDataLength");
      result.MinDeviceInterval = (ushort)slaveParameter.ReadNumber<ushort>("MinDeviceInterval");
      result.ObjectUUID_LocalIndex = (ushort)slaveParameter.ReadNumber<ushort>("ObjectUUID_LocalIndex");
      return result;
    }
    internal static void SaveSlaveParamters(IConnector con, ISlaveParamters slave)
    {
      ParameterSetAdapter ps = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
      // Writes go into the existing slave struct, and only RTClass, VLAN ID and priority, send
      // clock, reduction ratio and watchdog are stored.
      StructParameter slaveParameter = ps.ReadStruct(Parameters.SlaveParameters.Id);
      slaveParameter.Write("RTClass", slave.RTClass);
      slaveParameter.Write("VLANID", slave.VLANID);
      slaveParameter.Write("VLANPriority", slave.VLANPriority);
      slaveParameter.Write("SendClock", slave.SendClock);
      slaveParameter.Write("ReductionRatio", slave.ReductionRatio);
      // When the watchdog is disabled the interval is dropped and an empty string is stored, so
      // the parameter does not keep the interval of a disabled watchdog.
      if (slave.WatchdogEnabled)
      {
        slaveParameter.Write("WatchdogInterval", slave.WatchdogInterval);
      }
      else
      {
        slaveParameter.Write("WatchdogInterval", String.Empty);
      }
    }
    

    internal static SlaveIdentification LoadSlaveIdentification(IConnector slaveCon)
    {
      ParameterSetAdapter slaveParameterSet = new ParameterSetAdapter(slaveCon.HostParameterSet as IParameterSet2);
      StructParameter slaveIdStruct = slaveParameterSet.ReadStruct(Parameters.SlaveParameters.Id);
      // Returns null, not an empty object, when either the slave struct or its Identification
      // sub-struct is missing. The MAC is read as six bytes and each IPv4 field as four.
      if (slaveIdStruct.Exists)
      {
        StructParameter identification = slaveIdStruct.ReadStruct("Identification");
        if (identification.Exists)
        {
          return new SlaveIdentification
          {
            StationName = (string)identification.ReadString("StationName"),
            Mac = (byte[])identification.ReadArray<byte>("MACAddress", 6),
            IPAddress = (byte[])identification.ReadArray<byte>("IPAddress", 4),
            SubnetMask = (byte[])identification.ReadArray<byte>("SubnetMask", 4),
            DefaultGateway = (byte[])identification.ReadArray<byte>("DefaultGateway", 4)
          };
        }
      }
      return null;
    }

    internal static void UpdateSlaveIdentification(IConnector slaveCon, ISlaveIdentification idConfig)
    {
      ParameterSetAdapter slaveParameterSet = new ParameterSetAdapter(slaveCon.HostParameterSet as IParameterSet2);
      StructParameter slaveIdStruct = slaveParameterSet.ReadStruct(Parameters.SlaveParameters.Id);
      // If the struct or the sub-struct is missing, nothing is written and no error is raised.
      if (slaveIdStruct.Exists)
      {
        StructParameter identification = slaveIdStruct.ReadStruct("Identification");
        if (identification.Exists)
        {
          identification.Write("StationName", idConfig.StationName);
          // The MAC goes through the hex array formatter, while the IPv4 fields use the plain one.
          identification.Write("MACAddress", FormatUtil.CreateIECArrayHex(idConfig.Mac));
          identification.Write("IPAddress", FormatUtil.CreateIECArray(idConfig.IPAddress));
          identification.Write("SubnetMask", FormatUtil.CreateIECArray(idConfig.SubnetMask));
          // A null gateway skips this write, so the stored gateway keeps its previous value.
          if (idConfig.DefaultGateway != null)
          {
            identification.Write("DefaultGateway", FormatUtil.CreateIECArray(idConfig.DefaultGateway));
          }
        }
      }
    }

    internal static ushort[] LoadSlots(IConnector slaveCon)
    {
      ParameterSetAdapter slaveParameterSet = new ParameterSetAdapter(slaveCon.HostParameterSet as IParameterSet2);
      ushort[] result = (ushort[])slaveParameterSet.ReadArray<ushort>(ConfigParamID.slotsID);
      // A missing slot array becomes an empty one rather than null.
      if (result == null)
        result = new ushort[] { };
      return result;
    }

    internal static ushort GetUUIDInstance(IConnector con)
    {
      ParameterSetAdapter parameterSet = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
      StructParameter slaveParameter = parameterSet.ReadStruct(Parameters.SlaveParameters.Id);
      // Returns 0 when the slave struct does not exist, so a result of 0 can also mean the struct
      // is absent. It reads the same field that LoadSlaveParameters puts into
      // ObjectUUID_LocalIndex.
      if (slaveParameter.Exists)
      {
        ushort result = (ushort)slaveParameter.ReadNumber<ushort>("ObjectUUID_LocalIndex");
        return result;
      }
      return 0;
    }

  }
}
