/*
 * Turns parsed PROFINET GSD data into device descriptions through a device description builder. It
 * creates connectors for the device, its modules and its submodules, and fills them with
 * configuration, state, I/O mapping, record data and F-parameter parameters. It also groups
 * physical slots into connectors named by their slot ranges. For submodules that plug-in external
 * converters handle, it builds a separate logical device in its own builder, carrying library
 * requirements, a safety configuration and optional iPar SDD files found next to the GSD file. A
 * constructor sets all builders and factories, and every method shares them; parameter IDs come
 * from ParamIDFactory keyed by the submodule number, so the numbering in CreateSubmodules decides
 * where each submodule's parameters land.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter.GSDData;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
  /// <summary>
  /// The iPar folder check and the converter factory list are cached per instance, and
  /// CreateLogicalDevice builds each logical device with a second DeviceBuilder instead of reusing
  /// this one.
  /// </summary>
  class DeviceBuilder
  {
    /// <summary>
    /// Identification triple of a generated logical device; the same id, version and type create
    /// the device identification and are matched from the module device in CreateGlobalSubmodules.
    /// </summary>
    internal class DeviceID
    {
      internal String id;
      internal String version;
      internal Int32 type;

      public DeviceID() { }
    }
    #region Constants used in Builder-Namespace
    /// <summary>
    /// Namespace prefix for strings, types and files when this class creates its own builder.
    /// </summary>
    public static readonly String PREFIX_LOCAL = "local";
    /// <summary>
    /// Prefix of the file reference keys registered on device infos, so FILEKEY_COMMON_FILE reads
    /// Common.File. and a converter file key K becomes Common.File.K.
    /// </summary>
    public static readonly String PREFIX_COMMON = "Common";

    // FileIDs
    public static readonly String FILEID_NATIVEDESCRIPTION = "NativeDescription";
    /// <summary>
    /// File IDs used when the iPar SDD description and its companion .crc file are registered on a
    /// safe logical device.
    /// </summary>
    public static readonly String FILEID_SAFETYIPARDESCRIPTION = "SafetyIParDescription";
    public static readonly String FILEID_SAFETYIPARDESCRIPTION_CRC = "SafetyIParDescriptionCRC";
    public static readonly String FILEID_DEVICEIMAGE = "DeviceImage";
    public static readonly String FILEID_DEVICEICON = "DeviceIcon";

    public static readonly String FILEKEY_COMMON_FILE = PREFIX_COMMON + ".File.";
    /// <summary>
    /// Full keys under which the SDD file and its CRC file are added to the logical device info,
    /// for example Common.File.SafetyIParDescription.
    /// </summary>
    public static readonly String FILEKEY_COMMON_SAFETYIPAR = FILEKEY_COMMON_FILE + FILEID_SAFETYIPARDESCRIPTION;
    public static readonly String FILEKEY_COMMON_SAFETYIPAR_CRC = FILEKEY_COMMON_FILE + FILEID_SAFETYIPARDESCRIPTION_CRC;
    #endregion


    /// <summary>
    /// Target device for connectors and module devices; only the first constructor sets it, so the
    /// connector and slot methods need an instance built that way.
    /// </summary>
    private IBuilderDevice2 _device;
    public IBuilderDevice2 Device
    {
      get { return _device; }
      private set { _device = value; }
    }
    /// <summary>
    /// Builder that receives every type, string, value, device and file reference created here.
    /// </summary>
    private IBuilder2 _builder;
    public IBuilder2 Builder
    {
      get { return _builder; }
      private set { _builder = value; }
    }
    /// <summary>
    /// Component ID passed to the component manager when CreateBuilder makes a fresh builder.
    /// </summary>
    private static readonly Guid GUID_DEVICEDESCRIPTIONBUILDER = new Guid("{7BAC9D1C-3D8C-4ce4-B614-108CF39EEEF3}");

    /// <summary>
    /// All four factories write into the same builder, which is why both constructors create them
    /// from that builder.
    /// </summary>
    private TypeFactory _typeFactory;
    internal TypeFactory TypeFactory
    {
      get { return _typeFactory; }
      private set { _typeFactory = value; }
    }
    private ValueFactory _valueFactory;
    internal ValueFactory ValueFactory
    {
      get { return _valueFactory; }
      private set { _valueFactory = value; }
    }
    private StringRefFactory _textFactory;
    internal StringRefFactory TextFactory
    {
      get { return _textFactory; }
      private set { _textFactory = value; }
    }
    private GraphicItemFactory _graphicsFactory;
    internal GraphicItemFactory GraphicsFactory
    {
      get { return _graphicsFactory; }
      private set { _graphicsFactory = value; }
    }

    /// <summary>
    /// Path of the GSD file; it becomes the native description file of global submodules, the
    /// project file handed to external converters, and the base of the alternative iPar SDD file
    /// name.
    /// </summary>
    private String _fileName = String.Empty;
    public String FileName
    {
      get { return _fileName; }
      set { _fileName = value; }
    }

    /// <summary>
    /// Directory in which TryGetIParSDD looks for an iParSDD subfolder.
    /// </summary>
    private String _filePath = String.Empty;
    public String FilePath
    {
      get { return _filePath; }
      set { _filePath = value; }
    }

    private IBuilderStringRef CreateStringRef(String stLanguage, String stIdentifier, String stValue)
    {
      return _textFactory.CreateStringRef(stIdentifier, stValue);
    }

    private IBuilderStringRef GetStringRef(String stLanguage, String stIdentifier, String stValue)
    {
      return _textFactory.GetStringRef(stIdentifier, stValue);
    }



    /// <summary>
    /// Chooses the I/O mapping style in CreateSubmodules: true gives one structured parameter per
    /// direction, false one parameter per data item; both constructors take the start value from
    /// the customization setting.
    /// </summary>
    private bool _structuredIO = false;
    public bool StructuredIO
    {
      get { return _structuredIO; }
      set { _structuredIO = value; }
    }

    /// <summary>
    /// Converter that supplies the GSD, collects the external submodule converters used and creates
    /// logical devices for global submodules.
    /// </summary>
    private GsdmlDeviceDescriptionConverter _devdescConverter;

    public const int ParentConnectorID = 0;
    public const int LegacyParentConnectorID = 1;

    internal const uint ConfigVersion3510 = 0x03050100;

    /// <summary>
    /// Wraps an existing builder and device with factories supplied by the caller, so text and
    /// graphics references are shared with the caller's other output.
    /// </summary>
    internal DeviceBuilder(IBuilder2 builder, IBuilderDevice2 device, StringRefFactory textFactory, GraphicItemFactory graphicsFactory, GsdmlDeviceDescriptionConverter devdescConverter)
    {
      Device = device;
      TextFactory = textFactory;
      GraphicsFactory = graphicsFactory;
      Builder = builder;

      TypeFactory = new TypeFactory(builder, TextFactory);
      ValueFactory = new ValueFactory(builder);
      _devdescConverter = devdescConverter;

      _structuredIO = ProfinetCustomization.IsStructuredIOEnabled;
    }

    /// <summary>
    /// Creates a standalone builder and sets its strings, types and files to the local namespace,
    /// with fresh factories that read texts and graphics from the converter's GSD; no device is
    /// set, so this form serves the logical device built by CreateLogicalDevice.
    /// </summary>
    internal DeviceBuilder(GsdmlDeviceDescriptionConverter devdescConverter)
    {
      Builder = CreateBuilder();
      // The namespaces are set before any factory exists, so every string, type and file the
      // factories add later falls into the local namespace.
      Builder.SetStringsNamespace(PREFIX_LOCAL);
      Builder.SetTypesNamespace(PREFIX_LOCAL);
      Builder.SetFilesNamespace(PREFIX_LOCAL);

      TextFactory = new StringRefFactory(Builder, devdescConverter.GSD);
      GraphicsFactory = new GraphicItemFactory(Builder, devdescConverter.GSD);

      TypeFactory = new TypeFactory(Builder, TextFactory);
      ValueFactory = new ValueFactory(Builder);

      _devdescConverter = devdescConverter;

      _structuredIO = ProfinetCustomization.IsStructuredIOEnabled;
    }

    #region Device Module Builder

    #region Parent-Connectoren

    /// <summary>
    /// Adds the connector through which the device itself is attached: a child connector on a
    /// one-slot adapter of the device, with the caller's connector ID; interfaceName goes to
    /// AddConnector, while the IEC interface name is always PNIO.
    /// </summary>
    internal IBuilderConnector CreateDeviceChildConnector(int connectorID, string interfaceName)
    {
      var deviceAdapter = Device.CreateSlotAdapter(1, false);
      var parentConnector = Device.AddConnector(81, interfaceName, deviceAdapter);

      parentConnector.SetConnectorRole(ConnectorRole.Child);
      parentConnector.SetConnectorId(connectorID);
      // Every child connector built in this class uses host path -1, and so does the logical
      // device connector.
      parentConnector.SetHostPath(-1);

      var iecIntfName = GetStringRef("", "PNIO", "PNIO");
      parentConnector.SetInterfaceName(iecIntfName);

      return parentConnector;
    }

    /// <summary>
    /// Adds a parent connector on the device with the caller's adapter and host path; its IEC
    /// interface name PNIO Module is the same string CreateModuleChildConnector sets.
    /// </summary>
    internal IBuilderConnector CreateDeviceParentConnector(int connectorID, int hostPath, string interfaceName, IBuilderAdapter adapter)
    {
      var parentConnector = Device.AddConnector(82, interfaceName, adapter);
      parentConnector.SetConnectorId(connectorID);
      parentConnector.SetConnectorRole(ConnectorRole.Parent);
      parentConnector.SetHostPath(hostPath);

      var iecIntfName = GetStringRef("", "PNIO-Module", "PNIO Module");
      parentConnector.SetInterfaceName(iecIntfName);

      return parentConnector;
    }

    /// <summary>
    /// Child connector of a module device on a one-slot adapter, carrying the PNIO Module interface
    /// name that device parent connectors also use.
    /// </summary>
    internal IBuilderConnector CreateModuleChildConnector(IBuilderModuleDevice2 moduleDevice, int connectorID, string moduleInterface)
    {
      var adapter = moduleDevice.CreateSlotAdapter(1, false);

      var childConnector = moduleDevice.AddConnector(82, moduleInterface, adapter);
      childConnector.SetConnectorId(connectorID);
      childConnector.SetConnectorRole(ConnectorRole.Child);

      var iecIntfName = GetStringRef("", "PNIO-Module", "PNIO Module");
      childConnector.SetInterfaceName(iecIntfName);

      childConnector.SetHostPath(-1);

      return childConnector;
    }

    /// <summary>
    /// Like CreateModuleChildConnector but with connector type 84 and the PNIO SubModule interface
    /// name; CreateGlobalSubmodules calls it with connector ID 1.
    /// </summary>
    internal IBuilderConnector CreateSubmoduleChildConnector(IBuilderModuleDevice2 moduleDevice, int connectorID, string moduleInterface)
    {
      var adapter = moduleDevice.CreateSlotAdapter(1, false);

      var childConnector = moduleDevice.AddConnector(84, moduleInterface, adapter);
      childConnector.SetConnectorId(connectorID);
      childConnector.SetConnectorRole(ConnectorRole.Child);

      var iecIntfName = GetStringRef("", "PNIO-SubModule", "PNIO SubModule");
      childConnector.SetInterfaceName(iecIntfName);

      childConnector.SetHostPath(-1);

      return childConnector;
    }

    #endregion

    #region DeviceData

    /// <summary>
    /// Adds one submodule's configuration parameter, then its state and diagnosis parameters, to
    /// the given section.
    /// </summary>
    private void CreateSubmodule(IBuilderConnector connector, int submoduleNr, GsdSubmodule virtualSubmodule, IBuilderParameterSection section)
    {
      IBuilderValueType submoduleValue = ValueFactory.CreateSubmoduleValue(Types.TVirtualSubmodule, virtualSubmodule);
      // Label precedence: a submodule item uses its ModuleInfo name or the generic
      // VirtualSubmodule text, then a port item, then an interface item; with none of them the
      // label stays null.
      IBuilderStringRef submoduleText = null;
      if (virtualSubmodule.submoduleItem != null)
      {
        if (virtualSubmodule.submoduleItem.ModuleInfo != null)
        {
          submoduleText = TextFactory.CreateStringRef(virtualSubmodule.submoduleItem.ModuleInfo.Name);
        }
        else
        {
          submoduleText = GetStringRef("", "VirtualSubmodule", "VirtualSubmodule");
        }
      }
      else if (virtualSubmodule.portSubmoduleItem != null)
      {
        submoduleText = TextFactory.CreateStringRef(virtualSubmodule.portSubmoduleItem as BuiltInPortSubmoduleItemT);
      }
      else if (virtualSubmodule.interfaceSubmoduleItem != null)
      {
        submoduleText = TextFactory.CreateStringRef(virtualSubmodule.interfaceSubmoduleItem);
      }

      // Both the config and the diag IDs come from submoduleNr, which CreateSubmodules advances
      // once per submodule.
      int configParamID = ParamIDFactory.CreateSubmoduleConfigID(submoduleNr);
      section.AddParameter(configParamID, Types.TVirtualSubmodule, submoduleText, submoduleValue);


      int stateParamID = ParamIDFactory.CreateSubmoduleDiagID(submoduleNr);
      var stateParameterValue = _builder.CreateValueType(StdTypes.UInt);
      // The default is written as an IEC 61131-3 base-16 literal; the ModuleState and
      // ConfigVersion defaults use the same form.
      stateParameterValue.SetDefaultValue("16#7FFF");
      var stateParameter = section.AddParameter(stateParamID, StdTypes.UInt, GetStringRef("", "SubmoduleState", "SubmoduleState"), stateParameterValue) as IBuilderParameter3;
      // Both the state and the indicator parameter are downloaded, read-only offline and
      // read-write online.
      stateParameter.SetAttributeDownload(true);
      stateParameter.SetAttributeOfflineAccess(AccessRight.ReadAccess);
      stateParameter.SetAttributeOnlineAccess(AccessRight.ReadWriteAccess);

      // DiagIndicator takes the ID right after the state parameter and gets no explicit default
      // value.
      var statusParameter = section.AddParameter(stateParamID + 1, StdTypes.UInt, GetStringRef("", "DiagIndicator", "DiagIndicator"), _builder.CreateValueType(StdTypes.UInt)) as IBuilderParameter3;
      statusParameter.SetAttributeDownload(true);
      statusParameter.SetAttributeOfflineAccess(AccessRight.ReadAccess);
      statusParameter.SetAttributeOnlineAccess(AccessRight.ReadWriteAccess);
    }

    /// <summary>
    /// Builds the DAP's configuration on its connector: all submodule parameters first, then the
    /// module parameter, module state and the physical slot list.
    /// </summary>
    internal void CreateDAPData(IBuilderConnector connector, DeviceAccessPointItemT dapItem, ISO15745Profile gsd)
    {
      List<GsdSubmodule> gsdSubmodules = RecordDataFactory.GetDAPConfig(dapItem);
      CreateSubmodules(connector, gsdSubmodules);
      uint moduleIdentNumber = Primitives.ReadIdentNr(dapItem.ModuleIdentNumber);
      ushort[] fixedInSlots = Primitives.ReadValueList(dapItem.FixedInSlots);
      // Only the first FixedInSlots entry is kept, and the fixed slot is 0 when the list is empty;
      // for a list reading 2 5 the value is 2.
      ushort fixedInSlot = 0;
      if (fixedInSlots.Length > 0)
      {
        fixedInSlot = fixedInSlots[0];
      }
      // The submodule count covers every submodule just processed, including interface and port
      // submodules.
      var moduleValue = ValueFactory.CreateModuleValue(Types.TModuleParameter, moduleIdentNumber, fixedInSlot, gsdSubmodules.Count);
      var moduleText = GetStringRef("", "ModuleParameters", "Module parameters");
      connector.AddParameter(Parameters.ModuleParameters.Id, Types.TModuleParameter, moduleText, moduleValue);
      CreateModuleStateParameter(connector);
      CreatePhysicalSlotParameter(connector, gsd, dapItem);
    }

    /// <summary>
    /// Walks the submodule list in order; submodNum advances for every entry and drives the
    /// parameter IDs, while the interface and port counters only number section names. Example:
    /// interface, port, port, virtual gives sections InterfaceSubmodule1, PortSubmodule1,
    /// PortSubmodule2 and VirtualSubmodule4, with submodule numbers 1 to 4.
    /// </summary>
    private void CreateSubmodules(IBuilderConnector connector, List<GsdSubmodule> gsdSubmodules)
    {
      // One ConfigVersion parameter is added per connector, before any submodule parameter.
      CreateConfigVersion(connector);

      int submodNum = 1;
      int portSubmodNum = 1;
      int interfaceSubmodNum = 1;
      foreach (var submodule in gsdSubmodules)
      {
        var submoduleItem = submodule.submoduleItem;
        // Entries with a submodule item get I/O mapping and optional F-parameters; interface and
        // port entries get only their configuration and record data.
        if (submodule.submoduleItem != null)
        {
          //for debugging ease the name with the submodule Nr
          string submodName = "VirtualSubmodule" + submodNum;
          var section = connector.AddParameterSection(GetStringRef("", submodName, submodName));
          CreateSubmodule(connector, submodNum, submodule, section);
          if (StructuredIO)
          {
            CreateSubModuleIOMapping2(connector, submodNum, submoduleItem);
          }
          else
          {
            CreateSubModuleIOMapping(connector, submodNum, submoduleItem);
          }
          CreateRecordData(connector, submodNum, submodule.recordData, section);
          // F-parameters are added only when the GSD data carries F record data for this
          // submodule.
          if (submodule.fRecordData != null)
          {
            CreateFParameter(connector, submodNum, submodule.fRecordData, section);
          }
        }
        else
        {
          // An entry with neither an interface nor a port item gets an empty section name.
          string submodName = String.Empty;
          if (submodule.interfaceSubmoduleItem != null)
          {
            submodName = "InterfaceSubmodule" + interfaceSubmodNum++;
          }
          else if (submodule.portSubmoduleItem != null)
          {
            submodName = "PortSubmodule" + portSubmodNum++;
          }
          var section = connector.AddParameterSection(GetStringRef("", submodName, submodName));
          CreateSubmodule(connector, submodNum, submodule, section);
          CreateRecordData(connector, submodNum, submodule.recordData, section);
        }
        ++submodNum;
      }
    }

    /// <summary>
    /// Registers the F-parameter record type in the builder first, because the parameter refers to
    /// it by name. The parameter is downloaded but read-only offline and online, and it is returned
    /// so the logical device can set mapping attributes on it.
    /// </summary>
    private IBuilderParameter CreateFParameter(IBuilderConnector connector, int submoduleNr, GsdFRecordData fRecordData, IBuilderParameterSection section)
    {
      Types.AddF_ParameterRecordDataType(Builder);
      var fValTypePar = _valueFactory.CreateFParameter(fRecordData);
      int fParamRecordParameterID = ParamIDFactory.CreateFParamRecordDataID(submoduleNr);
      var txtRef = GetStringRef("", "F_ParameterRecordData", "F_ParameterRecordData");
      var fparam = section.AddParameter(fParamRecordParameterID, Types.TF_ParameterRecordData, txtRef, fValTypePar);
      fparam.SetAttributeDownload(true);
      fparam.SetAttributeOfflineAccess(AccessRight.ReadAccess);
      fparam.SetAttributeOnlineAccess(AccessRight.ReadAccess);
      fparam.SetAttributeChannel(ChannelType.None);
      return fparam;
    }

    /// <summary>
    /// Adds the UDINT ConfigVersion parameter with the fixed ID 0x70001000 and a fixed default; it
    /// is not downloaded and is read-only.
    /// </summary>
    private void CreateConfigVersion(IBuilderConnector connector)
    {
      string initValue = "16#03050100";
      var valueType = _builder.CreateValueType("std:UDINT");
      valueType.SetDefaultValue(initValue);
      int confVerParamID = 0x70001000;
      var cvsxParamDescRef = _textFactory.GetStringRef("ConfigVersion", "ConfigVersion");
      var cvsxparam = connector.AddParameter(confVerParamID, "std:UDINT", cvsxParamDescRef, valueType);
      cvsxparam.SetAttributeDownload(false);
      cvsxparam.SetAttributeOfflineAccess(AccessRight.ReadAccess);
      cvsxparam.SetAttributeOnlineAccess(AccessRight.ReadAccess);
      cvsxparam.SetAttributeChannel(ChannelType.None);
    }

    #region IOMapping

    /// <summary>
    /// Flat I/O mapping: one parameter per data item, indexed from 0 per direction, so three input
    /// items get input IDs for indexes 0, 1 and 2. Each direction is skipped when its element or
    /// its item list is missing.
    /// </summary>
    private void CreateSubModuleIOMapping(IBuilderConnector connector, int submoduleNr, SubmoduleItemBaseT submodule)
    {
      SubmoduleItemBaseTIOData ioData = submodule.IOData;
      if (ioData.Input != null && ioData.Input.DataItem != null)
      {
        int inIndex = 0;
        foreach (IODataTDataItem dataItem in ioData.Input.DataItem)
        {
          int inParamID = ParamIDFactory.CreateInputID(submoduleNr, inIndex++);
          var parameter = CreateIOParameter(connector, inParamID, dataItem);
          parameter.SetAttributeChannel(ChannelType.Input);
        }
      }

      if (ioData.Output != null && ioData.Output.DataItem != null)
      {
        int outIndex = 0;
        foreach (IODataTDataItem dataItem in ioData.Output.DataItem)
        {
          int outParamID = ParamIDFactory.CreateOutputID(submoduleNr, outIndex++);
          var parameter = CreateIOParameter(connector, outParamID, dataItem);
          parameter.SetAttributeChannel(ChannelType.Output);
        }
      }
    }

    /// <summary>
    /// Structured I/O mapping: all items of a direction become one struct-typed parameter at index
    /// 0. It is labelled Inputs or Outputs when there are several items, and with the single item's
    /// own text otherwise.
    /// </summary>
    private void CreateSubModuleIOMapping2(IBuilderConnector connector, int submoduleNr, SubmoduleItemBaseT submodule)
    {
      SubmoduleItemBaseTIOData ioData = submodule.IOData;
      if (ioData.Input != null && ioData.Input.DataItem != null)
      {
        var ioTypeName = TypeFactory.CreateIOStructType(ioData.Input.DataItem);
        int inIndex = 0;
        var inParamID = ParamIDFactory.CreateInputID(submoduleNr, inIndex++);
        IBuilderStringRef txtRef = null;
        if (ioData.Input.DataItem.Length > 1)
        {
          txtRef = _textFactory.GetStringRef("Inputs", "Inputs");
        }
        else
        {
          txtRef = _textFactory.CreateStringRef(ioData.Input.DataItem[0]);
        }
        var parameter = connector.AddParameter(inParamID, ioTypeName, txtRef, null);
        parameter.SetAttributeChannel(ChannelType.Input);
      }

      if (ioData.Output != null && ioData.Output.DataItem != null)
      {
        var ioTypeName = TypeFactory.CreateIOStructType(ioData.Output.DataItem);
        int outIndex = 0;

        var outParamID = ParamIDFactory.CreateOutputID(submoduleNr, outIndex++);
        IBuilderStringRef txtRef = null;
        if (ioData.Output.DataItem.Length > 1)
        {
          txtRef = _textFactory.GetStringRef("Outputs", "Outputs");
        }
        else
        {
          txtRef = _textFactory.CreateStringRef(ioData.Output.DataItem[0]);
        }
        var parameter = connector.AddParameter(outParamID, ioTypeName, txtRef, null);
        parameter.SetAttributeChannel(ChannelType.Output);
      }
    }

    /// <summary>
    /// The simple type is created from the data item before the parameter refers to it. F message
    /// trailers of 4 or 5 bytes also get a custom type, which requires the parameter to implement
    /// IBuilderAddCustomType.
    /// </summary>
    private IBuilderParameter CreateIOParameter(IBuilderConnector connector, int paramID, IODataTDataItem dataItem)
    {
      String typeName = TypeFactory.CreateIOSimpleType(dataItem);
      IBuilderStringRef txtRef = _textFactory.CreateStringRef(dataItem);
      IBuilderParameter parameter = connector.AddParameter(paramID, typeName, txtRef, null);
      if (dataItem.DataType == DataItemTypeEnumT.F_MessageTrailer4Byte)
      {
        ((IBuilderAddCustomType)parameter).AddCustomType("TChannel4ByteSafe");
      }
      if (dataItem.DataType == DataItemTypeEnumT.F_MessageTrailer5Byte)
      {
        ((IBuilderAddCustomType)parameter).AddCustomType("TChannel5ByteSafe");
      }

      return parameter;
    }

    #endregion

    #endregion

    #endregion

    #region Module Builder

    #region ModuleData

    /// <summary>
    /// Module counterpart of CreateDAPData, with the same order of steps; the module value has no
    /// fixed slot, and the module lists physical subslots instead of slots.
    /// </summary>
    internal void CreateModuleData(IBuilderConnector connector, ModuleItemT moduleItem, ISO15745Profile gsd)
    {
      List<GsdSubmodule> gsdSubmodules = RecordDataFactory.GetModuleConfig(moduleItem);
      CreateSubmodules(connector, gsdSubmodules);
      uint moduleIdentNumber = Primitives.ReadIdentNr(moduleItem.ModuleIdentNumber);
      var moduleValue = ValueFactory.CreateModuleValue(moduleIdentNumber, gsdSubmodules.Count);
      var moduleText = GetStringRef("", "ModuleParameters", "Module parameters");
      connector.AddParameter(Parameters.ModuleParameters.Id, Types.TModuleParameter, moduleText, moduleValue);
      CreateModuleStateParameter(connector);
      CreatePhysicalSubslotParameter(connector, moduleItem);
    }
    #endregion 
    #endregion


    #region Device and Module



    /// <summary>
    /// ModuleState parameter with an all-ones 16-bit default; it is downloaded, read-only offline
    /// and read-write online.
    /// </summary>
    private void CreateModuleStateParameter(IBuilderConnector connector)
    {
      var stateParameterValue = _builder.CreateValueType(StdTypes.UInt);
      stateParameterValue.SetDefaultValue("16#FFFF");
      var stateParameter = connector.AddParameter(ConfigParamID.moduleStateID, StdTypes.UInt, GetStringRef("", "ModuleState", "ModuleState"), stateParameterValue) as IBuilderParameter3;
      stateParameter.SetAttributeDownload(true);
      stateParameter.SetAttributeOfflineAccess(AccessRight.ReadAccess);
      stateParameter.SetAttributeOnlineAccess(AccessRight.ReadWriteAccess);
    }

    /// <summary>
    /// Adds a UInt array whose length equals the number of physical subslots, defaulting to those
    /// subslot numbers as an IEC array literal. Nothing is added when the module lists none, and
    /// the parameter is neither downloaded nor accessible offline.
    /// </summary>
    private void CreatePhysicalSubslotParameter(IBuilderConnector connector, ModuleItemT moduleItem)
    {
      var subSlots = Helpers.ValueListT_to_Int_List(moduleItem.PhysicalSubslots);
      if (subSlots.Count > 0)
      {
        String arrayTypeName = StdTypes.BuildArrayType(BaseTypes.UInt, subSlots.Count);
        var subslotsValue = Builder.CreateValueType(arrayTypeName);
        subslotsValue.SetDefaultValue(FormatUtil.CreateIECArray(subSlots.ToArray()));
        var subslotsParameter = connector.AddParameter(ConfigParamID.subslotsID, arrayTypeName, GetStringRef("", "Subslots", "Subslots"), subslotsValue);
        subslotsParameter.SetAttributeDownload(false);
        subslotsParameter.SetAttributeOfflineAccess(AccessRight.NoAccess);
      }
    }

    /// <summary>
    /// Same for the DAP's physical slots, which SlotManager derives from the DAP and the GSD; four
    /// slots give a four-element UInt array.
    /// </summary>
    internal void CreatePhysicalSlotParameter(IBuilderConnector connector, ISO15745Profile gsd, DeviceAccessPointItemT dapItem)
    {
      SlotManager slotMng = new SlotManager(dapItem, gsd);
      var slots = slotMng.PhysicalSlots;
      if (slots.Count > 0)
      {
        string arrayTypeName = StdTypes.BuildArrayType(BaseTypes.UInt, slots.Count);
        var slotsValue = _builder.CreateValueType(arrayTypeName);
        slotsValue.SetDefaultValue(FormatUtil.CreateIECArray(slots.ToArray()));
        var slotsParameter = connector.AddParameter(ConfigParamID.slotsID, arrayTypeName, GetStringRef("", "Slots", "Slots"), slotsValue);
        slotsParameter.SetAttributeDownload(false);
        slotsParameter.SetAttributeOfflineAccess(AccessRight.NoAccess);
      }
    }

    /// <summary>
    /// Each record gets a parameter whose type name is Types.TParameterRecordData followed by the
    /// record length, for example the prefix plus 12 for a 12-byte record. Records are numbered
    /// from 0 within the submodule, and the foreach casts each element to GsdRecordData, so any
    /// other RecordData kind throws InvalidCastException.
    /// </summary>
    private void CreateRecordData(IBuilderConnector connector, int submoduleNr, List<RecordData> recordDatas, IBuilderParameterSection section)
    {
      int recordDataNr = 0;
      foreach (GsdRecordData recordData in recordDatas)
      {
        String typeName = Types.TParameterRecordData + recordData.length;
        // Creates the length-specific type named above before the parameter uses it.
        TypeFactory.CreateRecordDataType(recordData.length);
        var textRef = TextFactory.CreateStringRef(recordData.recordDataItem.Name);
        var valueType = ValueFactory.CreateRecordDataValue(recordData);
        int paramID = ParamIDFactory.CreateRecordDataID(submoduleNr, recordDataNr++);
        section.AddParameter(paramID, typeName, textRef, valueType);
      }
    }

    #endregion

    #region Device Models

    /// <summary>
    /// For each SubmoduleItemT in the GSD's global submodule list, other entries being skipped,
    /// creates a module device keyed by the submodule ID. Its native description points at
    /// FileName, and a child connector with ID 1 is filled with that one submodule's parameters. If
    /// the converter returns a logical device, the module device is linked to it as matching
    /// logical device and as dependent device, where the device supports those interfaces.
    /// </summary>
    internal void CreateGlobalSubmodules(DeviceAccessPointItemT dapItem, ISO15745Profile gsd)
    {
      var moduleList = gsd.ProfileBody.ApplicationProcess.SubmoduleList;
      if (moduleList != null)
      {
        foreach (ObjectT module in moduleList)
        {
          SubmoduleItemT submoduleItem = module as SubmoduleItemT;
          if (submoduleItem != null)
          {
            var submoduleInfo = CreateSubmoduleInfo(Builder, dapItem, submoduleItem);
            var moduleDevice = Builder.AddModuleDevice2(submoduleItem.ID, submoduleInfo);
            // A new file reference is added per submodule, all pointing at the same GSD file name.
            var fileRef = Builder.AddFileRef("", "local", GsdmlDeviceDescriptionConverter.NATIVE_DESCRIPTION, _fileName);
            submoduleInfo.AddFileRef(GsdmlDeviceDescriptionConverter.NATIVE_DESCRIPTION, fileRef);
            string moduleItfName = SubmoduleConnectorManager.CreateInterfaceName(gsd, dapItem, submoduleItem);
            var childConnector = CreateSubmoduleChildConnector(moduleDevice, 1, moduleItfName);
            // The submodule is wrapped in a one-element list, so CreateSubmodules numbers it 1 and
            // adds the ConfigVersion parameter to its connector.
            var gsdSubmodule = RecordDataFactory.GetSubmodule(submoduleItem, 0);
            List<GsdSubmodule> gsdSubmodules = new List<GsdSubmodule>();
            gsdSubmodules.Add(gsdSubmodule);
            CreateSubmodules(childConnector, gsdSubmodules);
            DeviceID logicalDevice = _devdescConverter.AddLogicalDevice(1, dapItem, null, 1, gsdSubmodule);
            if (logicalDevice != null)
            {
              var logicalAssignment = moduleDevice as IBuilderAddLogicalDevice;
              if (logicalAssignment != null)
              {
                var devIdentAssignment = logicalAssignment.AddLogicalDevice();
                // PROFIsafe submodules get insert auto index 0 on the assignment; other submodules
                // leave it unset.
                if (gsdSubmodule.PROFIsafeSupported)
                {
                  devIdentAssignment.SetInsertAutoIndex(0);
                }
                devIdentAssignment.AddMatchingLogicalDevice(logicalDevice.type, logicalDevice.id, logicalDevice.version);
                var dependentDevice = moduleDevice as IBuilderDependentDevice;
                if (dependentDevice != null)
                {
                  var devIdent = Builder.CreateDeviceIdentification(logicalDevice.type, logicalDevice.id, logicalDevice.version);
                  dependentDevice.AddDependentDevice(devIdent);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Create Logical Device and get the ext Profile from External Converter
    /// </summary>
    /// <param name="gsd"></param>
    /// <param name="dapItem"></param>
    /// <param name="moduleItem"></param>
    /// <param name="gsdSubmodule"></param>
    /// <param name="moduleConnectorID"></param>
    /// <param name="submoduleNr"></param>
    /// <returns></returns>
    internal IBuilder4 CreateLogicalDevice(ISO15745Profile gsd, DeviceAccessPointItemT dapItem, ModuleItemT moduleItem, GsdSubmodule gsdSubmodule, int moduleConnectorID, int submoduleNr, out DeviceID logicalDeviceID)
    {
      // Nothing is built unless at least one external converter factory was found; otherwise both
      // the returned builder and logicalDeviceID are null.
      var submoduleItem = gsdSubmodule.submoduleItem;
      if (ExternalConverterFactories.Count > 0)
      {
        bool bSafe = gsdSubmodule.PROFIsafeSupported;
        string projectFile = FileName;
        string submodName = null;
        string submodID = submoduleItem.ID;
        // The display name comes from the submodule's own ModuleInfo, and from the module's
        // ModuleInfo when the submodule has none.
        if (submoduleItem.ModuleInfo!=null)
        {
          var modInfo = submoduleItem.ModuleInfo;
          submodName = gsd.GetExternalText(modInfo.Name.TextId);
        }
        else
        {
          var modInfo = moduleItem.ModuleInfo;
          submodName = gsd.GetExternalText(modInfo.Name.TextId);
        }
        string profileName = string.Empty;
        bool bCRCFound = false;
        Dictionary<string, string> fileRefs = null;
        // Each factory is asked for a converter of the matching kind, and each converter found is
        // initialised, generates its device and is recorded on the description converter.
        // profileName, fileRefs and bCRCFound are overwritten each time, so the last factory that
        // yields a converter decides them.
        foreach (IConverterFactory factory in ExternalConverterFactories)
        {
          if (bSafe)
          {
            ISafeSubmoduleConverter submConverter = factory.GetSafeSubmoduleConverter();
            if (submConverter != null)
            {
              // Safe converters receive the F-parameter CRC and values, plus the F I/O structure
              // CRC and version from the GSD, before GenerateDevice runs; bCRCFound records
              // whether the F-parameters specify an iPar CRC.
              submConverter.FParamRecordData.ParamDescCRC = gsdSubmodule.fRecordData.f_ParamDescCRC;
              GSDDataFactory.InitFpar(submConverter.FParamRecordData, gsdSubmodule.fRecordData.fRecordDataItem);
              bCRCFound = submConverter.FParamRecordData.iParCRCSpecified;
              ExternalConverter.Config.IOConfig.InitIO(_textFactory, gsdSubmodule, submConverter);

              var submoduleItemData = gsdSubmodule.submoduleItem;

              submConverter.IoData.IoStructureDescCRC = submoduleItemData.IOData.F_IO_StructureDescCRC;
              submConverter.IoData.IoStructureDescVersion = submoduleItemData.IOData.F_IO_StructureDescVersion;
              profileName = submConverter.GenerateDevice(projectFile, submodName, submodID, out fileRefs);
              _devdescConverter.SubmoduleConverters.Add(submConverter);
            }
          }
          else
          {
            ISubmoduleConverter submConverter = factory.GetSubmoduleConverter();
            if (submConverter != null)
            {
              ExternalConverter.Config.IOConfig.InitIO(_textFactory, gsdSubmodule, submConverter);
              profileName = submConverter.GenerateDevice(projectFile, submodName, submodID, out fileRefs);
              _devdescConverter.SubmoduleConverters.Add(submConverter);
            }
          }
        }
        // The hex vendor ID, the hex device ID and the submodule ID form the suffix; vendor
        // 0x002A, device 0x0101 and submodule SM1 give 002A.0101.SM1.
        UInt16 vendorID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
        UInt16 deviceID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);
        string idSuffix = string.Format("{0:X4}.{1:X4}.{2}", vendorID, deviceID, gsdSubmodule.submoduleItem.ID);
        string iParCRC = string.Empty;
        uint iParSDDCRC = 0;
        // iParCRC receives the path of the found SDD file and iParSDDCRC the value read from its
        // .crc file; the lookup uses this instance's FilePath and FileName.
        bool hasIParSDD = TryGetIParSDD(vendorID, deviceID, gsdSubmodule.submoduleItem.ID, out iParCRC, out iParSDDCRC);
        string logicalDeviceLang = string.Empty;
        if (submoduleItem.ModuleInfo!=null)
        {
          logicalDeviceLang += ExternalConverter.Config.IOConfig.GetPrimaryLang(gsd, submoduleItem.ModuleInfo.Name.TextId);
        }
        else
        {
          logicalDeviceLang += ExternalConverter.Config.IOConfig.GetPrimaryLang(gsd, moduleItem.ModuleInfo.Name.TextId);
        }
        // With profile P and the suffix above, a non-safe submodule without an SDD file yields
        // "0000 PROFINET P - 002A.0101.SM1", and a safe one whose SDD CRC is 0x1234ABCD yields
        // "0000 PROFISAFE PN Ipar 1234ABCD P - 002A.0101.SM1".
        string idPrefix = bSafe ? "PROFISAFE PN" : "PROFINET";
        string iparSuffix = hasIParSDD ? string.Format(" Ipar {0:X8}", iParSDDCRC) : string.Empty;
        string id = string.Format("0000 {0}{1} {2} - {3}", idPrefix, iparSuffix, profileName, idSuffix);
        string version = "3.5.3.40";
        DeviceID deviceIdent = new DeviceID();
        deviceIdent.id = id;
        // Version and type are the same for every logical device built here.
        deviceIdent.type = 151;
        deviceIdent.version = version;
        // The logical device goes into a fresh DeviceBuilder with its own local-namespace builder,
        // kept apart from this instance's device, and that builder is what the caller receives.
        DeviceBuilder devBuilder = new DeviceBuilder(_devdescConverter);
        devBuilder.CreateLogicalDevice(deviceIdent, gsd, dapItem, moduleItem, gsdSubmodule, moduleConnectorID, submoduleNr, bCRCFound, fileRefs, iParCRC);
        logicalDeviceID = deviceIdent;
        return devBuilder.Builder as IBuilder4;
      }
      logicalDeviceID = null;
      return null;
    }

    /// <summary>
    /// Builds the logical device in this instance's builder: identification and info, and one
    /// parent LogicalIO connector with the requested connector ID. Then come the required
    /// libraries, F-parameter and iPar record parameters for safe submodules, a safety
    /// configuration as custom type, and file references from the converters and the SDD file.
    /// </summary>
    private IBuilderDevice CreateLogicalDevice(DeviceID deviceID, ISO15745Profile gsd, DeviceAccessPointItemT dapItem, ModuleItemT moduleItem, GsdSubmodule gsdSubmodule, int moduleConnectorID, int submoduleNr, bool hasIParCRC, Dictionary<string, string> fileRefs, string iParFile)
    {
      var submoduleItem = gsdSubmodule.submoduleItem;
      bool bSafe = gsdSubmodule.PROFIsafeSupported;
      // An SDD file counts as present when the caller passed a non-empty path.
      bool bIParSDDPresent = !string.IsNullOrEmpty(iParFile);

      var devIdent = _builder.CreateDeviceIdentification(deviceID.type, deviceID.id, deviceID.version);

      var devInfo = CreateLogicalDeviceInfo(gsd, dapItem, moduleItem, submoduleItem);
      if (bSafe)
      {
        // Safe logical devices get one extra category in their device info.
        devInfo.AddCategory(0x18ADC);
      }
      var newModuleDevice = _builder.CreateDevice(devIdent, devInfo);
      var newModuleAdapter = newModuleDevice.CreateSlotAdapter(1, false);

      var newModuleConnector = newModuleDevice.AddConnector(151, "Common.LogicalIO", newModuleAdapter);
      var moduleConIntf = _builder.AddStringRef("", "Profinet", "Profinet");
      newModuleConnector.SetInterfaceName(moduleConIntf);
      newModuleConnector.SetConnectorRole(ConnectorRole.Parent);
      newModuleConnector.SetExplicit(false);
      newModuleConnector.SetConnectorId(moduleConnectorID);
      newModuleConnector.SetHostPath(-1);

      AddSafetyLibs(newModuleConnector, bSafe);

      // The F-parameter map and the FParameter safety section span 80, or 112 when the converters
      // reported an iPar CRC; the map starts at offset 48.
      uint iParCRCLen = 80;
      uint iParCRCOffset = 48;
      if (hasIParCRC)
      {
        iParCRCLen += 32;
      }
      if(bSafe)
      {
        var fparamSection = newModuleConnector.AddParameterSection(GetStringRef("", "FParam", "FParam"));
        var fParameter = CreateFParameter(newModuleConnector, submoduleNr, gsdSubmodule.fRecordData, fparamSection);
        // Mapping attributes are set only when the builder returned an IBuilderParameter4.
        if (fParameter is IBuilderParameter4 )
        {
          var fParameter4 = fParameter as IBuilderParameter4;
          fParameter4.SetLogicalParameter(true);
          fParameter4.SetMapSize(iParCRCLen);
          fParameter4.SetMapOffset(iParCRCOffset);
        }
        // With an SDD file, each record of the submodule becomes a logical parameter on this
        // connector, mapped with size eight times its length at offset 64. Record numbering
        // matches CreateRecordData, so these IDs are the ones the safety configuration below
        // refers to.
        if (bIParSDDPresent)
        {
          int recordDataNr = 0;
          foreach (GsdRecordData recordData in gsdSubmodule.recordData)
          {
            String typeName = Types.TParameterRecordData + recordData.length;
            TypeFactory.CreateRecordDataType(recordData.length);
            var textRef = TextFactory.CreateStringRef(recordData.recordDataItem.Name);
            var valueType = ValueFactory.CreateRecordDataValue(recordData);
            int paramID = ParamIDFactory.CreateRecordDataID(submoduleNr, recordDataNr++);
            var drvParameter = newModuleConnector.AddParameter(paramID, typeName, textRef, valueType) as IBuilderParameter4;
            drvParameter.SetLogicalParameter(true);
            drvParameter.SetMapSize(recordData.length * 8);
            drvParameter.SetMapOffset(64);
          }
        }
      }
      {
        // The device info holds the custom type, and the safety configuration is attached for safe
        // and non-safe logical devices alike.
        IBuilderAddCustomType customTypeInfo = devInfo;
        if (customTypeInfo != null)
        {
          // safety library configuration
          SafetyConfig safetyConfig = new SafetyConfig();
          safetyConfig.ConnectorID = moduleConnectorID;
          // The input and output ID ranges start at the submodule's index-0 I/O IDs and cover 2048
          // IDs each; a start of 1000 ends at 3047.
          int iParamID = ParamIDFactory.CreateInputID(submoduleNr, 0);
          int oParamID = ParamIDFactory.CreateOutputID(submoduleNr, 0);
          safetyConfig.MappingParameter = new MappingParameter();
          safetyConfig.MappingParameter.Inputs.StartID = iParamID;
          safetyConfig.MappingParameter.Inputs.EndID = iParamID + 2047;
          safetyConfig.MappingParameter.Outputs.StartID = oParamID;
          safetyConfig.MappingParameter.Outputs.EndID = oParamID + 2047;
          // Safe devices list the F-parameter record as protocol parameter, with one section of
          // iParCRCLen from offset 0. With an SDD file they also list each record parameter as
          // device parameter, whose section length is eight times the record length.
          if(bSafe)
          {
            SafetyConfigParameter fBasicParameter = new SafetyConfigParameter();
            fBasicParameter.ParamID = ParamIDFactory.CreateFParamRecordDataID(submoduleNr);
            Component parameterComponent = new Component();
            parameterComponent.Path = "FParameter";
            Section section = new Section();
            section.Length = iParCRCLen;
            section.Offset = 0;
            parameterComponent.Sections.Add(section);
            fBasicParameter.Components.Add(parameterComponent);
           
            safetyConfig.AddProtocolParameter(fBasicParameter);
            
            if (bIParSDDPresent)
            {
              int recordDataNr = 0;
              foreach (GsdRecordData recordData in gsdSubmodule.recordData)
              {
                int paramID = ParamIDFactory.CreateRecordDataID(submoduleNr, recordDataNr++);

                SafetyConfigParameter configParameter = new SafetyConfigParameter();
                configParameter.ParamID = paramID;
                Component rdComponent = new Component();
                rdComponent.Path = "RecordData";
                Section subsection = new Section();
                subsection.Length = recordData.length*8;
                subsection.Offset = 0;
                rdComponent.Sections.Add(subsection);
                configParameter.Components.Add(rdComponent);
                safetyConfig.AddDeviceParameter(configParameter);
              }
            }
          }
          // The configuration object is wrapped in an ObjectNode and stored on the device info.
          ObjectNode configNode = new ObjectNode(safetyConfig);
          customTypeInfo.AddCustomType(configNode);
        }
      }
      {
        Dictionary<String, IBuilderFileRef> dicFileRefs = new Dictionary<string, IBuilderFileRef>();
        // No file references are added when the converters returned none.
        // Files with the same path share one file reference but are registered under each key.
        foreach (var fileRef in fileRefs ?? new Dictionary<string, string>())
        {
          IBuilderFileRef dicFileRef = null;
          if (!dicFileRefs.TryGetValue(fileRef.Value, out dicFileRef))
          {
            // The shared reference keeps the first key seen for that path as its file ID.
            dicFileRef = Builder.AddFileRef("", "local", fileRef.Key, fileRef.Value);
            dicFileRefs.Add(fileRef.Value, dicFileRef);
          }
          devInfo.AddFileRef(FILEKEY_COMMON_FILE + fileRef.Key, dicFileRef);
        }
      }
      // SDD and CRC file references are added only for safe devices with an SDD file; the CRC file
      // is the SDD path plus .crc, which TryGetIParSDD has already checked.
      if (bIParSDDPresent)
      {
        if (bSafe)
        {
          var fparamRef = Builder.AddFileRef("", "local", FILEID_SAFETYIPARDESCRIPTION, iParFile);
          devInfo.AddFileRef(FILEKEY_COMMON_SAFETYIPAR, fparamRef);
          var fparamCRCRef = Builder.AddFileRef("", "local", FILEID_SAFETYIPARDESCRIPTION_CRC, iParFile + ".crc");
          devInfo.AddFileRef(FILEKEY_COMMON_SAFETYIPAR_CRC, fparamCRCRef);
        }
      }
      return newModuleDevice;
    }

    /// <summary>
    /// Marks a parameter as a downloaded, non-functional value without channel, writable offline
    /// and read-only online.
    /// </summary>
    internal static void SetDownloadParameter(IBuilderParameter parameter)
    {
      // set common, download parameter
      parameter.SetAttributeChannel(ChannelType.None);
      parameter.SetAttributeDownload(true);
      parameter.SetAttributeFunctional(false);
      parameter.SetAttributeOfflineAccess(AccessRight.ReadWriteAccess);
      parameter.SetAttributeOnlineAccess(AccessRight.ReadAccess);
    }

    /// <summary>
    /// Searches the CRC for the module ipar.sdd.xml file.
    /// </summary>
    /// <param name="vendorID"></param>
    /// <param name="deviceID"></param>
    /// <param name="submoduleID"></param>
    /// <param name="iParFile"></param>
    /// <param name="iParCRC"></param>
    /// <returns></returns>
    private bool TryGetIParSDD(UInt16 vendorID, UInt16 deviceID, String submoduleID, out string iParFile, out uint iParCRC)
    {
      // Check if there is a existing directory <gdsFilePath>/iParSDD
      if (!checkedIParDir)
      {
        // The folder check runs once per instance; later calls reuse hasIParDir, even if the
        // folder appears or disappears in the meantime.
        checkedIParDir = true;
        string iParDir = Path.Combine(FilePath, "iParSDD");
        hasIParDir = Directory.Exists(iParDir);
      }
      if (hasIParDir)
      {
        string iParDir = Path.Combine(FilePath, "iParSDD");
        // The first candidate uses the hex vendor and device IDs, for example
        // FilePath/iParSDD/002A.0101.SM1.ipar.sdd.xml.
        string key = string.Format("{0:X4}.{1:X4}.{2}", vendorID, deviceID, submoduleID);

        string iParSDDName = (key + ".ipar.sdd.xml");
        string defaultSDDPath = Path.Combine(iParDir, iParSDDName);
        if (TryGetIParSDD(defaultSDDPath, out iParFile, out iParCRC))
          return true;

        // The fallback uses the GSD file name without extension: FileName device.xml and submodule
        // SM1 give device.SM1.ipar.sdd.xml in the same folder.
        string fileNameWithoutExt = Path.GetFileNameWithoutExtension(FileName);
        string alternativeSDDName = fileNameWithoutExt + "." + submoduleID + ".ipar.sdd.xml";
        string alternativeSDDPath = Path.Combine(iParDir, alternativeSDDName);
        return TryGetIParSDD(alternativeSDDPath, out iParFile, out iParCRC);
      }
      // Without the folder, no file is reported and the CRC is 0.
      iParFile = string.Empty;
      iParCRC = 0;
      return false;
    }

    /// <summary>
    /// Per-instance cache of whether the iParSDD folder was checked and exists.
    /// </summary>
    private bool checkedIParDir = false;
    private bool hasIParDir = false;

    /// <summary>
    /// A found SDD file must have its CRC file next to it. If the .crc file is missing, an
    /// exception is thrown instead of returning false, and it propagates out of
    /// CreateLogicalDevice.
    /// </summary>
    private bool TryGetIParSDD(String sddPath, out string iParFile, out uint iParCRC)
    {
      if (File.Exists(sddPath))
      {
        iParFile = sddPath;
        if (!File.Exists(sddPath + ".crc"))
        {
          throw new Exception(String.Format("CRC File for \"{0}\" not found !", sddPath));
        }
        iParCRC = ReadCRC(sddPath + ".crc");
        return true;
      }
      iParFile = String.Empty;
      iParCRC = 0;
      return false;
    }

    /// <summary>
    /// Reads only the first four bytes of the file as an unsigned 32-bit value in little-endian
    /// order, as BinaryReader does; a file shorter than four bytes raises EndOfStreamException.
    /// </summary>
    private uint ReadCRC(string filename)
    {
      using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
      {
        using (BinaryReader br = new BinaryReader(fs))
        {
          uint crc = br.ReadUInt32();
          br.Close();
          return crc;
        }
      }
    }

    /// <summary>
    /// Name, description, order number and graphics come from the submodule's ModuleInfo, falling
    /// back to the module's when the submodule has none; the order number becomes the version
    /// string, empty when absent. Vendor, icon and image are always taken from the submodule item.
    /// </summary>
    private IBuilderDeviceInfo CreateLogicalDeviceInfo(ISO15745Profile gsd, DeviceAccessPointItemT dapItem,
      ModuleItemT moduleItem, SubmoduleItemBaseT submoduleItem)
    {
      ModuleInfoT modInfo = submoduleItem.ModuleInfo;
      if (modInfo == null)
      {
        modInfo = moduleItem.ModuleInfo;
      }
      IBuilderStringRef name = TextFactory.CreateStringRef(modInfo.Name);
      IBuilderStringRef descr = TextFactory.CreateStringRef(modInfo.InfoText);
      IBuilderStringRef vendor = TextFactory.GetVendorName(submoduleItem.ModuleInfo);
      String version = String.Empty;
      if (modInfo.OrderNumber != null)
      {
        version = modInfo.OrderNumber.Value;
      }
      IBuilderFileRef icon = GraphicsFactory.GetIcon(submoduleItem);
      IBuilderFileRef image = GraphicsFactory.GetImage(submoduleItem.Graphics);
      var deviceInfo = Builder.CreateDeviceInfo(name, descr, vendor, version, image, icon);
      return deviceInfo;
    }

    // this method creates an MD5 hash string from a byte stream, e.g. file
    internal static String CreateMD5String(byte[] bytes)
    {
      // Each of the 16 hash bytes is written as two uppercase hex digits, so the result is always
      // 32 characters; a first byte of 0x0A starts the string with 0A.
      MD5 md5 = System.Security.Cryptography.MD5.Create();
      byte[] hash = md5.ComputeHash(bytes);
      StringBuilder sb = new StringBuilder();
      foreach (Byte val in hash)
      {
        sb.AppendFormat("{0:X2}", val);
      }
      return sb.ToString();
    }

    /// <summary>
    /// Every connector passed here requires the non-safety I/O library. Safe devices also require
    /// the PROFIsafe host library and instantiate its ProfisafeHost block, while non-safe devices
    /// instantiate NonSafeIO from the first library. Instance names use the $(DeviceName)
    /// placeholder, and the connector must implement IBuilderConnector2 or the cast throws.
    /// </summary>
    internal static void AddSafetyLibs(IBuilderConnector connector, bool bSafe)
    {
      var connector2 = (IBuilderConnector2)connector;
      var devDriverInfo = connector2.SetExtendedDriverInfo(false) as IBuilderExtendedDriverInfo3;
      String vendor = "PELTELOR - Smart Software Solutions GmbH";
      string noneSafetyLib = "SafetySystemIO";
      var lib = devDriverInfo.AddRequiredLibEx(noneSafetyLib, vendor, "*", string.Empty, string.Empty, noneSafetyLib);
      if (bSafe)
      {
        string safetyLib = "SafetyProfisafeHost";
        var slib = devDriverInfo.AddRequiredLibEx(safetyLib, vendor, "*", string.Empty, string.Empty, safetyLib);
        slib.AddFBInstance("ProfisafeHost", "$(DeviceName)");
      }
      else
      {
        lib.AddFBInstance("NonSafeIO", "$(DeviceName)");
      }
    }


    #endregion

    #region Device Model

    /// <summary>
    /// Creates a new builder through the component manager; the result is null if the created
    /// component does not implement IBuilder4.
    /// </summary>
    private IBuilder4 CreateBuilder()
    {
      return ComponentManager.Singleton.CreateInstance(GUID_DEVICEDESCRIPTIONBUILDER) as IBuilder4;
    }

    #region Module

    /// <summary>
    /// Same as CreateLogicalDeviceInfo, except that a submodule without ModuleInfo falls back to
    /// the DAP's ModuleInfo.
    /// </summary>
    private IBuilderDeviceInfo CreateSubmoduleInfo(IBuilder2 builder, DeviceAccessPointItemT dapItem, SubmoduleItemT submoduleItem)
    {
      ModuleInfoT modInfo = submoduleItem.ModuleInfo;
      if (modInfo == null)
      {
        modInfo = dapItem.ModuleInfo;
      }
      IBuilderStringRef name = TextFactory.CreateStringRef(modInfo.Name);
      IBuilderStringRef descr = TextFactory.CreateStringRef(modInfo.InfoText);
      IBuilderStringRef vendor = TextFactory.GetVendorName(submoduleItem.ModuleInfo);
      String version = String.Empty;
      if (modInfo.OrderNumber != null)
      {
        version = modInfo.OrderNumber.Value;
      }
      IBuilderFileRef icon = GraphicsFactory.GetIcon(submoduleItem);
      IBuilderFileRef image = GraphicsFactory.GetImage(submoduleItem.Graphics);
      var deviceInfo = Builder.CreateDeviceInfo(name, descr, vendor, version, image, icon);
      return deviceInfo;
    }

    /// <summary>
    /// Each call creates a new module device on Device for the item's ID, so a call per slot yields
    /// separate module devices with the same ID.
    /// </summary>
    internal IBuilderModule CreateGlobalSubmodule(SubmoduleItemT defaultItem)
    {
      IBuilderModule globalModuleDevice = null;
      globalModuleDevice = Device.CreateModuleDevice(defaultItem.ID);
      return globalModuleDevice;
    }

    internal IBuilderModule CreateGlobalModule(ModuleItemT defaultItem)
    {
      IBuilderModule globalModuleDevice = null;
      globalModuleDevice = Device.CreateModuleDevice(defaultItem.ID);
      return globalModuleDevice;
    }

    /// <summary>
    /// Builds a module's parent connectors for its subslots in two passes: adjacent subslot configs
    /// are grouped, then each group becomes one connector named by the module's main interface name
    /// plus its slot range. Nothing is created when the module has no UseableSubmodules.
    /// </summary>
    internal void CreateModuleParentConnectors(int hostPath, IBuilderModuleDevice2 moduleDevice, ModuleItemT moduleItem, ISO15745Profile gsd)
    {
      if (moduleItem.UseableSubmodules != null)
      {
        SubslotManager subslotMng = new SubslotManager(moduleItem, gsd);
        SubmoduleConnectorManager modConManager = new SubmoduleConnectorManager(this, gsd);
        var subslotConfigs = subslotMng.GetSlotConfig();
        var interfaceGroup = new List<SubslotConfig>();
        var interfaceGroupList = new List<List<SubslotConfig>>();
        interfaceGroupList.Add(interfaceGroup);
        // A config joins the current group only if it has the same slot type as every member and
        // every member's MatchPossibleModules accepts it; otherwise it opens a new group. Only the
        // current group is checked, so equal configs separated by a different one end up in
        // separate groups.
        foreach (var slotConfig in subslotConfigs)
        {
          bool addToGroup = true;
          foreach (SubslotConfig groupMembers in interfaceGroup)
          {
            if ((groupMembers.slotType != slotConfig.slotType) ||
              (!groupMembers.MatchPossibleModules(slotConfig)))
            {
              addToGroup = false;
              break;
            }
          }

          if (addToGroup)
          {
            interfaceGroup.Add(slotConfig);
          }
          else
          {
            interfaceGroup = new List<SubslotConfig>();
            interfaceGroup.Add(slotConfig);
            interfaceGroupList.Add(interfaceGroup);
          }
        }

        // possibleDanger turns true once any Slot group has been expanded into single-slot
        // adapters.
        bool possibleDanger = false;
        foreach (var iFgroup in interfaceGroupList)
        {
          bool isLast = interfaceGroupList.IndexOf(iFgroup) == interfaceGroupList.Count - 1;
          // The first member decides how the whole group is built; groups of a type other than
          // Fixed or Slot get no connector.
          var slotInfo = iFgroup[0];
          // Fixed groups get one fixed adapter holding a new module device for each subslot in the
          // group, all created from the first member's fixed module.
          if (slotInfo.slotType == SlotType.Fixed)
          {
            var fModule = CreateGlobalSubmodule(slotInfo.fixedModule);
            var modList = Device.CreateModuleList(fModule);
            foreach (var subSlotConfig in iFgroup)
            {
              if (subSlotConfig != slotInfo)
              {
                var additionalFModule = CreateGlobalSubmodule(slotInfo.fixedModule);
                modList.AddModule(additionalFModule);
              }

            }
            var adapter = moduleDevice.CreateFixedAdapter(modList);
            String groups = this.CreateSlotGroupName(iFgroup);
            string iecIntfName = modConManager.CreateMainInterfaceName(moduleItem) + groups;
            modConManager.CreateConnector(hostPath, moduleDevice, iecIntfName, adapter, slotInfo.possibleModules);
          }
          else if (slotInfo.slotType == SlotType.Slot)
          {
            // Only the last Slot group can become a variable adapter with its maximum set to the
            // group size, and not when an earlier group was expanded and this one has a single
            // slot. Example: groups Slot[1..3] then Slot[5] give three slot adapters for 1..3,
            // then one slot adapter for 5, because possibleDanger is set and the last group has
            // one slot.
            if (isLast)
            {
              if (!possibleDanger || iFgroup.Count != 1)
              {
                int value = iFgroup.Count;
                var slotListAdapter = moduleDevice.CreateVarAdapter();
                slotListAdapter.SetMax(value);
                String groups = this.CreateSlotGroupName(iFgroup);
                string iecIntfName = modConManager.CreateMainInterfaceName(moduleItem) + groups;
                modConManager.CreateConnector(hostPath, moduleDevice, iecIntfName, slotListAdapter, slotInfo.possibleModules);
                continue;
              }

            }
            possibleDanger = true;
            IBuilderConnector3 slotListConnector = null;
            // Each slot gets its own one-slot adapter, preloaded with its used module if any; the
            // first adapter creates the connector and the rest are added to it, so the group still
            // has one connector.
            foreach (var slot in iFgroup)
            {
              var adapter = moduleDevice.CreateSlotAdapter(1, true);

              if (slot.usedModule != null)
              {
                var fModule = CreateGlobalSubmodule(slot.usedModule);
                var modList = Device.CreateModuleList(fModule);
                adapter.SetModuleList(modList);
              }

              if (slotListConnector == null)
              {
                String groups = this.CreateSlotGroupName(iFgroup);
                string iecIntfName = modConManager.CreateMainInterfaceName(moduleItem) + groups;
                slotListConnector = modConManager.CreateConnector(hostPath, moduleDevice, iecIntfName, adapter, slotInfo.possibleModules);
              }
              else
              {
                slotListConnector.AddAdapter(adapter);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Collects the group's physical slot numbers in order and formats them as a range label.
    /// </summary>
    private String CreateSlotGroupName(List<SubslotConfig> group)
    {
      int[] slotsOfGroup = new int[group.Count];
      int index = 0;
      foreach (var slot in group)
      {
        slotsOfGroup[index++] = slot.physicalSlot;
      }
      return CreateSlotGroupName(slotsOfGroup);
    }

    private String CreateSlotGroupName(List<SlotConfig> group)
    {
      int[] slotsOfGroup = new int[group.Count];
      int index = 0;
      foreach (var slot in group)
      {
        slotsOfGroup[index++] = slot.physicalSlot;
      }
      return CreateSlotGroupName(slotsOfGroup);
    }

    /// <summary>
    /// Formats slot numbers as a bracketed label, joining runs of consecutive numbers with two dots
    /// and other numbers with spaces. Trace for 1, 2, 3, 5: [1, then .. at 2, nothing at 3 while
    /// the run continues, then 3 5 when the run breaks, giving [1..3 5]. The array 1, 2 gives
    /// [1..2], 2, 4 gives [2 4] and an empty array gives [].
    /// </summary>
    private static String CreateSlotGroupName(int[] slots)
    {
      String groups = "[";
      bool lastHasConsec = false;
      for (int i = 0; i < slots.Length; ++i)
      {
        bool isLast = (i == (slots.Length - 1));
        if (i > 0)
        {
          // lastHasConsec tells whether the previous number continued a run, so a run's end number
          // is written only when the run breaks or the array ends.
          bool consec = slots[i] == (slots[i - 1] + 1);
          if ((consec) && (!lastHasConsec))
          {
            groups += "..";
            if (isLast)
              groups += slots[i];
          }
          else if ((!consec) && (lastHasConsec != false))
          {
            // last is  "[23.."
            // current is "[23..24 26"
            groups += slots[i - 1] + " " + slots[i];
          }
          else if ((consec) && (lastHasConsec != false))
          {
            if (isLast)
              groups += slots[i];
          }
          else
            groups += " " + slots[i];
          lastHasConsec = consec;
        }
        else
          groups += slots[i];
      }
      groups += "]";
      return groups;
    }

    /// <summary>
    /// Device-level version of CreateModuleParentConnectors, driven by the DAP's physical slots and
    /// ModuleConnectorManager, which also skips empty groups; nothing is created when the DAP lists
    /// no physical slots.
    /// </summary>
    internal void CreateDeviceParentConnectors(IBuilderDevice moduleDevice, DeviceAccessPointItemT dapItem, ISO15745Profile gsd)
    {
      if (dapItem.PhysicalSlots != null)
      {
        SlotManager slotMng = new SlotManager(dapItem, gsd);
        ModuleConnectorManager modConManager = new ModuleConnectorManager(this, gsd);
        var slotConfigs = slotMng.GetSlotConfig();
        var interfaceGroup = new List<SlotConfig>();
        var interfaceGroupList = new List<List<SlotConfig>>();
        interfaceGroupList.Add(interfaceGroup);
        foreach (var slotConfig in slotConfigs)
        {
          bool addToGroup = true;
          foreach (SlotConfig groupMembers in interfaceGroup)
          {
            if ((groupMembers.slotType != slotConfig.slotType) ||
              (!groupMembers.MatchPossibleModules(slotConfig)))
            {
              addToGroup = false;
              break;
            }
          }

          if (addToGroup)
          {
            interfaceGroup.Add(slotConfig);
          }
          else
          {
            interfaceGroup = new List<SlotConfig>();
            interfaceGroup.Add(slotConfig);
            interfaceGroupList.Add(interfaceGroup);
          }
        }

        bool possibleDanger = false;
        foreach (var iFgroup in interfaceGroupList)
        {
          // The first group is created before the loop, so it stays empty only when there are no
          // slot configs.
          if (iFgroup.Count != 0)
          {
            bool isLast = interfaceGroupList.IndexOf(iFgroup) == interfaceGroupList.Count - 1;
            var slotInfo = iFgroup[0];
            if (slotInfo.slotType == SlotType.Fixed)
            {
              // Each slot of a fixed group gets its own module device built from the first
              // member's fixed module.
              var fModule = CreateGlobalModule(slotInfo.fixedModule);
              var modList = Device.CreateModuleList(fModule);
              foreach (var subSlotConfig in iFgroup)
              {
                if (subSlotConfig != slotInfo)
                {
                  var additionalFModule = CreateGlobalModule(slotInfo.fixedModule);
                  modList.AddModule(additionalFModule);
                }

              }
              var adapter = moduleDevice.CreateFixedAdapter(modList);
              String groups = this.CreateSlotGroupName(iFgroup);
              string iecIntfName = modConManager.CreateMainInterfaceName(dapItem) + groups;
              modConManager.CreateConnector(moduleDevice, iecIntfName, adapter, slotInfo.possibleModules);
            }
            else if (slotInfo.slotType == SlotType.Slot)
            {
              if (isLast)
              {
                if (!possibleDanger || iFgroup.Count != 1)
                {
                  int value = iFgroup.Count;
                  var slotListAdapter = moduleDevice.CreateVarAdapter();
                  slotListAdapter.SetMax(value);
                  String groups = this.CreateSlotGroupName(iFgroup);
                  string iecIntfName = modConManager.CreateMainInterfaceName(dapItem) + groups;
                  modConManager.CreateConnector(moduleDevice, iecIntfName, slotListAdapter, slotInfo.possibleModules);
                  continue;
                }

              }
              possibleDanger = true;
              IBuilderConnector3 slotListConnector = null;
              foreach (var slot in iFgroup)
              {
                var adapter = moduleDevice.CreateSlotAdapter(1, true);

                if (slot.usedModule != null)
                {
                  var fModule = CreateGlobalModule(slot.usedModule);
                  var modList = Device.CreateModuleList(fModule);
                  adapter.SetModuleList(modList);
                }

                if (slotListConnector == null)
                {
                  String groups = this.CreateSlotGroupName(iFgroup);
                  string iecIntfName = modConManager.CreateMainInterfaceName(dapItem) + groups;
                  slotListConnector = modConManager.CreateConnector(moduleDevice, iecIntfName, adapter, slotInfo.possibleModules);
                }
                else
                {
                  slotListConnector.AddAdapter(adapter);
                }
              }
            }
          }
        }


      }

    }

    /// <summary>
    /// Loaded on first access by creating every plug-in type registered for IConverterFactory.
    /// Components that fail to instantiate or are not factories are left out, and the list is
    /// cached for the lifetime of this instance.
    /// </summary>
    public List<IConverterFactory> ExternalConverterFactories
    {
      get
      {
        if (_externalConverterFactories == null)
        {
          _externalConverterFactories = new List<IConverterFactory>();
          // Types are looked up in the plug-in cache by the interface's full name.
          var exConvFItfTyps = ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IConverterFactory).FullName, null);
          foreach (var clsIndex in exConvFItfTyps)
          {
            try
            {
              var converter = ComponentManager.Singleton.CreateInstance(clsIndex) as IConverterFactory;
              if (converter != null)
              {
                _externalConverterFactories.Add(converter);
              }
            }
            catch
            {
              //ignore
            }
          }

        }
        return _externalConverterFactories;
      }
    }
    private List<IConverterFactory> _externalConverterFactories = null;
    #endregion
    #endregion
  }
}
