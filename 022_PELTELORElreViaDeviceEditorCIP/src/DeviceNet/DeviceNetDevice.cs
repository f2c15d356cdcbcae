/*
 * Keeps a DeviceNet device's connection list, configuration bytes and I/O channels in step with
 * the host device's parameter set. The constructor sizes two byte buffers from the EDS
 * configuration assembly and fills the default buffer from parameter defaults. The Read methods
 * turn stored host parameters back into DeviceNetConnection objects and configuration bytes.
 * SaveAllConnectionsToConfig, SaveConfigData and CreateConnectionMapping write them out, creating,
 * retyping or deleting parameters and sections as needed. Connection i owns the ID block
 * 0x10020000 + i*0x1000000: its input entry and path are at +0x10000 and +0x20000, its output
 * entry and path at +0x30000 and +0x40000, and its input and output channels start at 0x10070000
 * and 0x10080000 in the same block. Configuration data uses three consecutive IDs from
 * DEVICENET_CONFIGDATAINFO, in the order info, path and data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
  public class DeviceNetDevice : CIPDeviceBase
  {
    /// <summary>
    /// The actually Configuration Data
    /// </summary>
    public byte[] byConfigData = null;
    /// <summary>
    /// The Default Configuration Data
    /// </summary>
    public byte[] byDefData = null;

    /// <summary>
    /// Sizes byConfigData and byDefData to the EDS configuration assembly's uiSize. Both stay null
    /// when there is no assembly or its size is zero. Bytes that no assembly parameter covers
    /// remain zero in both arrays.
    /// </summary>
    public DeviceNetDevice(IConnector con)
      : base(con)
    {
      _deviceType = CIPDeviceType.DEVICENET;

      CIPAssembly configassembly = EDSFile.GetConfigAssembly();
      if ((null != configassembly) && (0 != configassembly.uiSize))
      {
        byConfigData = new byte[configassembly.uiSize];
        byDefData = new byte[configassembly.uiSize];

        if (configassembly.AssemblyParameters.Count > 0)
        {
          foreach (CIPParameter asmParam in configassembly.AssemblyParameters)
          {
            // Each writable parameter's default lands in byDefData at the byte holding its bit
            // offset; read-only parameters are skipped inside SetParameterDefault.
            SetParameterDefault(asmParam);
          }
        }

        // Copying only after all defaults are written makes byConfigData a separate array that
        // starts equal to the defaults, so later edits to the configuration leave byDefData
        // unchanged.
        byDefData.CopyTo(byConfigData,0);
      }

    }

    #region Parameter I/O
    /// <summary>
    /// Creates a new list of connection objects from the information read from
    /// the connection manager parameters of the host device.
    /// </summary>
    /// <param name="con">The connection manager object of the host device.</param>
    /// <returns>A list containing all the connection objects as DeviceNetConnection objects.</returns>
    public ArrayList ReadAllConnectionsFromConfig(IConnector con)
    {
      // The connection count comes from the CIP_NUMBEROFCONNECTIONS host parameter. If that
      // parameter is missing or not a number, uiOutputCount stays 0 and an empty list is returned.
      // The list is filled in connection order, so index i matches the block 0x10020000 +
      // i*0x1000000 that the save and mapping methods derive from the same index.
      ArrayList connectionconfiglist =new ArrayList();
      IParameter param;
      DeviceNetConnection conobj;
      bool bResult = false;
      uint uiOutputCount = 0;
      long lBaseID = CIPConstants.CIP_NUMBEROFCONNECTIONS;
      long lInputID,lOutputID;

      if (null != con)
      {
        if (con.HostParameterSet.Contains(lBaseID))
        {
          bResult = uint.TryParse(con.HostParameterSet.GetParameter(lBaseID).Value, out uiOutputCount);
        }

        // iterate over configuration parameter objects
        for (int i = 0; i < uiOutputCount; i++)
        {
          conobj = new DeviceNetConnection();
          param = null;

          // lBaseID, first used for the count parameter, now names this connection's main
          // parameter. For example, i = 0 gives 0x10020000, i = 1 gives 0x11020000 and i = 2 gives
          // 0x12020000.
          lBaseID = (long)0x10020000 + (long)(i * 0x1000000);
          if (!con.HostParameterSet.Contains(lBaseID))
          {
            // The first missing block ends the scan, so the list can be shorter than the stored
            // count, and later blocks are not read even if they exist.
            break;
          }
          param = con.HostParameterSet.GetParameter(lBaseID);
          if (null != param)
          {
            if (param.HasSubElements)
            {
              if (param.SubElements.Contains("RPI"))
              {
                // The stored RPI is in microseconds and integer division turns it into
                // milliseconds, so 10000 becomes 10 and 10500 also becomes 10.
                // SaveAllConnectionsToConfig multiplies by 1000 again. A value that fails to parse
                // leaves uiRPI at 0.
                bResult = uint.TryParse(param.SubElements["RPI"].Value, out conobj.uiRPI);
                // CIP-Spec wants this in msec, Editor in µsec
                conobj.uiRPI = conobj.uiRPI / 1000;
              }
              if (param.SubElements.Contains("ProductionInhibitTime"))
              {
                // Here and below, a failed TryParse sets its out target to 0, because TryParse
                // always assigns its out argument.
                bResult = ushort.TryParse(param.SubElements["ProductionInhibitTime"].Value, out conobj.CoSCyclicSettings.usInhibitTime);
              }
              if (param.SubElements.Contains("AcknowledgeTimer"))
              {
                bResult = ushort.TryParse(param.SubElements["AcknowledgeTimer"].Value, out conobj.CoSCyclicSettings.usTimeout);

                Debug.WriteLine(conobj.CoSCyclicSettings.usTimeout.ToString());
              }
              if (param.SubElements.Contains("ConnectionType"))
              {
                byte byTemp = 0x00;
                bResult = byte.TryParse(param.SubElements["ConnectionType"].Value, out byTemp);
                conobj.ConfigType = byTemp;
              }
              if (param.SubElements.Contains("WatchdogTimeoutAction"))
              {
                byte byTemp = 0x00;
                bResult = byte.TryParse(param.SubElements["WatchdogTimeoutAction"].Value, out byTemp);
                // The parsed byte is cast straight to the enum, so a number with no named member
                // is kept as it is.
                conobj.eTimeoutAction = (DeviceNetConnection.WatchdogTimeoutAction)byTemp;
              }
              if (param.SubElements.Contains("UseOutputBit"))
              {
                // Only the text true, in any letter case, sets the flag. Any other text, such as
                // 1, clears it.
                conobj.bUseOutputBit =  (param.SubElements["UseOutputBit"].Value.ToLowerInvariant().Equals("true") ? true : false);
              }

              // The input entry sits at lBaseID + 0x10000 and its path one step further. For the
              // first connection these are 0x10030000 and 0x10040000.
              lInputID = lBaseID + 0x00010000;
              if (con.HostParameterSet.Contains(lInputID))
              {
                param = con.HostParameterSet.GetParameter(lInputID);
                if (null != param)
                {
                  DeviceNetIOEntry inputobj = new DeviceNetIOEntry();
                  inputobj.stName = param.VisibleName;
                  inputobj.stHelp = param.Description;

                  long lSubID = lInputID + 0x00010000;
                  if (con.HostParameterSet.Contains(lSubID))
                  {
                    IParameter temp = con.HostParameterSet.GetParameter(lSubID);
                    inputobj.ConnectionPath = new EPath();
                    // The stored path text is parsed into a new EPath, and its Length becomes the
                    // path size. When no path parameter exists, ConnectionPath and the path size
                    // are not set here.
                    inputobj.ConnectionPath.SetEPath(temp.Value, true);

                    inputobj.uiConnectionPathSize = (ushort)inputobj.ConnectionPath.Length;
                  }

                  if (param.SubElements.Contains("Enable"))
                  {
                    conobj.bInputEnabled = (param.SubElements["Enable"].Value.ToLowerInvariant().Equals("true") ? true : false);
                  }
                  if (param.SubElements.Contains("Size"))
                  {
                    bResult = ushort.TryParse(param.SubElements["Size"].Value, out inputobj.uiSize);
                  }
                  // Complete input data from data supplied by the EDS file
                    if (!IsGenericDevice)
                    {
                      // For devices with EDS data, this searches the entries allowed for this
                      // connection type for one equal to inputobj, using the entries' own equality
                      // through Contains and IndexOf. CloneOnlyEDSData then merges in that match's
                      // EDS data. The Contains test is the body of the preceding if, so it runs
                      // only for a non-null, non-empty list.
                      List<DeviceNetIOEntry> supportedinputs = EDSFile.IOInfo.GetInputsByCompatibilityMask(conobj.Type);
                      DeviceNetIOEntry matchingentry = null;
                      if ((null != supportedinputs) && (supportedinputs.Count > 0))
                      if (supportedinputs.Contains(inputobj))
                      {
                        matchingentry = supportedinputs[supportedinputs.IndexOf(inputobj)];
                      }
                      if (null != matchingentry)
                      {
                        inputobj.CloneOnlyEDSData(matchingentry);
                      }
                    }

                  conobj.InputObject = inputobj;
                }
              }

              // The output entry mirrors the input handling at lBaseID + 0x30000, with its path at
              // + 0x40000. It sets bOutputEnabled and searches the EDS output list instead.
              lOutputID = lBaseID + 0x00030000;
              if (con.HostParameterSet.Contains(lOutputID))
              {
                param = con.HostParameterSet.GetParameter(lOutputID);
                if (null != param)
                {
                  DeviceNetIOEntry outputobj = new DeviceNetIOEntry();
                  outputobj.stName = param.VisibleName;
                  outputobj.stHelp = param.Description;

                  long lSubID = lOutputID + 0x00010000;
                  if (con.HostParameterSet.Contains(lSubID))
                  {
                    IParameter temp = con.HostParameterSet.GetParameter(lSubID);
                    outputobj.ConnectionPath = new EPath();
                    outputobj.ConnectionPath.SetEPath(temp.Value, true);

                    outputobj.uiConnectionPathSize = (ushort)outputobj.ConnectionPath.Length;
                  }

                  if (param.SubElements.Contains("Enable"))
                  {
                    conobj.bOutputEnabled = (param.SubElements["Enable"].Value.ToLower().Equals("true") ? true : false);
                  }
                  if (param.SubElements.Contains("Size"))
                  {
                    bResult =ushort.TryParse(param.SubElements["Size"].Value, out outputobj.uiSize);
                  }
                

                  // Complete output data from data supplied by the EDS file
                    if (!IsGenericDevice)
                    {
                      List<DeviceNetIOEntry> supportedoutputs = EDSFile.IOInfo.GetOutputsByCompatibilityMask(conobj.Type);
                      DeviceNetIOEntry matchingentry = null;
                      if ((null != supportedoutputs) && (supportedoutputs.Count > 0))
                      if (supportedoutputs.Contains(outputobj))
                      {
                        matchingentry = supportedoutputs[supportedoutputs.IndexOf(outputobj)];
                      }
                      if (null != matchingentry)
                      {
                        outputobj.CloneOnlyEDSData(matchingentry);
                      }
                    }

                  conobj.OutputObject = outputobj;
                }
              }
            }
          }
          // The connection is added even when its main parameter has no sub elements or its I/O
          // entries are absent, which keeps list positions aligned with parameter blocks.
          connectionconfiglist.Add(conobj);
        }
      }

      return connectionconfiglist;
    }
    /// <summary>
    /// Reads Configuration Data from host device configuration parameters
    /// </summary>
    /// <param name="con">The connection manager object of the host device.</param>
    public void ReadConfigurationDataFromConfig(IConnector con)
    {
      // This method reads the three consecutive configuration parameters: the info struct with
      // ConfigSize, the path and the data array. Only the data parameter changes byConfigData, and
      // only after the stored path matches the assembly's link path.
      long lParameterID;
      IParameter param;
      EPath cfgpath = new EPath();
      uint uiPathSize = 0;
      uint uiConfigSize = 0;
      CIPAssembly cfgassembly;
      PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC convfromiec;
      PELTELOR.ElreVia.Core.LanguageModel.TypeClass typeClass = default(PELTELOR.ElreVia.Core.LanguageModel.TypeClass);
      object convertvalue = null;

      if (null != con)
      {
        lParameterID = CIPConstants.DEVICENET_CONFIGDATAINFO;
        param = null;

        cfgassembly =EDSFile.GetConfigAssembly();
        if (null == cfgassembly)
        {
          // If no Config Assembly present, no need for Parameters...
          DeleteConfigurationParameters((IParameterSet2)con.HostParameterSet);
          return;
        }


        if (con.HostParameterSet.Contains(lParameterID))
        {
          param = con.HostParameterSet.GetParameter(lParameterID);
          if (param.SubElements.Contains("ConfigSize"))
          {
            uint.TryParse(param.SubElements["ConfigSize"].Value, out uiConfigSize);
          }
          if (param.SubElements.Contains("ConfigPathSize"))
          {
            uint.TryParse(param.SubElements["ConfigPathSize"].Value, out uiPathSize);
          }
        }

        param = null;
        // The path parameter is the next ID and is required. If it is missing, fails to parse or
        // differs from the assembly's LinkPath, all configuration parameters are removed and the
        // data is not read.
        lParameterID++;
        if (con.HostParameterSet.Contains(lParameterID))
        {
          param = con.HostParameterSet.GetParameter(lParameterID);
          if (!cfgpath.SetEPath(param.Value, true) || !cfgassembly.LinkPath.Equals(cfgpath))
          {
            // check if path is available and matching - delete params if not
            DeleteConfigurationParameters((IParameterSet2)con.HostParameterSet);
            return;
          }
        }
        else
        {
          DeleteConfigurationParameters((IParameterSet2)con.HostParameterSet);
          return;
        }

        param = null;
        lParameterID++;
        if (con.HostParameterSet.Contains(lParameterID))
        {
          convfromiec = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
          param = con.HostParameterSet.GetParameter(lParameterID);
          // The data value has the form SaveConfigData writes, for example [16#a,16#ff,16#0].
          // Stripping the brackets and splitting on commas yields one IEC integer literal per
          // byte, which the language-model converter turns into a number.
          string[] bytes = param.Value.Replace("[", "").Replace("]", "").Split(',');
          int i = 0;
          foreach (string hex in bytes)
          {
            // A literal that cannot be converted is skipped without error and leaves that byte
            // unchanged. The index i still advances, so the following bytes keep their positions.
            try
            {
              convfromiec.GetInteger(hex, out convertvalue, out typeClass);
              byConfigData[i] = Convert.ToByte(convertvalue);
            }
            catch
            {
            }
            ++i;
          }
          // A stored non-zero ConfigSize decides the final length; otherwise the array is cut or
          // grown to the literal count, so three literals give a 3-byte array. When Array.Resize
          // grows the array, it pads with zeros.
          if (0 != uiConfigSize)
          {
            //Resize the array in config info size.
            //Rational: Firmware will return the required size of the data even if the device not support it.
            Array.Resize(ref byConfigData, (int)uiConfigSize);
          }
          else
          {
             Array.Resize(ref byConfigData, bytes.GetLength(0));
          }

        }
      }
    }

    /// <summary>
    /// Saves a list of connection objects to the connection manager parameters of the host device.
    /// If some parameters do not exist they will be created. If there are too few objects in the list
    /// for the parameters present the exceeding parameters will be deleted. If the connectionconfiglist
    /// contains too many connection objects the exceeding objects will be lost.
    /// </summary>
    /// <param name="con">The connection manager object of the host device.</param>
    /// <param name="connectionconfiglist">The list containing the connection objects of the host device.</param>
    public void SaveAllConnectionsToConfig(IConnector con, ArrayList connectionconfiglist)
    {
      if (null != con)
      {
        IParameterSet2 paramset = null;
        IStringTable strtab = null;
        IParameterSection2 topsection = null;
        IParameterSection2 activesection = null;
        try
        {
          paramset = (IParameterSet2)con.HostParameterSet;
          strtab = paramset.StringTable;
        }
        catch
        { }
        // The top section Device connections holds one subsection per connection. If that section
        // cannot be obtained or created, the method returns without writing anything.
        if (null != paramset)
        {
          // create top level section/parameters in XML file
          topsection = SectionHelper.GetOrCreateSection(paramset, null, "Device connections", string.Empty);
          if (null == topsection)
          {
            return;
          }
        }
        long baseaddr = 0x10000000;
        // currentnum holds the previously stored connection count. The count parameter is updated
        // to the new list size only when it already exists; it is not created here.
        int currentnum = 0;

        // check for previously present connections
        IStringRef itemname, itemhelp;
        if (con.HostParameterSet.Contains(CIPConstants.CIP_NUMBEROFCONNECTIONS))
        {
          int.TryParse(con.HostParameterSet.GetParameter(CIPConstants.CIP_NUMBEROFCONNECTIONS).Value, out currentnum);
          con.HostParameterSet.GetParameter(CIPConstants.CIP_NUMBEROFCONNECTIONS).Value = connectionconfiglist.Count.ToString();
        }

        // remove superfluous connections
        if (currentnum > connectionconfiglist.Count)
        {
          // This deletes the blocks for indexes from the new count up to the old count. For
          // example, shrinking from 4 to 2 connections removes the blocks of connections 2 and 3,
          // at 0x12020000 and 0x13020000.
          for (int i = connectionconfiglist.Count; i < currentnum; i++)
          {
            long lParameterID = (long)0x10020000 + (long)(i * (long)0x1000000);
            DeleteConnectionParams(con, topsection, lParameterID);
          }
        }

        // write data from saved object
        for (int i = 0; i < connectionconfiglist.Count; i++)
        {
          DeviceNetConnection outputobj = (DeviceNetConnection)connectionconfiglist[i];
          long lParameterID = (long)0x10020000 + (long)(i * (long)0x1000000);
          IParameter4 param = null;

          // hexid is the connection's ToString text. It becomes the subsection name and is
          // compared on later saves to tell which connection a stored block belongs to.
          String hexid = outputobj.ToString();

          // delete "stale" connections
          if (con.HostParameterSet.Contains(lParameterID))
          {
            param = con.HostParameterSet.GetParameter(lParameterID) as IParameter4;
            // When the section name shows that the stored block belongs to a different connection,
            // the whole block and its subsections are removed. The block is then rebuilt below, so
            // one connection's settings are not carried over to another.
            if (param.Section.Name != hexid)
            {
              DeleteConnectionParams(con, topsection, lParameterID);
              activesection = null;
              param = null;
            }
          }

          // A new block gets a subsection named after the connection and a Connection Settings
          // struct parameter. Failures while creating these are swallowed and leave param null, so
          // the settings writes below are skipped.
          if (null == param)
          {
            try
            {
              itemname = strtab.CreateStringRef("", "", hexid);
              itemhelp = strtab.CreateStringRef("", "", string.Empty);
              activesection = topsection.AddSubSection(itemname, itemhelp);

              itemname = strtab.CreateStringRef("", "", "Connection Settings");
              itemhelp = strtab.CreateStringRef("", "", string.Empty);
              param = (IParameter4)paramset.AddParameter(lParameterID, itemname, itemhelp,
                                                    AccessRight.AR_READ, AccessRight.AR_READ, ChannelType.CT_NONE,
                                                    "localTypes:StructDeviceNetConnection", activesection);
            }
            catch
            { }
          }
          else
          {
            // Reusing an existing block keeps its section as the parent for the Input and Output
            // subsections created below.
            activesection = ((IParameter)param).Section as IParameterSection2;
          }

          if (null != param)
          {
            if (param.HasSubElements)
            {
              if (param.SubElements.Contains("RPI"))
              {
                // This is the inverse of the read path, storing microseconds, so an RPI of 10 ms
                // is written as 10000.
                param.SubElements["RPI"].Value = (outputobj.uiRPI * 1000).ToString();
              }
              if (param.SubElements.Contains("ProductionInhibitTime"))
              {
                param.SubElements["ProductionInhibitTime"].Value = outputobj.CoSCyclicSettings.usInhibitTime.ToString();
              }
              if (param.SubElements.Contains("AcknowledgeTimer"))
              {
                param.SubElements["AcknowledgeTimer"].Value = outputobj.CoSCyclicSettings.usTimeout.ToString();
              }
              if (param.SubElements.Contains("ConnectionType"))
              {
                param.SubElements["ConnectionType"].Value = outputobj.ConfigType.ToString();
              }
              if (param.SubElements.Contains("WatchdogTimeoutAction"))
              {
                param.SubElements["WatchdogTimeoutAction"].Value = ((byte)outputobj.eTimeoutAction).ToString();
              }
              if (param.SubElements.Contains("UseOutputBit"))
              {
                // Booleans are written as TRUE or FALSE, which the reader accepts because it
                // compares case-insensitively.
                param.SubElements["UseOutputBit"].Value = (outputobj.bUseOutputBit == true ? "TRUE" : "FALSE");
              }
            }
          }

          // The input entry is written only when the connection has an input object with a path.
          // Its entry parameter is always removed and re-added, so its name and help follow the
          // current object.
          if (null != outputobj.InputObject)
          {
            if (null != outputobj.InputObject.ConnectionPath)
            {

              long lInputID = lParameterID + 0x00010000;

              IParameterSection2 subsection = SectionHelper.GetOrCreateSection(paramset, activesection,
                                                                               "Input", string.Empty);

              uint uiCount = 0;
              // GetIECArray returns the path as IEC array text and puts its byte count in uiCount.
              // That count is stored as PathSize and also sizes the path array type.
              string line = outputobj.InputObject.ConnectionPath.GetIECArray(out uiCount);

              if (paramset.Contains(lInputID))
              {
                paramset.RemoveParameter(lInputID);
              }
              itemname = strtab.CreateStringRef("", "", outputobj.InputObject.stName);
              itemhelp = strtab.CreateStringRef("", "", outputobj.InputObject.stHelp);
              param = (IParameter4)paramset.AddParameter(lInputID, itemname, itemhelp,
                                                  AccessRight.AR_READ, AccessRight.AR_READ, ChannelType.CT_NONE,
                                                  "localTypes:StructDeviceNetConnectionEntry", subsection);

              param.SetDownload(outputobj.bInputEnabled);

              if (param.SubElements.Contains("Enable"))
              {
                param.SubElements["Enable"].Value = (outputobj.bInputEnabled == true ? "TRUE" : "FALSE");
              }
              if (param.SubElements.Contains("PathSize"))
              {
                param.SubElements["PathSize"].Value = uiCount.ToString();
              }
              if (param.SubElements.Contains("Size"))
              {
                param.SubElements["Size"].Value = outputobj.InputObject.uiSize.ToString();
              }

              long lInputPath = lParameterID + 0x00020000;
              if (uiCount > 0)
              {
                param = null;
                // The path array type must match the byte count; for example, uiCount 6 gives
                // ARRAY[0..5] OF BYTE. An existing path parameter is kept only if its BaseType
                // equals this text, otherwise it is recreated. New path parameters are created
                // with the std: prefix.
                string basetype = string.Format("ARRAY[0..{0}] OF BYTE", uiCount - 1);
                if (paramset.Contains(lInputPath))
                {
                  param = con.HostParameterSet.GetParameter(lInputPath) as IParameter4;
                  if (param.BaseType != basetype)
                  {
                    con.HostParameterSet.RemoveParameter(lInputPath);
                    param = null;
                  }
                }
                if (null == param)
                {
                  basetype = "std:" + basetype;
                  itemname = strtab.CreateStringRef("", "", "Input Path");
                  itemhelp = strtab.CreateStringRef("", "", string.Empty);
                  param = (IParameter4)paramset.AddParameter(lInputPath, itemname, itemhelp,
                                                     AccessRight.AR_READ, AccessRight.AR_READ, ChannelType.CT_NONE,
                                                     basetype, subsection);
                }
                // The path parameter gets the same enable flag through SetDownload as its entry,
                // and its value is overwritten on every save.
                param.SetDownload(outputobj.bInputEnabled);
                param.Value = line;
              }
              else if (paramset.Contains(lInputPath))
              {
                paramset.RemoveParameter(lInputPath);
                param = null;
              }

            }
          }
          // Output entries follow the same steps as inputs, with IDs at + 0x30000 and + 0x40000,
          // the Output subsection and bOutputEnabled.
          if (null != outputobj.OutputObject)
          {
            if (null != outputobj.OutputObject.ConnectionPath)
            {
              {
                uint uiCount = 0;
                string line = outputobj.OutputObject.ConnectionPath.GetIECArray(out uiCount);

                long lOutputID = lParameterID + 0x00030000;
                IParameterSection2 subsection = SectionHelper.GetOrCreateSection(paramset, activesection,
                                                                               "Output", string.Empty);
                if (paramset.Contains(lOutputID))
                {
                  paramset.RemoveParameter(lOutputID);
                }
                itemname = strtab.CreateStringRef("", "", outputobj.OutputObject.stName);
                itemhelp = strtab.CreateStringRef("", "", outputobj.OutputObject.stHelp);
                param = (IParameter4)paramset.AddParameter(lOutputID, itemname, itemhelp,
                                                    AccessRight.AR_READ, AccessRight.AR_READ, ChannelType.CT_NONE,
                                                    "localTypes:StructDeviceNetConnectionEntry", subsection);

                param.SetDownload(outputobj.bOutputEnabled);

                if (param.SubElements.Contains("Enable"))
                {
                  param.SubElements["Enable"].Value = (outputobj.bOutputEnabled == true ? "TRUE" : "FALSE");
                }
                if (param.SubElements.Contains("PathSize"))
                {
                  param.SubElements["PathSize"].Value = uiCount.ToString();
                }
                if (param.SubElements.Contains("Size"))
                {
                  param.SubElements["Size"].Value = outputobj.OutputObject.uiSize.ToString();
                }

                long lOutputPath = lParameterID + 0x00040000;
                if (uiCount > 0)
                {
                  param = null;
                  string basetype = string.Format("ARRAY[0..{0}] OF BYTE", uiCount - 1);
                  if (paramset.Contains(lOutputPath))
                  {
                    param = con.HostParameterSet.GetParameter(lOutputPath) as IParameter4;
                    if (param.BaseType != basetype)
                    {
                      con.HostParameterSet.RemoveParameter(lOutputPath);
                      param = null;
                    }
                  }
                  if (null == param)
                  {
                    basetype = "std:" + basetype;
                    itemname = strtab.CreateStringRef("", "", "Output Path");
                    itemhelp = strtab.CreateStringRef("", "", string.Empty);
                    param = (IParameter4)paramset.AddParameter(lOutputPath, itemname, itemhelp,
                                                       AccessRight.AR_READ, AccessRight.AR_READ, ChannelType.CT_NONE,
                                                       basetype, subsection);
                  }
                  param.SetDownload(outputobj.bOutputEnabled);
                  param.Value = line;
                }
                else if (paramset.Contains(lOutputPath))
                {
                  paramset.RemoveParameter(lOutputPath);
                  param = null;
                }

              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Removes the five parameters of one connection block and the sections built around them. Each
    /// section is read from its parameter before that parameter is removed. The connection
    /// subsection comes from the main parameter, and the Input or Output subsection comes from its
    /// entry parameter and is then detached from the connection subsection. Path parameters are
    /// removed only when their entry parameter exists. Last, the connection subsection is detached
    /// from topsection.
    /// </summary>
    private static void DeleteConnectionParams(IConnector con, IParameterSection2 topsection, long lParameterID)
    {
      IParameterSection2 section = null;
      IParameterSection2 suipath = null;
      IParameter param = con.HostParameterSet.GetParameter(lParameterID);
      if (null != param)
      {
        section = param.Section as IParameterSection2;
        con.HostParameterSet.RemoveParameter(lParameterID);
      }
      param = con.HostParameterSet.GetParameter(lParameterID + 0x00010000);
      if (null != param)
      {
        suipath = param.Section as IParameterSection2;
        con.HostParameterSet.RemoveParameter(lParameterID + 0x00010000);
        param = con.HostParameterSet.GetParameter(lParameterID + 0x00020000);
        if (null != param)
        {
          con.HostParameterSet.RemoveParameter(lParameterID + 0x00020000);
        }
        if (null != suipath)
        {
          section.RemoveSubSection(suipath);
        }
      }
      param = con.HostParameterSet.GetParameter(lParameterID + 0x00030000);
      if (null != param)
      {
        suipath = param.Section as IParameterSection2;
        con.HostParameterSet.RemoveParameter(lParameterID + 0x00030000);
        param = con.HostParameterSet.GetParameter(lParameterID + 0x00040000);
        if (null != param)
        {
          con.HostParameterSet.RemoveParameter(lParameterID + 0x00040000);
        }
        if (null != suipath)
        {
          section.RemoveSubSection(suipath);
        }
      }
      if (null != section)
      {
        topsection.RemoveSubSection(section);
      }
    }
    /// <summary>
    /// Write the Configuration Data to the ConfigParams of the Host
    /// </summary>
    /// <param name="con">The host device</param>
    public void SaveConfigData(IConnector con)
    {
      // Writes the same three consecutive IDs that ReadConfigurationDataFromConfig reads, so both
      // methods must keep the order info, path, data. All three go into the Configuration section.
      if (null != con)
      {
        IParameterSet2 paramset = null;
        IStringTable strtab = null;
        CIPAssembly cfgassembly = EDSFile.GetConfigAssembly();
        try
        {
          paramset = (IParameterSet2)con.HostParameterSet;
          strtab = paramset.StringTable;
        }
        catch
        { }
        if (null != paramset)
        {
          // Parameters are written only when an EDS config assembly exists, byConfigData is
          // non-empty and the link path is non-empty. In any other case, stored configuration
          // parameters are deleted in the else branch.
          if (cfgassembly!=null && byConfigData.Length > 0 && cfgassembly.LinkPath.Length > 0)
          {
            uint uiLength = cfgassembly.LinkPath.Length;
            // create top level section/parameters in XML file
            long lParameterID = CIPConstants.DEVICENET_CONFIGDATAINFO;
            IParameter param = null;
            IParameterSection section = null;
            IStringRef itemname = null;
            IStringRef itemhelp = null;

            //*** Section
            section = (IParameterSection)SectionHelper.GetOrCreateSection(paramset, null, "Configuration", string.Empty);

            // Struct Length & Path Size
            if (con.HostParameterSet.Contains(lParameterID))
            {
              param = con.HostParameterSet.GetParameter(lParameterID);
            }
            if (param == null)
            {
              itemname = strtab.CreateStringRef("", "", "Config Info");
              itemhelp = strtab.CreateStringRef("", "", string.Empty);
              param = paramset.AddParameter(lParameterID, itemname, itemhelp,
                      AccessRight.AR_READ, AccessRight.AR_READ, ChannelType.CT_NONE,
                      "localTypes:StructDeviceNetConfigAssemblyInfo",
                      section);
            }
            if (null != param)
            {
              if (param.SubElements.Contains("ConfigSize"))
              {
                IDataElement tmpData = param.SubElements["ConfigSize"];
                // ConfigSize records the current buffer length, for example 12 for a 12-byte
                // buffer. The reader uses it to resize byConfigData on load.
                int size = byConfigData.Length;
                tmpData.Value = size.ToString();
              }
              if (param.SubElements.Contains("ConfigPathSize"))
              {
                param.SubElements["ConfigPathSize"].Value = uiLength.ToString();
              }
            }

            // cfg Path
            param = null;
            // The path array type uses the link path length, and a stored path parameter of a
            // different type is replaced. GetIECArray later overwrites uiLength with the count it
            // produced.
            string basetype = string.Format("ARRAY[0..{0}] OF BYTE", uiLength - 1);
            lParameterID++;
            if (con.HostParameterSet.Contains(lParameterID))
            {
              param = con.HostParameterSet.GetParameter(lParameterID);
              if (null != param)
              {
                if (param.BaseType != basetype)
                {
                  paramset.RemoveParameter(lParameterID);
                  param = null;
                }
              }
            }
            if (param == null)
            {
              itemname = strtab.CreateStringRef("", "", "Config Path");
              itemhelp = strtab.CreateStringRef("", "", string.Empty);
              param = paramset.AddParameter(lParameterID, itemname, itemhelp,
                      AccessRight.AR_READ, AccessRight.AR_READ, ChannelType.CT_NONE,
                      "std:" + basetype,
                      section);
            }
            if (null != param)
            {
              param.Value = cfgassembly.LinkPath.GetIECArray(out uiLength);
            }

            // cfg Data
            param = null;
            lParameterID += 1;
            // The data array is sized from byConfigData, so 12 bytes give ARRAY[0..11] OF BYTE,
            // and a stored data parameter of a different type is replaced.
            basetype = string.Format("ARRAY[0..{0}] OF BYTE", byConfigData.Length-1);
            if (con.HostParameterSet.Contains(lParameterID))
            {
              param = con.HostParameterSet.GetParameter(lParameterID);
              if (null != param)
              {
                if (param.BaseType != basetype)
                {
                  paramset.RemoveParameter(lParameterID);
                  param = null;
                }
              }
            }
            if (param == null)
            {
              itemname = strtab.CreateStringRef("", "", "Config Data");
              itemhelp = strtab.CreateStringRef("", "", string.Empty);
              param = paramset.AddParameter(lParameterID, itemname, itemhelp,
                      AccessRight.AR_READ, AccessRight.AR_READ, ChannelType.CT_NONE,
                      "std:" + basetype,
                      section);
            }
            if (null != param)
            {
              string value = "[";
              foreach (byte b in byConfigData)
              {
                // Each byte becomes an unpadded lowercase IEC hex literal, so the bytes 0x0A, 0xFF
                // and 0x00 become [16#a,16#ff,16#0]. The Substring drops the trailing comma, and
                // the Length > 0 guard above ensures there is one to drop.
                value += "16#" + b.ToString("x") + ",";
              }

              value = value.Substring(0, value.Length - 1);
              value += "]";                            

              param.Value = value;
            }
          }

          else // no config assembly, remove all parameter objects
          {
            DeleteConfigurationParameters(paramset);
          }
        }
      }
    }

    /// <summary>
    /// Removes whichever of the three configuration IDs exist, then removes the section of the last
    /// one found. SaveConfigData creates all three in the same Configuration section.
    /// </summary>
    private static void DeleteConfigurationParameters(IParameterSet2 paramset)
    {
      IParameterSection2 section = null;
      if (null != paramset)
      {
        long lParameterID = CIPConstants.DEVICENET_CONFIGDATAINFO;
        if (paramset.Contains(lParameterID))
        {
          section = ((IParameter2)paramset.GetParameter(lParameterID)).Section as IParameterSection2;
          paramset.RemoveParameter(lParameterID);
        }
        lParameterID++;
        if (paramset.Contains(lParameterID))
        {
          section = ((IParameter2)paramset.GetParameter(lParameterID)).Section as IParameterSection2;
          paramset.RemoveParameter(lParameterID);
        }
        lParameterID++;
        if (paramset.Contains(lParameterID))
        {
          section = ((IParameter2)paramset.GetParameter(lParameterID)).Section as IParameterSection2;
          paramset.RemoveParameter(lParameterID);
        }
        if (null != section)
        {
          paramset.RemoveParameterSection(section);
        }
      }
    }

    /// <summary>
    /// Builds I/O channel parameters for each connection, one ID per channel. Input channels run
    /// upward from 0x10070000 + i*0x1000000 and output channels from 0x10080000 + i*0x1000000.
    /// Existing channels are reused, retyped or renamed, and channels left past the new end are
    /// removed. Generic device options are read first because their byte-only setting overrides
    /// word mapping.
    /// </summary>
    public void CreateConnectionMapping(IConnector con, ArrayList connectionconfiglist)
    {
      long lActiveID, lCheckID;
      int i = 0;
      string gbuff = string.Empty;

      GenericDeviceOptions gdOptions=new GenericDeviceOptions();
      gdOptions.ReadGenericeDeviceOptions(con);

      for (i = 0; i < connectionconfiglist.Count; i++)
      {
        // Any exception in one connection's mapping is swallowed by the surrounding catch, and the
        // loop moves on to the next connection, leaving that connection's channels partly updated.
        DeviceNetConnection outputobj = (DeviceNetConnection)connectionconfiglist[i];

        string inbuff = string.Empty;
        IParameter param = null;
        bool bWORDIO = false;
        lActiveID = 0x10070000 + (long)(0x1000000 * i);
        lCheckID = 0x10080000 + (long)(0x1000000 * i);

        // check for Word or Byte Mode 
        // This must match the Option of Map the Channel to Words in connectiondialog.
        // The Mode is decided by checking the actual datatype of the first channel site.
        // If the datatype is WORD all input channels for this connection should mapped as WORD
        try
        {
          // Word mode comes from the first input channel, or from the first output channel if the
          // input channel is not WORD. A connection with no existing channels starts in byte mode.
          if (con.HostParameterSet.Contains(lActiveID))
          {
            param = con.HostParameterSet.GetParameter(lActiveID);
            if (param.BaseType.Equals("WORD"))
            {
              bWORDIO = true;
            }
          }
          if (!bWORDIO)
            if (con.HostParameterSet.Contains(lCheckID))
            {
              param = con.HostParameterSet.GetParameter(lCheckID);
              if (param.BaseType.Equals("WORD"))
              {
                bWORDIO = true;
              }
            }
          // Input channels are built only when input is enabled and has a non-zero size; otherwise
          // all existing input channels of this connection are removed. The loop advances n by the
          // number of bytes each channel covers.
          if (outputobj.bInputEnabled && outputobj.InputObject.uiSize > 0)
          {
            for (int n = 0; n < outputobj.InputObject.uiSize; )
            {
              param = null;
              string typestring = string.Empty;
              string basetype = string.Empty;
              // A channel name is the connection text with spaces and dashes turned into
              // underscores, plus _Input and the channel's index within the block, taken from the
              // low 16 bits of the ID. This gives names such as _Input0 and _Input1.
              inbuff = outputobj.ToString().Replace(" ", "_").Replace("-", "_") + "_Input";

              if ((lActiveID & 0x0000FFFF) == 0x00000000)
              {
                inbuff += "0";
              }
              else
              {
                inbuff += (lActiveID & 0x0000FFFF);
              }
              if (bWORDIO)
              {
                // A WORD channel needs two remaining bytes and is refused when only byte channels
                // are allowed; a trailing single byte becomes a BYTE channel. A 5-byte input in
                // word mode gives WORD, WORD, BYTE on three consecutive IDs, and in byte mode it
                // gives five BYTE channels.
                if (n <= outputobj.InputObject.uiSize - 2 && outputobj.InputObject.uiSize >= 2&&!gdOptions._bOnlyByteChannels)
                {
                  typestring = "localTypes:TBitFieldWord";
                  basetype = "WORD";
                  n+=2;
                }
                else
                {
                  typestring = "localTypes:TBitFieldByte";
                  basetype = "BYTE";
                  n++;
                }
              }
              else
              {
                typestring = "localTypes:TBitFieldByte";
                basetype = "BYTE";
                n++;
              }

              if (con.HostParameterSet.Contains(lActiveID))
              {
                param = con.HostParameterSet.GetParameter(lActiveID) as IParameter3;
                // A channel of another type is deleted and recreated under the same ID. A channel
                // of the right type keeps its existing parameter and is only renamed when its name
                // differs.
                if (param.BaseType != basetype)
                {
                  con.HostParameterSet.RemoveParameter(lActiveID);
                  param = null;
                }
              }
              if (param == null)
              {
                con.HostParameterSet.AddParameter(lActiveID, inbuff, AccessRight.AR_READWRITE, AccessRight.AR_READWRITE,
                          ChannelType.CT_INPUT, typestring);
              }
              else if (param.VisibleName != inbuff)
              {
                try
                {
                  IParameter3 p = param as IParameter3;
                  IStringRef str = ((IParameterSet2)con.HostParameterSet).StringTable.CreateStringRef("", "", inbuff);
                  if (null != p)
                  {
                    p.SetName(str);
                  }
                }
                catch
                { }
              }

              lActiveID += 1;
            }
            // remove residual channels for this connection
            while (con.HostParameterSet.Contains(lActiveID))
            {
              // Removal runs over consecutive IDs and stops at the first gap, so channels left
              // from a larger size are dropped only up to the next missing ID.
              con.HostParameterSet.RemoveParameter(lActiveID++);
            }
          }
          else
          {
            //remove all if disabled
            while (con.HostParameterSet.Contains(lActiveID))
            {
              con.HostParameterSet.RemoveParameter(lActiveID++);
            }
          }

          // Strobed connections get no byte or word output channels. They fall through to the else
          // branch, which maps at most a single BIT channel.
          if (outputobj.bOutputEnabled && outputobj.OutputObject.uiSize > 0 && outputobj.Type != DeviceNetConnection.ConnectionType.STROBED)
          {
            for (int n = 0; n < outputobj.OutputObject.uiSize; )
            {
              string typestring = string.Empty;
              string basetype = string.Empty;
              gbuff = outputobj.ToString().Replace(" ", "_").Replace("-", "_") + "_Output";

              if ((lCheckID & 0x0000FFFF) == 0x00000000)
              {
                gbuff += "0";
              }
              else
              {
                gbuff += (lCheckID & 0x0000FFFF);
              }

              if (bWORDIO)
              {
                if (n <= outputobj.OutputObject.uiSize - 2 && outputobj.OutputObject.uiSize >= 2&&!gdOptions._bOnlyByteChannels)
                {
                  typestring = "localTypes:TBitFieldWord";
                  basetype = "WORD";
                  n+=2;
                }
                else
                {
                  typestring = "localTypes:TBitFieldByte";
                  basetype = "BYTE";
                  n++;
                }
              }
              else
              {
                typestring = "localTypes:TBitFieldByte";
                basetype = "BYTE";
                n++;
              }

              param = null;
              if (con.HostParameterSet.Contains(lCheckID))
              {
                param = con.HostParameterSet.GetParameter(lCheckID);
                if (param.BaseType != basetype)
                {
                  con.HostParameterSet.RemoveParameter(lCheckID);
                  param = null;
                }
              }
              if (param == null)
              {
                con.HostParameterSet.AddParameter(lCheckID, gbuff, AccessRight.AR_READWRITE, AccessRight.AR_READWRITE,
                          ChannelType.CT_OUTPUT, typestring);
              }
              else if (param.VisibleName != gbuff)
              {
                try
                {
                  IParameter3 p = param as IParameter3;
                  IStringRef str = ((IParameterSet2)con.HostParameterSet).StringTable.CreateStringRef("", "", gbuff);
                  p.SetName(str);
                }
                catch
                { }
              }

              lCheckID += 1;
            }

            // remove residual channels for this connection
            while (con.HostParameterSet.Contains(lCheckID))
            {
              con.HostParameterSet.RemoveParameter(lCheckID++);
            }
          }
          else
          {
            // A strobed connection that uses the output bit gets one BIT channel,
            // Bit_Strobed_OutputBit, at the first output ID, and any further output channels in
            // its block are removed. This happens whatever bOutputEnabled is. In every other case
            // reaching this branch, all output channels of the block are removed.
            if (outputobj.Type == DeviceNetConnection.ConnectionType.STROBED && outputobj.bUseOutputBit)
            {
              gbuff = "Bit_Strobed_OutputBit";
              string basetype = "BIT";
              param = null;
              if (con.HostParameterSet.Contains(lCheckID))
              {
                param = con.HostParameterSet.GetParameter(lCheckID);
                if (param.BaseType != basetype)
                {
                  con.HostParameterSet.RemoveParameter(lCheckID);
                  param = null;
                }
              }
              if (param == null)
              {
                // The strobe bit is added as an output channel under the output ID range.
                con.HostParameterSet.AddParameter(lCheckID, gbuff, AccessRight.AR_READWRITE, AccessRight.AR_READWRITE,
                          ChannelType.CT_OUTPUT, "std:" + basetype);
              }
              else if (param.VisibleName != gbuff)
              {
                try
                {
                  IParameter3 p = param as IParameter3;
                  IStringRef str = ((IParameterSet2)con.HostParameterSet).StringTable.CreateStringRef("", "", gbuff);
                  p.SetName(str);
                }
                catch
                { }
              }

              lCheckID += 1;

              // remove residual channels for this connection
              while (con.HostParameterSet.Contains(lCheckID))
              {
                con.HostParameterSet.RemoveParameter(lCheckID++);
              }
            }
            else
            {
            // remove residual channels for this connection
            while (con.HostParameterSet.Contains(lCheckID))
              {
              con.HostParameterSet.RemoveParameter(lCheckID++);
                }

              }
            }
          }
        catch
        { }
      }

      // remove any additional connections
      lActiveID = 0x10070000 + (long)(0x1000000 * i);
      // After the loop, i equals the connection count, so clearing starts at the first block past
      // the last connection. Each pass clears one block's consecutive channels, then moves to the
      // next block's first ID: from 0x12070004, adding 0x01000000 and clearing the low 16 bits
      // gives 0x13070000. Clearing stops at the first block whose channel 0 is absent.
      while (con.HostParameterSet.Contains(lActiveID))
      {
        while (con.HostParameterSet.Contains(lActiveID))
        {
          con.HostParameterSet.RemoveParameter(lActiveID++);
        }
        lActiveID += 0x01000000;
        lActiveID = lActiveID & 0xFFFF0000;
      }

      // Output channel blocks past the last connection are cleared the same way, starting from
      // 0x10080000 + i*0x1000000.
      lCheckID = 0x10080000 + (long)(0x1000000 * i);
      while (con.HostParameterSet.Contains(lCheckID))
      {
        while (con.HostParameterSet.Contains(lCheckID))
        {
          con.HostParameterSet.RemoveParameter(lCheckID++);
        }
        lCheckID += 0x01000000;
        lCheckID = lCheckID & 0xFFFF0000;
      }
    }


    #endregion

    #region CIP Specific

    /// <summary>
    /// uiOffset is a bit offset, so the default goes to the byte holding it; offset 24, for
    /// example, maps to byte 3. Only that byte index and the DataType are passed to
    /// PrmDataUtil.SetValue. A default that is not a whole number parses to 0.
    /// </summary>
    private void SetParameterDefault(CIPParameter param)
    {
      if (param.IsReadonly) return;
      byte byData = byDefData[param.uiOffset/8];
      long lVal = 0;
      long.TryParse(param.stDefault, out lVal);

      DataType type = param.DataType;
      PrmDataUtil.SetValue(byDefData, param.uiOffset / 8, type, lVal);
    }
    #endregion
  }
}
