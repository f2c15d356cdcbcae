/*
 * Converts a PROFINET GSDML file into device descriptions. Import loads the ISO 15745 profile and
 * then calls Init once for every device access point. Init builds one device description builder,
 * fills in identification, info, connectors and modules, and stores the builder in pnDevices.
 * Submodules with PROFIsafe support or IO data also get their own logical device descriptions,
 * which are built once each, cached in LogicalDevices and kept in a second list.
 * GetDeviceDescription serves both lists through one continuous index range. Init replaces the
 * shared per-builder fields (_source-derived factories, deviceBuilder, _interfaceNamesForModules)
 * on every call, so the builders are created strictly one after another.
 */
using System;
using System.Xml;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using DeviceDescriptionBuilder = PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.ProfinetIO.Util;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.ProfinetIO
{
	/// <summary>
	/// Implements every converter interface level at once, so hosts that query any of
	/// IDeviceDescriptionConverter, 2, 3 or the message interface reach the same instance and the
	/// same import state. One instance holds the result of the last Import only: every Import or
	/// ReImport clears the builder lists and the logical device cache before it parses. The type
	/// GUID attribute is the identity under which the component framework finds this converter.
	/// </summary>
	[TypeGuid("{32AF40AC-EB08-4906-8A88-550476259782}")]
    internal class GsdmlDeviceDescriptionConverter : IDeviceDescriptionConverter3, IDeviceDescriptionConverter2, IDeviceDescriptionConverter, IDeviceDescriptionConverterMessages
	{

        #region Parameters to switch development versions
        /// <summary>
        /// Controls the import of type PNIO2 related type descriptions.
        /// </summary>
        /// <remarks>Useful for debugging.</remarks>
        internal static bool createPNIO2 = true;
        /// <summary>
        /// Controls the import of type PNIO related type descriptions.
        /// </summary>
        /// <remarks>Useful for debugging.</remarks>
        internal static bool createPNIO = false;

        /// <summary>
        /// Controls import of the System Defined Submodules list defined in PROFINet IO GSDML files.
        /// Used to overwrite the generic list or to ensure that some modules are imported correctly into the IO-mapping. <br></br>
        /// Without these fixes IO-mapping wouldn't be possible and the resulting application would be broken.
        /// </summary>
        /// <remarks>Useful for debugging.</remarks>
        public const bool ImportSystemDefinedSubmoduleList = false;

        #endregion

        #region Private and internal Members

        /// <summary>
        /// Collects errors reported by ShowError during Import. The list is created with the
        /// instance and is not cleared by Import, so messages from earlier imports stay in it.
        /// </summary>
        private List<ConverterMessage> _messages = new List<ConverterMessage>();

        /// <summary>
        /// managed GSDML To SafetyDescription Converter interface
        /// </summary>
        private GSDML2SDDConverterItf _gsdml2SddConverter;

        /// <summary>
        /// managed string factory interface
        /// </summary>
        private StringRefFactory _textFactory;            
        
        /// <summary>
        /// managed graphic item factory interface
        /// </summary>
        private GraphicItemFactory _graphicsFactory;

        /// <summary>
        /// List of toplevel device description builders for Industrial Ethernet IO-Devices.
        /// </summary>
        private List<DeviceDescriptionBuilder.IBuilder> pnDevices = new List<DeviceDescriptionBuilder.IBuilder>();

        /// <summary>
        /// List of toplevel device description builders for logical devices.
        /// </summary>
        private List<DeviceDescriptionBuilder.IBuilder> logicalDevdescBuilders = new List<DeviceDescriptionBuilder.IBuilder>();

        /// <summary>
        /// A list of all submoduleconverters in the device repository. Should be only the PNIO module converter.
        /// </summary>
        private List<ISubmoduleConverter> submoduleConverters = new List<ISubmoduleConverter>();

        private Version import3500 = new Version(3, 5, 0, 0);
        /// <summary>
        /// The import plugin version stamped on every builder when createPNIO is off.
        /// CheckUpdateImportFile and GetImportPluginVersion use the same value, so raising it makes
        /// previously imported descriptions report that they need an update.
        /// </summary>
        private Version import3510 = new Version(3, 5, 1, 0);

        /// <summary>
        /// Exposes the collected error list itself, not a copy, so callers see messages added later
        /// and can clear the list.
        /// </summary>
        public List<ConverterMessage> Messages
        {
            get { return _messages; }
        }

        /// <summary>
        /// Records an error. While _messages exists, the error is appended with Error severity and
        /// an empty detail text, and the method returns there. The global message service is only
        /// reached when the list is null, and even then it stays silent while a reimport is running
        /// (between StartReImport and EndReImport).
        /// </summary>
        internal void ShowError(string stError)
        {
            if (_messages != null)
            {
                _messages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.Error, stError, string.Empty));
                return;
            }
            if (! _bReimportInProgress)
            {
                SystemInstances.MessageService.Error(stError, "GSDML.ImportError");
            }
        }

        /// <summary>
        /// Total number of descriptions GetDeviceDescription can serve: first all device access
        /// point builders, then all logical device builders. It returns 0 before any profile has
        /// been loaded, or when the last Import could not load one. Example: 2 DAPs and 3 logical
        /// devices give a count of 5.
        /// </summary>
        public int DeviceDescriptionCount
        {
            get 
            {
                if (_source == null)
                    return 0;
                return pnDevices.Count + LogicalDevdescBuilders.Count;
            }
        }

        /// <summary>
        /// Full path of the imported file. It is set only when Import receives a FileStream, so for
        /// other streams it stays empty (or keeps the previous file's path). Init uses it to set
        /// the device builder's file name and directory, and CreateDeviceInfo and CreateModuleInfo
        /// use it for the native description file reference.
        /// </summary>
        private string _fileName = string.Empty;
        /// <summary>
        /// Set by StartReImport and cleared by EndReImport; ShowError reads it to suppress message
        /// service output.
        /// </summary>
        private bool _bReimportInProgress = false;

        /// <summary>
        /// The language argument is ignored; the text factory of the builder that is current at the
        /// time creates the string reference.
        /// </summary>
        private IBuilderStringRef CreateStringRef(string stLanguage, string stIdentifier, string stValue)
        {
            return _textFactory.CreateStringRef(stIdentifier, stValue);
        }

        /// <summary>
        /// Like CreateStringRef, this ignores the language and delegates to _textFactory. It
        /// therefore always targets the builder most recently set up by Init.
        /// </summary>
        private IBuilderStringRef GetStringRef(string stLanguage, string stIdentifier, string stValue)
        {
            return _textFactory.GetStringRef(stIdentifier, stValue);
        }

        /// <summary>
        /// Maps one flat index onto the two builder lists. Indices below pnDevices.Count select a
        /// DAP builder; larger ones are shifted down into LogicalDevdescBuilders. Example: with 2
        /// DAP builders, index 3 builds logical description 1. The description is written into the
        /// stream, and the method returns null in both cases. An index at or beyond
        /// DeviceDescriptionCount throws from the list indexer.
        /// </summary>
        public string GetDeviceDescription(int nIndex, Stream stream)
        {
            if (nIndex <= pnDevices.Count - 1)
            {
                pnDevices[nIndex].BuildDeviceDescription(stream);
                return null;
            }
            else
            {
                int submodule_index = nIndex - pnDevices.Count;
                LogicalDevdescBuilders[submodule_index].BuildDeviceDescription(stream);
                return null;
            }
        }

        /// <summary>
        /// Builds the complete description for device access point nIndex, and the order of the
        /// steps matters. The factories and deviceBuilder must exist before CreateDeviceInfo and
        /// the connector helpers use them. In the PNIO layout the parent connectors (which fill
        /// _interfaceNamesForModules) must come before CreateModules reads that map. In the PNIO2
        /// layout the device parent connectors and global submodules are added only after the
        /// modules exist.
        /// </summary>
        private IBuilder2 Init(int nIndex)
        {
            // A new builder component is created for every DAP, so each device access point
            // becomes an independent description with its own types, strings and files.
            IBuilder2 builder = ComponentManager.Singleton.CreateInstance(GUID_DEVICEDESCRIPTIONBUILDER) as IBuilder2;
            
            if (!createPNIO)
            {
                if (builder is IBuilder5)
                {
                    (builder as IBuilder5).SetImportPluginVersion(import3510);
                }                    
            }
            else
            {
                if (builder is IBuilder5)
                {
                    (builder as IBuilder5).SetImportPluginVersion(new Version(3, 4, 4, 0));
                }                    
            }
            // All strings, types and files created later go into the "local" namespace. The file
            // references added in CreateDeviceInfo and CreateModuleInfo rely on this prefix as
            // well.
            builder.SetStringsNamespace(PREFIX_LOCAL);
            builder.SetTypesNamespace(PREFIX_LOCAL);
            builder.SetFilesNamespace(PREFIX_LOCAL);

            // The interface-name map is keyed by DAP ID and filled with Dictionary.Add in
            // GetConnectorSlotGroups, so it must be emptied per builder. Otherwise a repeated DAP
            // ID would throw, and stale names could leak into the next device.
            _interfaceNamesForModules.Clear();
            // The text and graphics factories are bound to this builder, so they are replaced for
            // every DAP. Types.TextFactory is static, which means all type creation in the process
            // uses the factory of the builder built last.
            _textFactory = new StringRefFactory(builder, _source);
            _graphicsFactory = new GraphicItemFactory(builder, _source);
            Types.TextFactory = _textFactory;

            // Selects the DAP by the same index used by the loop in Import, so pnDevices[i] always
            // describes DeviceAccessPointList[i].
            DeviceAccessPointItemT deviceAccessPointItem = _source.ProfileBody.ApplicationProcess.DeviceAccessPointList[nIndex];
            IBuilderDeviceIdentification devid = CreateDeviceIdentification(builder, deviceAccessPointItem);
            IBuilderDeviceInfo info = CreateDeviceInfo(builder, deviceAccessPointItem);

            // When structured IO is disabled, an ObjectNode custom type is attached to the device
            // info before the device is created, so it is part of the info that CreateDevice2
            // receives.
            if (!ProfinetCustomization.IsStructuredIOEnabled)
            {
                // add ssl-sample for additional object node, that is created per default from the repository.
                Import.GsdmlImport import = new Import.GsdmlImport();
                import.StructuredIO = ProfinetCustomization.IsStructuredIOEnabled;
                Import.ObjectNode im = new ObjectNode(import);
                info.AddCustomType(im);
            }
            // The device object can only be created once identification and info exist. Every
            // connector and module created afterwards hangs off this device.
            IBuilderDevice2 device = builder.CreateDevice2(devid, info);

            // deviceBuilder is a shared field. CreateModules, CreateParentConnectors,
            // CreateChildConnector and AddLogicalDevice all use it, so it must be assigned here
            // before any of them run for this DAP.
            deviceBuilder = new DeviceBuilder(builder, device, _textFactory, _graphicsFactory, this);
            deviceBuilder.FileName = Path.GetFileName(_fileName);
            deviceBuilder.FilePath = Path.GetDirectoryName(_fileName);
            IBuilderConnector connectorDevPNIO2; 
            // The PNIO2 device child connector takes interface number 0. The module and submodule
            // parameter types are registered before CreateDAPData, so the DAP data can reference
            // them.
            if (createPNIO2)
            {
                connectorDevPNIO2 = deviceBuilder.CreateDeviceChildConnector(0, "Common.PNIO2");
                AddSlaveParameters(connectorDevPNIO2, builder, deviceAccessPointItem, _source.ProfileBody.DeviceIdentity);
                deviceBuilder.TypeFactory.CreateModuleType(Types.TModuleParameter);
                deviceBuilder.TypeFactory.CreateSubmoduleType(Types.TVirtualSubmodule);
                deviceBuilder.CreateDAPData(connectorDevPNIO2, deviceAccessPointItem,_source);
            }

            // The legacy child connector uses number 1 and the legacy parent connectors start at
            // 2, so both layouts can coexist on one device without clashing.
            if (createPNIO)
            {
                CreateChildConnector(device, builder, deviceAccessPointItem, _source.ProfileBody.DeviceIdentity);
                CreateParentConnectors(device, builder, deviceAccessPointItem);
            }

            // Module devices are created in both layouts. In the legacy layout this step needs the
            // interface names that CreateParentConnectors has just registered.
            CreateModules(builder, device, deviceAccessPointItem);

            // These PNIO2 steps run after CreateModules, so the device parent connectors and
            // global submodules are added only after all module devices exist.
            if (createPNIO2)
            {
                deviceBuilder.CreateDeviceParentConnectors(device, deviceAccessPointItem, _source);
                deviceBuilder.CreateGlobalSubmodules(deviceAccessPointItem, _source);
            }

            // The family is read from the DAP's module info first, and from the profile's device
            // function only when the DAP has none.
            CreateFamilyExtendedSetting(device, deviceAccessPointItem.ModuleInfo);
            return builder;
        }

        #endregion

        #region IDeviceDescriptionConverter3 Members

        /// <summary>
        /// Imports a profinet GSD file given as an XML stream. It parses the file and creates a new IBuilder with a device Description.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="stStreamName"></param>
        /// <returns></returns>
        public bool Import(Stream stream, string stStreamName)
        {
            // Delegates to the handler overload with a null handler; that overload does not use
            // the handler in any case.
            return Import(stream, stStreamName, null);
        }

        /// <summary>
        /// List of logical device description builders for boards and submodules. 
        /// </summary>
        /// <remarks>
        /// Preparation for the converter to build it's own DeviceDescriptions.
        /// </remarks>
        internal List<DeviceDescriptionBuilder.IBuilder> LogicalDevdescBuilders
        {
            get { return logicalDevdescBuilders; }
            private set { logicalDevdescBuilders = value; }
        }

        /// <summary>
        /// obsolete - used by his own converter. best use would be overriding converter class and create two classes with
        /// different IDs. then you can use enhanced converter list through enhancing step values in plugin declaration
        /// (see slave converter)
        /// </summary>
        /// <remarks>
        /// You have to ensure that the list is at least a unparameterized list.
        /// </remarks>
        public List<ISubmoduleConverter> SubmoduleConverters
        {
            get { return submoduleConverters; }
            set { submoduleConverters = value; }
        }

        /// <summary>
        /// Collection of the DeviceIDs of the LogicalDevice Descriptions. 
        /// </summary>
        /// <remarks>
        /// If a logical device is created only once, this list keeps track
        /// of the ID generated at creation time.
        /// </remarks>
        internal Dictionary<SubmoduleItemBaseT, DeviceBuilder.DeviceID> LogicalDevices
        {
            get { return logicalDevices; }
            private set { logicalDevices = value; }
        }

        private Dictionary<SubmoduleItemBaseT, DeviceBuilder.DeviceID> logicalDevices = new Dictionary<SubmoduleItemBaseT, DeviceBuilder.DeviceID>();

        /// <summary>
        /// Resets all builder state, parses the stream and, only on success, builds one description
        /// per device access point. Any exception, including one thrown from Init for a later DAP,
        /// is reported through ShowError and turns the result into false. Builders added before the
        /// failure stay in pnDevices and are still counted by DeviceDescriptionCount.
        /// </summary>
        public bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler)
        {
            try
            {                
                // The three collections are cleared before parsing, so a failed load leaves empty
                // lists. _source, however, is overwritten by the result of Load.
                pnDevices.Clear();
                LogicalDevdescBuilders.Clear();
                LogicalDevices.Clear();

                // A null result means the stream was not a PROFINET profile. That case is reported
                // as ErrorNoProfinetFile and the method returns false.
                _source = ISO15745Profile.Load(stream);

                if (_source != null)
                {
                    // Only a FileStream carries a path. For any other stream, _fileName keeps its
                    // previous value.
                    if (stream is FileStream)
                        _fileName = (stream as FileStream).Name;

                    // The GSDML-to-SDD converter is recreated for every import. CreateDeviceInfo
                    // and CreateModuleInfo only generate safety description files when its inner
                    // instance exists, so without it PROFIsafe submodules get no SafetyDescription
                    // references. It receives the same stream that Load has already read.
                    _gsdml2SddConverter = new GSDML2SDDConverterItf();
                    if (_gsdml2SddConverter.GSDML2SDDConverterInstance != null)
                        _gsdml2SddConverter.Import(stream, stStreamName);

                    // Builders are appended in DAP order, which ties the index of pnDevices to
                    // DeviceAccessPointList.
                    for (int i = 0; i < _source.ProfileBody.ApplicationProcess.DeviceAccessPointList.Length; ++i)
                    {
                        IBuilder2 builder = Init(i);
                        pnDevices.Add(builder);
                    }
                    return true;
                }
                else
                {
                    ShowError(Strings.ErrorNoProfinetFile);
                }
            }
            catch (Exception e)
            {                
                // The full exception text, including the stack trace, goes into the messages.
                ShowError(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Forwards CleanUp to every registered submodule converter in list order. Builders and
        /// cached logical devices are left untouched.
        /// </summary>
        public void CleanUp()
        {
            foreach (var item in SubmoduleConverters)
            {
				item.CleanUp();
            }
        }

        /// <summary>
        /// Returns a new array on each call with the single device type 81. This is the same value
        /// CreateDeviceIdentification writes into every DAP identification.
        /// </summary>
        public uint[] ResponsibleDeviceTypes
        {
            get { return new uint[] { 81 }; }
        }

        public bool CheckUpdateImportFile(Version PluginVersionInstalled, IDeviceDescription devdesc)
        {
            return PluginVersionInstalled < import3510;
        }

        /// <summary>
        /// Only affects ShowError, and only in the branch used when no message list exists.
        /// </summary>
        public void StartReImport()
        {
            _bReimportInProgress = true;
        }

        public void EndReImport()
        {
            _bReimportInProgress = false;
        }

        /// <summary>
        /// Every description reports import3510, independent of the createPNIO switch that decided
        /// the version actually stamped in Init.
        /// </summary>
        public Version GetImportPluginVersion(IDeviceDescription devdesc)
        {
            return import3510;
        }

        /// <summary>
        /// A reimport is a full Import. The existing description is ignored, and all lists and
        /// caches are rebuilt from the stream.
        /// </summary>
        public bool ReImport(Stream stream, string stStreamName, IDeviceDescription devdesc)
        {
            return Import(stream, stStreamName);
        }

        #endregion

        #region helpers

        /// <summary>
        /// Builds one PhysicalSlot per entry of the DAP's PhysicalSlots list. It then distributes
        /// the useable modules over those slots: which modules a slot allows, which one it defaults
        /// to, and whether it is fixed. A slot number that appears twice in PhysicalSlots makes
        /// Dictionary.Add throw.
        /// </summary>
        public static Dictionary<int, PhysicalSlot> GetPhysicalSlots(DeviceAccessPointItemT dapItem)
        {
            Dictionary<int, PhysicalSlot> physicalSlots = new Dictionary<int, PhysicalSlot>();
            foreach (int slotNumber in Helpers.ValueListT_to_Int_List(dapItem.PhysicalSlots))
            {
                physicalSlots.Add(slotNumber, new PhysicalSlot(slotNumber));
            }

            if (dapItem.UseableModules != null)
            {
                foreach (UseableModulesTModuleItemRef useableModule in dapItem.UseableModules)
                {
                    // A module whose three slot attributes are all empty strings is allowed in
                    // every physical slot, with no default and no fixed flag.
                    if ((useableModule.FixedInSlots == string.Empty) && (useableModule.UsedInSlots == string.Empty) && (useableModule.AllowedInSlots == string.Empty))
                    {
                        //alle Slots in diese Useable Module packen
                        foreach (PhysicalSlot slot in physicalSlots.Values)
                        {
                            slot.AllowedModules.Add(useableModule.ModuleItemTarget);
                        }
                    }
                    else
                    {
                        // Allowed, used and fixed slots are applied in this order. A slot named in
                        // FixedInSlots ends with that module as its default and Fixed set,
                        // overriding a default set through UsedInSlots by this or an earlier
                        // module. Every listed slot number must be in PhysicalSlots, otherwise the
                        // indexer throws KeyNotFoundException.
                        foreach (int slotNumber in Helpers.ValueListT_to_Int_List(useableModule.AllowedInSlots))
                        {
                            physicalSlots[slotNumber].AllowedModules.Add(useableModule.ModuleItemTarget);
                        }
                        // Used slots add the module to the allowed list without duplicating it and
                        // make it the slot's default, but they do not fix it. Example: module A
                        // used in slot 2 gives slot 2 the allowed list [A] with default A.
                        foreach (int slotNumber in Helpers.ValueListT_to_Int_List(useableModule.UsedInSlots))
                        {
                            if (!physicalSlots[slotNumber].AllowedModules.Contains(useableModule.ModuleItemTarget))
                            {
                                physicalSlots[slotNumber].AllowedModules.Add(useableModule.ModuleItemTarget);
                            }
                            
                            physicalSlots[slotNumber].DefaultModule = useableModule.ModuleItemTarget;
                        }
                        // A fixed module is also added to the slot's allowed list, so every fixed
                        // slot has a non-empty AllowedModules list and a DefaultModule.
                        // CreateFixedAdapter relies on this.
                        foreach (int slotNumber in Helpers.ValueListT_to_Int_List(useableModule.FixedInSlots))
                        {
                            if (!physicalSlots[slotNumber].AllowedModules.Contains(useableModule.ModuleItemTarget))
                            {
                                physicalSlots[slotNumber].AllowedModules.Add(useableModule.ModuleItemTarget);
                            }

                            physicalSlots[slotNumber].DefaultModule = useableModule.ModuleItemTarget;
                            physicalSlots[slotNumber].Fixed = true;
                        }
                    }
                }
            }
            return physicalSlots;
        }

        /// <summary>
        /// Groups runs of slots that allow the same modules into connector groups, numbered from 1.
        /// Each module receives the interface name of every group that allows it. Example: slots 1
        /// and 2 allow [A, B] and slot 3 allows [C]; this gives groups {1, 2} and {3}, A and B get
        /// name ...1, and C gets ...2. The result is registered under the DAP ID for
        /// GetConnectorInterfacesForModule.
        /// </summary>
        public List<List<PhysicalSlot>> GetConnectorSlotGroups(DeviceAccessPointItemT dapItem)
        {
            Dictionary<string, List<string>> interfaceNames = new Dictionary<string, List<string>>();
            if (dapItem.UseableModules != null)
            {
                foreach (UseableModulesTModuleItemRef useableModule in dapItem.UseableModules)
                {
                    // Every useable module starts with an empty name list. A module target listed
                    // twice in UseableModules makes Add throw. All names in slot.AllowedModules
                    // come from this same list, so the lookup further down always finds its key.
                    interfaceNames.Add(useableModule.ModuleItemTarget, new List<string>());
                }
            }

            Dictionary<int, PhysicalSlot> slots = GetPhysicalSlots(dapItem);
            List<List<PhysicalSlot>> connectorSlotGroups = new List<List<PhysicalSlot>>();
            List<string> allowedModulesOfLastSlot = null;
            List<PhysicalSlot> connectorSlotGroup = null;
            string interfaceName;

            // Slots that allow no module are skipped entirely. They neither start nor end a group,
            // so a group may span a gap in slot numbers.
            foreach (PhysicalSlot slot in slots.Values)
            {
                if (slot.AllowedModules.Count != 0)
                {
                    // A new group starts when the allowed list differs from that of the previous
                    // used slot, or when a fixed slot's default module is not in that list. The
                    // interface number passed below is connectorSlotGroups.Count after the append,
                    // which makes the first group 1. CreateParentConnectors counts its interface
                    // numbers the same way, so the names on both sides match.
                    if ((!Helpers.CompareLists(slot.AllowedModules, allowedModulesOfLastSlot)) || ((slot.Fixed) && (allowedModulesOfLastSlot != null) && !allowedModulesOfLastSlot.Contains(slot.DefaultModule)))
                    {
                        allowedModulesOfLastSlot = slot.AllowedModules;
                        connectorSlotGroup = new List<PhysicalSlot>();
                        connectorSlotGroups.Add(connectorSlotGroup);
                    }
                    connectorSlotGroup.Add(slot);

                    // The same interface name is computed for every allowed module and added only
                    // once per module. A module allowed in several groups therefore collects
                    // several names, and the legacy layout creates one module connector per name.
                    foreach (string moduleName in slot.AllowedModules)
                    {
                        interfaceName = CreateConnectorInterfaceString(connectorSlotGroups.Count, dapItem);
                        if (!interfaceNames[moduleName].Contains(interfaceName))
                        {
                            interfaceNames[moduleName].Add(interfaceName);
                        }
                    }
                }
            }
            // Add throws if this DAP ID was already registered. Init clears the map before each
            // DAP to prevent that.
            _interfaceNamesForModules.Add(dapItem.ID, interfaceNames);
            return connectorSlotGroups;
        }

        /// <summary>
        /// Splits one connector group into adapter runs. Consecutive fixed slots form one run.
        /// Consecutive non-fixed slots form another, which also breaks where a slot with a default
        /// module follows a slot without one. Example: fixed, fixed, X, empty, Y gives [fixed,
        /// fixed], [X, empty], [Y]. Every run holds at least one slot.
        /// </summary>
        public static List<List<PhysicalSlot>> GetAdapterSlotGroups(List<PhysicalSlot> connectorSlotGroup)
        {
            List<List<PhysicalSlot>> adapterSlotGroups = new List<List<PhysicalSlot>>();
            List<PhysicalSlot> adapterSlotGroup = null;
            string type = string.Empty;

            foreach (PhysicalSlot slot in connectorSlotGroup)
            {
                if (slot.Fixed)
                {
                    if (type != "FIXED")
                    {
                        type = "FIXED";
                        adapterSlotGroup = new List<PhysicalSlot>();
                        adapterSlotGroups.Add(adapterSlotGroup);
                    }
                    adapterSlotGroup.Add(slot);
                }
                else
                {
                    // A SLOT run continues over slots with defaults and over empty slots after
                    // them. It is cut only when a defaulted slot follows an empty one, so each run
                    // is a block of defaulted slots followed by empty ones. CreateParentConnectors
                    // splits along that boundary.
                    if ((type != "SLOT") || (adapterSlotGroup == null) || ((adapterSlotGroup.Count > 0) && (slot.DefaultModule != string.Empty) && (adapterSlotGroup[adapterSlotGroup.Count - 1].DefaultModule == string.Empty)))
                    {
                        type = "SLOT";
                        adapterSlotGroup = new List<PhysicalSlot>();
                        adapterSlotGroups.Add(adapterSlotGroup);
                    }
                    adapterSlotGroup.Add(slot);
                }
            }
            return adapterSlotGroups;
        }

        /// <summary>
        /// Returns the slot numbers where a module may be placed. AllowedInSlots is used if present
        /// and non-empty. Otherwise FixedInSlots is used, or, when FixedInSlots is null, all
        /// physical slots of the DAP. A module not listed in UseableModules, or a DAP without
        /// UseableModules, gives an empty list.
        /// </summary>
        public static List<int> GetAllowedSlotsForModule(string moduleItemTarget, DeviceAccessPointItemT dapItem)
        {
            List<int> allowedSlots = new List<int>();
            if (dapItem.UseableModules != null)
            {
                foreach (UseableModulesTModuleItemRef useableModule in dapItem.UseableModules)
                {
                    if (useableModule.ModuleItemTarget == moduleItemTarget)
                    {
                        if (useableModule.AllowedInSlots != null)
                        {
                            allowedSlots = Helpers.ValueListT_to_Int_List(useableModule.AllowedInSlots);
                        }
                        // The fallback only runs when no slots were found so far, so an entry with
                        // explicit allowed slots is never widened to all slots. Each matching
                        // entry reassigns the list; with duplicate entries the later one replaces
                        // the earlier result unless its own lookup comes out empty.
                        if (allowedSlots.Count == 0)
                        {
                            if (useableModule.FixedInSlots == null)
                            {
                                allowedSlots = Helpers.ValueListT_to_Int_List(dapItem.PhysicalSlots);
                            }
                            else
                            {
                                allowedSlots = Helpers.ValueListT_to_Int_List(useableModule.FixedInSlots);
                            }
                        }
                    }
                }
            }
            return allowedSlots;
        }

        /// <summary>
        /// Reads the names that GetConnectorSlotGroups registered for this DAP. Both lookups throw
        /// KeyNotFoundException if that method has not run for the DAP since the last clear in
        /// Init, or if the module is not among the DAP's useable modules.
        /// </summary>
        public List<string> GetConnectorInterfacesForModule(string moduleItemTarget, DeviceAccessPointItemT dapItem)
        {
            return _interfaceNamesForModules[dapItem.ID][moduleItemTarget];
        }

        /// <summary>
        /// The profile of the last successful load, or null before any import and after a load that
        /// did not recognise the stream.
        /// </summary>
        public ISO15745Profile GSD
        {
            get { return _source; }
        }
        #endregion

        /// <summary>
        /// Maps a GSDML data item type to the type name used in descriptions: the plain numeric,
        /// date and string types become std: IEC names, and the two safety message trailers become
        /// the custom channel types that AddIOChannelParameter also attaches. OctetString yields
        /// "std:ARRAY" without bounds or element type. Unlisted types give an empty string, which
        /// callers must treat as "no mapping".
        /// </summary>
        internal static string DataItemDataType_to_String(DataItemTypeEnumT type)
        {
            switch (type)
            {
                case DataItemTypeEnumT.Integer8:
                    return "std:SINT";
                case DataItemTypeEnumT.Integer16:
                    return "std:INT";
                case DataItemTypeEnumT.Integer32:
                    return "std:DINT";
                case DataItemTypeEnumT.Integer64:
                    return "std:LINT";
                case DataItemTypeEnumT.Unsigned8:
                    return "std:USINT";
                case DataItemTypeEnumT.Unsigned16:
                    return "std:UINT";
                case DataItemTypeEnumT.Unsigned32:
                    return "std:UDINT";
                case DataItemTypeEnumT.Unsigned64:
                    return "std:ULINT";
                case DataItemTypeEnumT.Float32:
                    return "std:REAL";
                case DataItemTypeEnumT.Float64:
                    return "std:LREAL";
                case DataItemTypeEnumT.Date:
                    return "std:DATE";
                case DataItemTypeEnumT.TimeOfDaywithoutdateindication:
                    return "std:TIME_OF_DAY";
                case DataItemTypeEnumT.TimeOfDaywithdateindication:
                    return "std:DATE_AND_TIME";
                case DataItemTypeEnumT.VisibleString:
                    return "std:STRING";
                case DataItemTypeEnumT.OctetString:
                    return "std:ARRAY";
                case DataItemTypeEnumT.F_MessageTrailer4Byte:
                    return "TChannel4ByteSafe";
                case DataItemTypeEnumT.F_MessageTrailer5Byte:
                    return "TChannel5ByteSafe";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Maps a value item reference type to a std: type name. BitArea builds an array whose
        /// upper bound is the bit length itself, so a BitLength of 8 yields "std:ARRAY[0..8] OF
        /// BOOL". Types not listed give an empty string.
        /// </summary>
        private string ValueItemDataType_to_String(ValueItemReferenceT valueItemReference)
        {
            switch (valueItemReference.DataType)
            {
                case RefTypeEnumT.Bit:
                    return "std:BOOL";
                case RefTypeEnumT.BitArea:
                    return "std:ARRAY[0.." + valueItemReference.BitLength.ToString() + "] OF BOOL";
                case RefTypeEnumT.Integer8:
                    return "std:SINT";
                case RefTypeEnumT.Integer16:
                    return "std:INT";
                case RefTypeEnumT.Integer32:
                    return "std:DINT";
                case RefTypeEnumT.Integer64:
                    return "std:LINT";
                case RefTypeEnumT.Unsigned8:
                    return "std:USINT";
                case RefTypeEnumT.Unsigned16:
                    return "std:UINT";
                case RefTypeEnumT.Unsigned32:
                    return "std:UDINT";
                case RefTypeEnumT.Unsigned64:
                    return "std:ULINT";
                default:
                    return string.Empty;
            }
        }

        
        /// <summary>
        /// Gives the width in bits of a data item, as used for IO sizing. Numeric types have fixed
        /// widths; strings take 8 bits per byte of Length, so a Length of 10 gives 80. The 4- and
        /// 5-byte safety trailers give 32 and 40.
        /// </summary>
        internal static int GetDataTypeBitLength(IODataTDataItem dataItem)
        {
            switch (dataItem.DataType)
            {
                case DataItemTypeEnumT.Integer8:
                case DataItemTypeEnumT.Unsigned8:
                    return 8;
                case DataItemTypeEnumT.Integer16:
                case DataItemTypeEnumT.Unsigned16:
                    return 16;
                case DataItemTypeEnumT.Integer32:
                case DataItemTypeEnumT.Unsigned32:
                case DataItemTypeEnumT.Float32:
                    return 32;
                case DataItemTypeEnumT.Integer64:
                case DataItemTypeEnumT.Unsigned64:
                case DataItemTypeEnumT.Float64:
                    return 64;
                case DataItemTypeEnumT.VisibleString:
                case DataItemTypeEnumT.OctetString:
                    return 8 * dataItem.Length;
                case DataItemTypeEnumT.F_MessageTrailer4Byte:
                    return 32;
                case DataItemTypeEnumT.F_MessageTrailer5Byte:
                    return 40;
                // Unknown types return -1, so callers must check for a negative result before
                // using it as a size.
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Identification is always created with device type 81, the ID string from
        /// CreateDeviceIdString and the SW/HW version string. These strings must stay stable,
        /// because they identify the device across imports.
        /// </summary>
        private IBuilderDeviceIdentification CreateDeviceIdentification(IBuilder2 builder, DeviceAccessPointItemT dapItem)
        {
            // stid
            string config = CreateDeviceIdString(dapItem);
            string vers = CreateVersionString(dapItem.ModuleInfo);
            return builder.CreateDeviceIdentification(81, config, vers);
        }

        /// <summary>
        /// Calculates the device id with the formerly defined additional appendix of device access points identifier.
        /// </summary>
        /// <param name="dapItem"></param>
        /// <returns></returns>
        internal string CreateDeviceIdString(DeviceAccessPointItemT dapItem)
        {
            // Vendor and device ID are read as 16-bit hex values from the profile's
            // DeviceIdentity. The DAP ID is appended after an underscore, which makes every DAP of
            // one file a distinct device. CreateConnectorInterfaceString reuses this string, so
            // changing the format also renames all connector interfaces.
            ushort vendorid = Primitives.ReadUInt16Hex(_source.ProfileBody.DeviceIdentity.VendorID);
            ushort deviceid = Primitives.ReadUInt16Hex(_source.ProfileBody.DeviceIdentity.DeviceID);

            string config = DevicePNIOScanFactory.CreateDeviceID(vendorid, deviceid) + "_" + dapItem.ID;
            return config;
        }

        /// <summary>
        /// Builds "SW=&lt;software&gt;, HW=&lt;hardware&gt;" from the release values, using empty
        /// text where a release is missing. Example: SoftwareRelease V1.0 with no hardware release
        /// gives "SW=V1.0, HW=". CreateConnectorInterfaceString later strips the spaces from it.
        /// </summary>
        internal static string CreateVersionString(ModuleInfoT moduleInfo)
        {
            string sw = string.Empty;
            string hw = string.Empty;
            if (moduleInfo.SoftwareRelease != null)
            {
                sw = moduleInfo.SoftwareRelease.Value;
            }
            if (moduleInfo.HardwareRelease != null)
            {
                hw = moduleInfo.HardwareRelease.Value;
            }
            string version = "SW=" + sw + ", HW=" + hw;
            return version;
        }

        /// <summary>
        /// Builds the device info for a DAP from its module info: name, info text, vendor, order
        /// number as key, image and icon. It adds a reference to the imported GSDML file and, for
        /// every PROFIsafe submodule, a pair of references to a generated safety description and
        /// its CRC file. _gsdml2SddConverter must have been created by Import first.
        /// </summary>
        private IBuilderDeviceInfo CreateDeviceInfo(IBuilder2 builder, DeviceAccessPointItemT deviceAccessPointItem)
        {
            ModuleInfoT moduleInfo = deviceAccessPointItem.ModuleInfo;
            string stKey = string.Empty;
            if (moduleInfo.OrderNumber != null)
            {
                stKey = moduleInfo.OrderNumber.Value;
            }

            IBuilderStringRef vendorname = _textFactory.GetVendorName(deviceAccessPointItem.ModuleInfo);
            IBuilderStringRef name = _textFactory.CreateStringRef(moduleInfo.Name);
            IBuilderStringRef infotext = _textFactory.CreateStringRef(moduleInfo.InfoText);
            IBuilderFileRef image = _graphicsFactory.GetImage(deviceAccessPointItem.Graphics);
            IBuilderFileRef icon = _graphicsFactory.GetIcon(deviceAccessPointItem);
            IBuilderDeviceInfo info = builder.CreateDeviceInfo(name, infotext, vendorname, stKey, image, icon);
            // The file name is taken from _fileName. When the stream was not a FileStream, this is
            // the name kept from an earlier file or an empty string.
            IBuilderFileRef nativeDescription = builder.AddFileRef("", PREFIX_LOCAL, NATIVE_DESCRIPTION, Path.GetFileName(_fileName));
            info.AddFileRef(NATIVE_DESCRIPTION, nativeDescription);

            // Virtual submodules of the DAP are converted with the DAP-scoped SDD call. Useable
            // submodules below use the submodule-scoped call instead. Each SDD file ID gets the
            // submodule ID, made file-name compatible, as suffix, so several PROFIsafe submodules
            // stay distinct.
            if (deviceAccessPointItem.VirtualSubmoduleList != null)
            {
                foreach (BuiltInSubmoduleItemT subItem in deviceAccessPointItem.VirtualSubmoduleList)
                {
                    if ((subItem.PROFIsafeSupported) && (_gsdml2SddConverter.GSDML2SDDConverterInstance != null))
                    {
                        string stCrcFluff = GetSddFileNameFromModuleId(subItem.ID);

                        string stTempFileName = _gsdml2SddConverter.CreateSddXmlForVirtualSubmoduleOfDap(deviceAccessPointItem.ID, subItem.ID);
                        // References are added only when the converter returned a path to an
                        // existing file. The CRC reference points to the same path plus ".crc",
                        // and the existence of that file is not checked here.
                        if ((stTempFileName != null) && (stTempFileName != string.Empty) && File.Exists(stTempFileName))
                        {
                            //'SafetyDescription'
                            IBuilderFileRef sddDescRef = builder.AddFileRef("", PREFIX_LOCAL, FILEID_SAFETYDESCRIPTION + "." + stCrcFluff, stTempFileName);
                            info.AddFileRef(FILEKEY_COMMON_SAFETY, sddDescRef);

                            //'SafetyDescriptionCRC'
                            IBuilderFileRef sddSD_CRCRef = builder.AddFileRef("", PREFIX_LOCAL, FILEID_SAFETYDESCRIPTION_CRC + "." + stCrcFluff, stTempFileName + CRCFILE_SUFFIX);
                            info.AddFileRef(FILEKEY_COMMON_SAFETY_CRC, sddSD_CRCRef);
                        }
                    }
                }
            }

            // Useable submodule references that do not resolve to a SubmoduleItemT are skipped.
            if (deviceAccessPointItem.UseableSubmodules != null)
            {
                foreach (UseableSubmodulesTSubmoduleItemRef s in deviceAccessPointItem.UseableSubmodules)
                {
                    SubmoduleItemT subItem = _source.GetSubmoduleItem(s) as SubmoduleItemT;
                    if (subItem!=null)
                    {
                        if ((subItem.PROFIsafeSupported) && (_gsdml2SddConverter.GSDML2SDDConverterInstance != null))
                        {
                            string stCrcFluff = GetSddFileNameFromModuleId(subItem.ID);
                            string stTempFileName = _gsdml2SddConverter.CreateSddXmlForSubmoduleItem((subItem as SubmoduleItemT).ID);
                            if ((stTempFileName != null) && (stTempFileName != string.Empty) && File.Exists(stTempFileName))
                            {
                                //'SafetyDescription'
                                IBuilderFileRef sddDescRef = builder.AddFileRef("", PREFIX_LOCAL, FILEID_SAFETYDESCRIPTION + "." + stCrcFluff, stTempFileName);
                                info.AddFileRef(FILEKEY_COMMON_SAFETY, sddDescRef);

                                //'SafetyDescriptionCRC'
                                IBuilderFileRef sddSD_CRCRef = builder.AddFileRef("", PREFIX_LOCAL, FILEID_SAFETYDESCRIPTION_CRC + "." + stCrcFluff, stTempFileName + CRCFILE_SUFFIX);
                                info.AddFileRef(FILEKEY_COMMON_SAFETY_CRC, sddSD_CRCRef);
                            }
                        }
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// Same as CreateDeviceInfo, but for a module. It also adds category 82, and virtual
        /// submodules use the module-scoped SDD call, so identical submodule IDs under different
        /// modules produce separate safety files.
        /// </summary>
        private IBuilderDeviceInfo CreateModuleInfo(IBuilder2 builder, ModuleItemT moduleItem)
        {
            ModuleInfoT moduleInfo = moduleItem.ModuleInfo;

            IBuilderStringRef name = _textFactory.CreateStringRef(moduleInfo.Name);
            IBuilderStringRef infoText = _textFactory.CreateStringRef(moduleInfo.InfoText);
            IBuilderStringRef vendorname = _textFactory.GetVendorName(moduleItem.ModuleInfo);

            string stKey = string.Empty;
            if (moduleInfo.OrderNumber != null)
            {
                stKey = moduleInfo.OrderNumber.Value;
            }

            IBuilderFileRef image = _graphicsFactory.GetImage(moduleItem.Graphics);
            IBuilderFileRef icon = _graphicsFactory.GetIcon(moduleItem);

            IBuilderDeviceInfo info = builder.CreateDeviceInfo(name, infoText, vendorname, stKey, image, icon);
            // Every module description carries this category number; DAP descriptions built by
            // CreateDeviceInfo do not.
            info.AddCategory(82);

            IBuilderFileRef nativeDescription = builder.AddFileRef("", PREFIX_LOCAL, NATIVE_DESCRIPTION, Path.GetFileName(_fileName));
            info.AddFileRef(NATIVE_DESCRIPTION, nativeDescription);

            if (moduleItem.VirtualSubmoduleList != null)
            {
                foreach (BuiltInSubmoduleItemT subItem in moduleItem.VirtualSubmoduleList)
                {
                    if ((subItem.PROFIsafeSupported) && (_gsdml2SddConverter.GSDML2SDDConverterInstance != null))
                    {
                        string stCrcFluff = GetSddFileNameFromModuleId(subItem.ID);

                        string stTempFileName = _gsdml2SddConverter.CreateSddXmlForVirtualSubmoduleOfModuleItem(moduleItem.ID, subItem.ID);
                        
                        if ((stTempFileName != null) && (stTempFileName != string.Empty) && File.Exists(stTempFileName))
                        {
                            //'SafetyDescription'
                            IBuilderFileRef sddDescRef = builder.AddFileRef("", PREFIX_LOCAL, FILEID_SAFETYDESCRIPTION + "." + stCrcFluff, stTempFileName);
                            info.AddFileRef(FILEKEY_COMMON_SAFETY, sddDescRef);

                            //'SafetyDescriptionCRC'
                            IBuilderFileRef sddSD_CRCRef = builder.AddFileRef("", PREFIX_LOCAL, FILEID_SAFETYDESCRIPTION_CRC + "." + stCrcFluff, stTempFileName + CRCFILE_SUFFIX);
                            info.AddFileRef(FILEKEY_COMMON_SAFETY_CRC, sddSD_CRCRef);
                        }
                    }
                }
            }
            if (moduleItem.UseableSubmodules != null)
            {
                foreach (UseableSubmodulesTSubmoduleItemRef s in moduleItem.UseableSubmodules)
                {
                    SubmoduleItemT subItem = _source.GetSubmoduleItem(s) as SubmoduleItemT;
                    if (subItem != null)
                    {
                        if ((subItem.PROFIsafeSupported) && (_gsdml2SddConverter.GSDML2SDDConverterInstance != null))
                        {
                            string stCrcFluff = GetSddFileNameFromModuleId(subItem.ID);
                            string stTempFileName = _gsdml2SddConverter.CreateSddXmlForSubmoduleItem((subItem as SubmoduleItemT).ID);
                            if ((stTempFileName != null) && (stTempFileName != string.Empty) && File.Exists(stTempFileName))
                            {
                                //'SafetyDescription'
                                IBuilderFileRef sddDescRef = builder.AddFileRef("", PREFIX_LOCAL, FILEID_SAFETYDESCRIPTION + "." + stCrcFluff, stTempFileName);
                                info.AddFileRef(FILEKEY_COMMON_SAFETY, sddDescRef);

                                //'SafetyDescriptionCRC'
                                IBuilderFileRef sddSD_CRCRef = builder.AddFileRef("", PREFIX_LOCAL, FILEID_SAFETYDESCRIPTION_CRC + "." + stCrcFluff, stTempFileName + CRCFILE_SUFFIX);
                                info.AddFileRef(FILEKEY_COMMON_SAFETY_CRC, sddSD_CRCRef);
                            }
                        }
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// For every useable module that resolves in the profile, this registers the module on the
        /// device, builds its module device and adds its connectors in the enabled layouts.
        /// References that do not resolve are skipped silently. In the PNIO2 layout it also links
        /// the logical devices of the module's submodules.
        /// </summary>
        private void CreateModules(IBuilder2 builder, IBuilderDevice2 device, DeviceAccessPointItemT dapItem)
        {
            if (dapItem.UseableModules != null)
            {
                foreach (UseableModulesTModuleItemRef moduleRef in dapItem.UseableModules)
                {
                    // Lookup is by the module target ID; a null result skips the whole module,
                    // including the category setting.
                    ModuleItemT moduleItem = _source.GetModuleItem(moduleRef.ModuleItemTarget);
                    if (moduleItem != null)
                    {
                        //Create module device type
                        device.CreateModuleDevice(moduleItem.ID);

                        //ModuleInfo                
                        IBuilderDeviceInfo info = CreateModuleInfo(builder, moduleItem);

                        //CreateModuleDevice
                        IBuilderModuleDevice2 module = builder.AddModuleDevice2(moduleItem.ID, info);

                        // Counts the module child connectors of this module across both layouts.
                        // Example: with both layouts on and two interface names, the legacy
                        // connectors get 0 and 1 and the PNIO2 connector gets 2.
                        int connectorInterfaceNumber = 0;
                        if (createPNIO)
                        {
                            // Throws unless CreateParentConnectors has already run for this DAP.
                            // Init guarantees that by calling it first whenever createPNIO is set.
                            List<string> interfaceNames = GetConnectorInterfacesForModule(moduleItem.ID, dapItem);

                            List<GsdSubmodule> gsdSubmodules = RecordDataFactory.GetModuleConfig(moduleItem);
                            //Build ModuleType
                            Import.LegacyTypeFactory factory = new Import.LegacyTypeFactory(_source, builder, _textFactory);

                            string typePath;
                            typePath = factory.CreateModuleType2(gsdSubmodules);

                            // One legacy connector per connector group that allows this module.
                            // Each connector gets its own IO channel, F- and module parameters,
                            // because AddIOChannelParameters and CreateFParameter number their IDs
                            // per connector.
                            foreach (string interfaceName in interfaceNames)
                            {
                                string interfaceNameWithPrefix = "PNIO-Module." + interfaceName;
                                IBuilderConnector connector = deviceBuilder.CreateModuleChildConnector(module, connectorInterfaceNumber++, interfaceNameWithPrefix);

                                if (moduleItem.VirtualSubmoduleList != null)
                                {
                                    AddIOChannelParameters(builder, connector, moduleItem.VirtualSubmoduleList);

                                    // F-parameter numbers count only submodules that carry F
                                    // record data, starting at 0 for each connector.
                                    int FsubmoduleNr = 0;

                                    foreach (GsdSubmodule gsdSubmodule in gsdSubmodules)
                                    {
                                        if (gsdSubmodule.fRecordData != null)
                                        {
                                            CreateFParameter(builder, connector, FsubmoduleNr++, gsdSubmodule.fRecordData);
                                        }
                                    }
                                }

                                ValueFactory valueFactory = new ValueFactory(builder);
                                UInt32 identNr = Primitives.ReadIdentNr(moduleItem.ModuleIdentNumber);

                                // Only entries with a resolved submodule item count toward the
                                // module value's submodule count.
                                int submoduleCount = gsdSubmodules.FindAll(delegate(GsdSubmodule match)
                                            {
                                                return match.submoduleItem != null;
                                            }).Count;

                                IBuilderValueType moduleValue = valueFactory.CreateModuleValue(identNr, submoduleCount);

                                factory.CreateSubmoduleValues( typePath, moduleValue, gsdSubmodules);

                                IBuilderStringRef parameterStringRef = GetStringRef("", "ModuleParameters", "Module parameters");
                                connector.AddParameter(Parameters.ModuleParameters.Id, typePath, parameterStringRef , moduleValue);
                            }
                        }

                        if (createPNIO2)
                        {
                            // The PNIO2 connector gets its interface name from
                            // ModuleConnectorManager instead of the slot-group names. The same
                            // connectorInterfaceNumber is passed to the child connector, to the
                            // parent connectors and to AddLogicalDevice, so they all refer to one
                            // connector.
                            ModuleConnectorManager connectorManager = new ModuleConnectorManager(deviceBuilder, _source);
                            string interfaceName = connectorManager.CreateInterfaceName(moduleItem);
                            IBuilderConnector connector = deviceBuilder.CreateModuleChildConnector(module, connectorInterfaceNumber, interfaceName);
                            deviceBuilder.CreateModuleData(connector, moduleItem, _source);
                            deviceBuilder.CreateModuleParentConnectors(connectorInterfaceNumber, module, moduleItem, _source);
                            //Build logicaldevdesc                          
                            List<GsdSubmodule> gsdSubmodules = RecordDataFactory.GetModuleConfig(moduleItem);
                            // Submodule numbers start at 1 and count every entry of the module
                            // configuration, including those that yield no logical device.
                            int submoduleNr = 0;
                            IBuilderAddLogicalDevice ladev = module as IBuilderAddLogicalDevice;
                            if (ladev != null)
                            {
                                // Only one logical-device entry is created per module, and only
                                // once the first submodule yields an ID. Every further logical
                                // device is added to it as another match.
                                IBuilderLogicalDevice lat = null;
                                foreach (GsdSubmodule gsdsubmodule in gsdSubmodules)
                                {
                                    submoduleNr++;
                                    DeviceBuilder.DeviceID logicalDevID = AddLogicalDevice(connectorInterfaceNumber, dapItem, moduleItem, submoduleNr, gsdsubmodule);
                                    if (logicalDevID != null)
                                    {
                                        if (lat == null)
                                        {
                                            lat = ladev.AddLogicalDevice();
                                        }
                                        // A PROFIsafe submodule sets the insert auto index of the
                                        // shared entry to 0, and that setting then applies to the
                                        // whole entry.
                                        if (gsdsubmodule.PROFIsafeSupported)
                                        {
                                            lat.SetInsertAutoIndex(0);
                                        }
                                        lat.AddMatchingLogicalDevice(logicalDevID.type, logicalDevID.id, logicalDevID.version);
                                        // Every logical device is also registered as a dependent
                                        // device of the module, using the same type, ID and
                                        // version as the match.
                                        IBuilderDependentDevice dependent = module as IBuilderDependentDevice;
                                        if (dependent != null)
                                        {
                                            IBuilderDeviceIdentification ident = builder.CreateDeviceIdentification(logicalDevID.type, logicalDevID.id, logicalDevID.version);
                                            dependent.AddDependentDevice(ident);
                                        }
                                    }
                                }
                            }
                            // Incremented only after use, so the next module starts counting from
                            // 0 again; the counter is local to each module.
                            connectorInterfaceNumber++;
                        }
                        CreateCategoryExtendedSetting(module, moduleItem.ModuleInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Creates or gets a description of the logical device.
        /// </summary>
        /// <remarks>For all submodules which have PROFIsafe support or data in their IOData section the result is a valid
        /// returned device id. All other submodules have no logical device representation and will return null. The IDs are 
        /// stored for use in subsequent calls.</remarks>
        /// <param name="moduleConnectorID">ID of the parent connector to the logical device.</param>
        /// <param name="dapItem">The device access point the logical device belongs to.</param>
        /// <param name="moduleItem">A module, that is using the device aceess point.</param>
        /// <param name="submoduleNr">The submodule's number.</param>
        /// <param name="gsdSubmodule">The submodule itself.</param>
        /// <returns></returns>
        internal DeviceBuilder.DeviceID AddLogicalDevice(int 
moduleConnectorID, DeviceAccessPointItemT dapItem, ModuleItemT moduleItem , int submoduleNr , GsdSubmodule gsdSubmodule)
        {            
            // Returns the cached or newly created logical device ID of a submodule. Entries
            // without a resolved submodule item, and submodules with neither PROFIsafe support nor
            // IO data, return null without touching the cache.
            if (gsdSubmodule.submoduleItem != null)
            {
                SubmoduleItemBaseT submodule = gsdSubmodule.submoduleItem;

                if ((gsdSubmodule.PROFIsafeSupported) || IOConfig.CheckHasIOData(gsdSubmodule))
                {
                    // Logical device for submodule
                    // check if log dev already existent
                    DeviceBuilder.DeviceID submoduleLogicalDevId = null;
                    IBuilder4 submoduleDevDescBuilder = null;
                    // A hit returns the ID created for the first module that used this submodule;
                    // the current connector and submodule numbers are then ignored.
                    if (!LogicalDevices.TryGetValue(gsdSubmodule.submoduleItem, out submoduleLogicalDevId))
                    {
                        try
                        {
                            // The builder may be created without an ID being produced, or the
                            // reverse. Each is stored only when it is non-null, and only the ID is
                            // cached.
                            submoduleDevDescBuilder = deviceBuilder.CreateLogicalDevice(_source, dapItem, moduleItem, gsdSubmodule, moduleConnectorID, submoduleNr, out submoduleLogicalDevId);
                            if (submoduleDevDescBuilder != null)
                            {
                                LogicalDevdescBuilders.Add(submoduleDevDescBuilder);
                            }

                            if (submoduleLogicalDevId != null)
                            {
                                LogicalDevices[gsdSubmodule.submoduleItem] = submoduleLogicalDevId;
                            }
                        }
                        catch (Exception ex)
                        {
                            string submoduleName = submodule.ID;
                            if (submodule.ModuleInfo != null)
                            {
                                submoduleName += " (" + IOConfig.GetPrimaryLang(_source, submodule.ModuleInfo.Name.TextId) + ")";
                            }

                            string msg = "Error creating logical device for submodule " + submoduleName + ":\n" + ex.Message;
                            ShowError(msg);
                        }
                    }
                    return submoduleLogicalDevId;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds input and output parameters to all virtual submodules.
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="connector"></param>
        /// <param name="virtualSubmoduleList"></param>
        private void AddIOChannelParameters(IBuilder2 builder, IBuilderConnector connector, BuiltInSubmoduleItemT[] virtualSubmoduleList)
        {
            // Gives every input and output data item of the virtual submodules a channel
            // parameter, and each submodule one IO mapping info parameter. Input IDs run on from 1
            // across all submodules of the connector; output IDs run on from 65537. Every virtual
            // submodule must carry an IOData object, because it is dereferenced without a check.
            int inputParamId = 0;
            int outputParamId = 0;
            int COMBASE_ADDRESS = 0;
            int COMBASE_QSIGNAL = 65536; //COMBASE_QSIGNAL defines at the same time the start or the offset (65536 .. 131071) of parameters for the output direction. (by IecIoMapping)
            int SubModuleCount = 0;

            if (virtualSubmoduleList != null)
            {
                foreach (BuiltInSubmoduleItemT subItem in virtualSubmoduleList)
                {
                    int inputCount = inputParamId;
                    int outputCount = outputParamId;


                    // Example: submodule 0 with two inputs and one output gets inputs 1 and 2,
                    // output 65537 and mapping counts 2 and 1. Submodule 1 with one input then
                    // gets input 3.
                    SubmoduleItemBaseTIOData ioData = subItem.IOData;

                    //Add virtual submodule input parameters
                    if (ioData.Input != null)
                    {
                        if (ioData.Input.DataItem != null)
                        {
                            foreach (IODataTDataItem input in ioData.Input.DataItem)
                            {
                                ++inputParamId;

                                // COMBASE_ADDRESS is 0, so input parameter IDs equal the running
                                // input count.
                                int paraId = COMBASE_ADDRESS + inputParamId;
                                IBuilderParameter para = AddIOChannelParameter(builder, connector, input, paraId);
                                para.SetAttributeChannel(ChannelType.ixIn);
                            }
                        }
                    }
                    //Add virtual submodule output parameters
                    if (ioData.Output != null)
                    {
                        if (ioData.Output.DataItem != null)
                        {
                            foreach (IODataTDataItem output in ioData.Output.DataItem)
                            {
                                ++outputParamId;
                                int para = COMBASE_QSIGNAL + outputParamId;
                                IBuilderParameter pa = AddIOChannelParameter(builder, connector, output, para);
                                pa.SetAttributeChannel(ChannelType.ixOut);

                            }
                        }
                    }
                    // Converts the counters saved before the loop into this submodule's own input
                    // and output counts, which the mapping info records.
                    inputCount = inputParamId - inputCount;
                    outputCount = outputParamId - outputCount;

                    // SubModuleCount is the position in the virtual submodule list, so mapping
                    // infos are numbered 0, 1, 2 in list order.
                    CreateVirtualSubModuleIOMappingInfo(builder, connector, SubModuleCount, inputCount, outputCount);

                    SubModuleCount++;
                }
            }
        }

        /// <summary>
        /// Creates the "VitualSubModuleIOMappingInfo" param for each virtual submodule.<br></br>
        /// Those param is used to create the mapping of COMBASE-Addresses to VirtualSubModules with MapSafeFieldBus.
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="connector"></param>
        /// <param name="subModuleCount">SubModuleCount</param>
        /// <param name="subModuleInputCount">SubModuleInputCount</param>
        /// <param name="subModuleOutputCount">SubModuleOutputCount</param>
        private void CreateVirtualSubModuleIOMappingInfo(IBuilder2 builder, IBuilderConnector connector, int subModuleCount, int subModuleInputCount, int subModuleOutputCount)
        {
            // Builds a structure holding the input and output counts of one virtual submodule. It
            // is added as parameter 768 plus the submodule index, so submodule 2 gets ID 770. The
            // text identifier also carries the index, so every mapping info gets its own name.
            Types.AddVitualSubModuleIOMappingType(builder);

            IBuilderValueType pSubModuleParamIOMapping = builder.CreateValueType(Types.TVitualSubModuleIOMapping);

            //Add SubModuleInputCount values to TVitualSubModuleIOMapping
            //--------------------------------------------------------------------
            IBuilderValueType pSubModuleInputCount = builder.CreateValueType("std:uint");
            pSubModuleInputCount.SetDefaultValue(subModuleInputCount.ToString());
            pSubModuleParamIOMapping.AddElementValue("numInputs", pSubModuleInputCount);
            //--------------------------------------------------------------------
            IBuilderValueType pSubModuleOutputCount = builder.CreateValueType("std:uint");
            pSubModuleOutputCount.SetDefaultValue(subModuleOutputCount.ToString());
            pSubModuleParamIOMapping.AddElementValue("numOutputs", pSubModuleOutputCount);
            //--------------------------------------------------------------------
            //add parameters to connector
            IBuilderStringRef SubModuleIOStringRef = GetStringRef("", "VirtualSubModuleIOMappingInfo" + subModuleCount, "VirtualSubModule" + subModuleCount + " IOMapping Info");

            // The parameter is downloadable and read-write offline and online. Its channel is
            // none, so it is not treated as an IO channel.
            IBuilderParameter ParamIOMapping = connector.AddParameter(768 + subModuleCount, Types.TVitualSubModuleIOMapping, SubModuleIOStringRef, pSubModuleParamIOMapping);

            ParamIOMapping.SetAttributeDownload(true);
            ParamIOMapping.SetAttributeOfflineAccess(AccessRight.axReadWrite);
            ParamIOMapping.SetAttributeOnlineAccess(AccessRight.axReadWrite);
            ParamIOMapping.SetAttributeChannel(ChannelType.ixNone);
        }

        /// <summary>
        /// Creates the VirtualSubModuleFParam with size and ID for safety with PNIO IO- Mapping plugin.
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="connector"></param>
        /// <param name="submoduleNr"></param>
        /// <param name="fRecordData"></param>
        private void CreateFParameter(IBuilder2 builder, IBuilderConnector connector, int submoduleNr, GsdFRecordData fRecordData)
        {
            // Builds the F-parameter record value from the GSDML F record data and adds it as
            // parameter 1024 plus the F submodule number. The numbers are counted only over
            // submodules with F data, so if the third submodule is the first one with F data, it
            // gets 1024.
            Types.AddF_ParameterRecordDataType(builder);

            ValueFactory factory = new ValueFactory(builder);

            IBuilderValueType RecordData = factory.CreateFParameter(fRecordData);

            int FParmId = 1024 + submoduleNr;

            IBuilderStringRef FParmNameStringRef = GetStringRef("", "VirtualSubModuleFParam" + submoduleNr, "VirtualSubModule" + submoduleNr + " F_ParameterRecordData");
            IBuilderParameter ParamFConfig = connector.AddParameter(FParmId, Types.TF_ParameterRecordData, FParmNameStringRef, RecordData);

            ParamFConfig.SetAttributeDownload(true);
            ParamFConfig.SetAttributeOfflineAccess(AccessRight.axReadWrite);
            ParamFConfig.SetAttributeOnlineAccess(AccessRight.axReadWrite);
            ParamFConfig.SetAttributeChannel(ChannelType.ixNone);
        }

        /// <summary>
        /// Creates a COMBASE_ADDRESSS-Parameter for all Inputs and Outputs in ElreVia, with the gsd names and COMBASE_ADDRESSES
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="connector"></param>
        /// <param name="dataItem"></param>
        /// <param name="paramId"></param>
        /// <returns></returns>
        private IBuilderParameter AddIOChannelParameter(IBuilder2 builder, IBuilderConnector connector, IODataTDataItem dataItem, int paramId)
        {
            // Creates one IO channel parameter whose type is built from the data item and whose
            // name comes from the item's text. No value is given. The two safety trailer types
            // additionally get their custom channel type, the same names
            // DataItemDataType_to_String returns.
            TypeFactory factory = new TypeFactory(builder, _textFactory);
            //Build Type
            string typePath = factory.CreateIOSimpleType(dataItem);
            //Get Name
            IBuilderStringRef name = _textFactory.CreateStringRef(dataItem);
            //Create parameter
            IBuilderParameter parameter = connector.AddParameter(paramId, typePath, name, null);

            if (dataItem.DataType == DataItemTypeEnumT.F_MessageTrailer4Byte)
            {
                parameter.AddCustomType("TChannel4ByteSafe");
            }
            if (dataItem.DataType == DataItemTypeEnumT.F_MessageTrailer5Byte)
            {
                parameter.AddCustomType("TChannel5ByteSafe");
            }

            return parameter;
        }

        /// <summary>
        /// Adds slave parameter and additional infos to a ModuleDevice.<br></br>
        /// The device-over-view mechanism of profinet-io-mapping-plugin trigger those parameters and its content.
        /// </summary>
        /// <param name="connector"></param>
        /// <param name="builder"></param>
        /// <param name="dapItem"></param>
        /// <param name="devidItem"></param>
        private void AddSlaveParameters(IBuilderConnector connector, IBuilder2 builder, DeviceAccessPointItemT dapItem, DeviceIdentityT devidItem)
        {
            // Adds the slave parameter structure, diagnosis parameter and diagnosis acknowledge
            // parameter to a device connector. The slave parameter type is registered only once
            // per builder, which ContainsTypeName guards, because legacy and PNIO2 connectors may
            // both call this on the same builder.
            if (!builder.ContainsTypeName(Types.TSlaveParameter))
            {
                Types.AddSlaveParameterType(builder);
            }
            
            IBuilderStringRef dataRef = GetStringRef("", "SlaveParameters", "Slave parameters");
            IBuilderValueType pSlaveParams = builder.CreateValueType(Types.TSlaveParameter);

            IBuilderValueType pSlaveIdent = builder.CreateValueType(Types.TIdentificationParameter);
            
            // The station name falls back to the external text of the DAP's module name when no
            // DNS-compatible name is given. It is stored as a quoted string literal.
            string dnsCompatibleName = dapItem.DNS_CompatibleName;
            if (string.IsNullOrEmpty(dnsCompatibleName))
            {
                ModuleInfoT moduleInfo = dapItem.ModuleInfo;
                string apptext = moduleInfo.Name.TextId;
                string apptextvalue = _source.GetExternalText(apptext);
                dnsCompatibleName = apptextvalue;
            }
            pSlaveIdent.AddElementValue("StationName", "'" + dnsCompatibleName + "'");

            // sum of both lengths, unless MaxDataLength is given.
            int maxDataLengthValue = dapItem.IOConfigData.MaxInputLength + dapItem.IOConfigData.MaxOutputLength;
            // Example: MaxInputLength 100 and MaxOutputLength 80 give 180, unless MaxDataLength is
            // specified, in which case that value is used.
            if (dapItem.IOConfigData.MaxDataLengthSpecified)
            {
                maxDataLengthValue = dapItem.IOConfigData.MaxDataLength;
            }

            IBuilderValueType pDeviceId = builder.CreateValueType("std:uint");
            ushort devidValue;
            // IDs with a "0x" or "0X" prefix are parsed as hex, all others as decimal, and both
            // are written back as decimal text. "0x0102" gives 258. An ID shorter than two
            // characters makes Substring throw, and a value above 65535 makes the conversion
            // throw.
            if (devidItem.DeviceID.Substring(0,2).ToLowerInvariant() == "0x")
            {
                devidValue = Convert.ToUInt16(devidItem.DeviceID.Substring(2),16);
            }
            else
            {
                devidValue = System.Convert.ToUInt16(devidItem.DeviceID);
            }
            pDeviceId.SetDefaultValue(devidValue.ToString());
            pSlaveParams.AddElementValue("DeviceId", pDeviceId);

            IBuilderValueType pVendorId = builder.CreateValueType("std:uint");
            ushort vendorIdValue;
            if (devidItem.VendorID.Substring(0,2).ToLowerInvariant() == "0x")
            {
                vendorIdValue = Convert.ToUInt16(devidItem.VendorID.Substring(2),16);
            }
            else
            {
                vendorIdValue = System.Convert.ToUInt16(devidItem.VendorID);
            }
            pVendorId.SetDefaultValue(vendorIdValue.ToString());
            pSlaveParams.AddElementValue("VendorId", pVendorId);
            
            SlaveParameterModel parameterModel = new SlaveParameterModel();
            parameterModel.Init(dapItem);
            // RTClass is written as "0" when the DAP model reports the legacy RT class and "1"
            // otherwise. VLAN ID and priority are always 0.
            string bForceOldRT = parameterModel.legacyRTClass ? "0" : "1";

            pSlaveParams.AddElementValue("RTClass", bForceOldRT);
            pSlaveParams.AddElementValue("VLANID", "0");
            pSlaveParams.AddElementValue("VLANPriority", "0");
            
            string sendclock = parameterModel.SendClock.ToString();
            string redratio = parameterModel.ReductionRatio.ToString();

            pSlaveParams.AddElementValue("SendClock", sendclock);
            pSlaveParams.AddElementValue("ReductionRatio", redratio);
            
            pSlaveParams.AddElementValue("Identification", pSlaveIdent);
            
            pSlaveParams.AddElementValue("MultipleWriteSupported", dapItem.MultipleWriteSupported.ToString());
            pSlaveParams.AddElementValue("IOXSRequired", dapItem.IOXS_Required.ToString());
            pSlaveParams.AddElementValue("MaxInputLength", dapItem.IOConfigData.MaxInputLength.ToString());
            pSlaveParams.AddElementValue("MaxOutputLength", dapItem.IOConfigData.MaxOutputLength.ToString());
            pSlaveParams.AddElementValue("MaxDataLength", maxDataLengthValue.ToString());
            pSlaveParams.AddElementValue("MinDeviceInterval", dapItem.MinDeviceInterval.ToString());
            pSlaveParams.AddElementValue("ObjectUUID_LocalIndex", dapItem.ObjectUUID_LocalIndex.ToString());

            // The slave parameter uses the fixed ID and type from Parameters.SlaveParameters. The
            // diagnosis parameters below likewise take their IDs from Parameters.
            connector.AddParameter(Parameters.SlaveParameters.Id, Parameters.SlaveParameters.Type, dataRef, pSlaveParams);

            IBuilderStringRef diagnosticsStringRef = GetStringRef("", "SlaveDiag", "SlaveDiag");
            IBuilderStringRef diagnosticsDescriptionRef = GetStringRef("", "SlaveDiagDescription", "ProfiNET IO slave diagnostic information");
            IBuilderValueType diagnosticsRegValue = builder.CreateValueType(Types.TSlaveDiag);
            diagnosticsRegValue.AddElementValue("Flags", "0");            
            // The diagnosis attributes are set only when the builder returns an
            // IBuilderParameter2; otherwise the parameter is kept without description or
            // attributes.
            IBuilderParameter2 diagnosticsParameter = connector.AddParameter(Parameters.SlaveDiagParameter.Id, Parameters.SlaveDiagParameter.Type, diagnosticsStringRef, diagnosticsRegValue) as IBuilderParameter2;
            if (diagnosticsParameter != null)
            {
                diagnosticsParameter.SetDescription(diagnosticsDescriptionRef);
                diagnosticsParameter.SetAttributeDownload(true);
                diagnosticsParameter.SetAttributeFunctional(false);
                diagnosticsParameter.SetAttributeOfflineAccess(AccessRight.axReadWrite);
                diagnosticsParameter.SetAttributeOnlineAccess(AccessRight.axReadWrite);
                diagnosticsParameter.SetAttributeDiag(DiagType.atSlaveDiag);
            }            

            IBuilderStringRef diagAckStringRef = GetStringRef("", "SlaveDiagAcknowledge", "SlaveDiagAcknowledge");
            IBuilderStringRef diagAckDescriptionRef = CreateStringRef("", "SlaveDiagAckDescription", "ProfiNET IO slave diagnostic acknowledge");
            IBuilderValueType diagAckRegValue = builder.CreateValueType("std:BOOL");
            diagAckRegValue.SetDefaultValue("0");
            // The acknowledge flag defaults to 0 and is marked for clearing diagnosis. Online
            // access includes force, unlike the read-write access of the diagnosis parameter.
            IBuilderParameter2 diagAckParameter = connector.AddParameter(Parameters.SlaveDiagAckParameter.Id, "std:BOOL", diagAckStringRef, diagAckRegValue) as IBuilderParameter2;
            if (diagAckParameter != null)
            {
                diagAckParameter.SetDescription(diagAckDescriptionRef);
                diagAckParameter.SetAttributeDownload(true);
                diagAckParameter.SetAttributeFunctional(false);
                diagAckParameter.SetAttributeOfflineAccess(AccessRight.axReadWrite);
                diagAckParameter.SetAttributeOnlineAccess(AccessRight.axReadWriteForce);
                diagAckParameter.SetAttributeDiag(DiagType.atClearDiag);
            }
        }

        /// <summary>
        /// Builds a fixed adapter holding the default module of every slot, in slot order. It
        /// returns null for a null or empty list. Fixed slots always have a default module, as set
        /// up in GetPhysicalSlots.
        /// </summary>
        private IBuilderFixedAdapter CreateFixedAdapter(IBuilderDevice device , List<PhysicalSlot> slotList)
        {
            if ((slotList == null) || (slotList.Count == 0))
            {
                return null;
            }
            // The first module starts the module list and the rest are appended, so the list is in
            // slot order.
            IBuilderModule module = device.CreateModuleDevice(slotList[0].DefaultModule);
            IBuilderModuleList moduleList = device.CreateModuleList(module);
            for (int i = 1; i < slotList.Count; i++)
            {
                module = device.CreateModuleDevice(slotList[i].DefaultModule);
                moduleList.AddModule(module);
            }
            IBuilderFixedAdapter adapter = device.CreateFixedAdapter(moduleList);
            return adapter;
        }

        /// <summary>
        /// A variable adapter that accepts up to one module per slot in the run, with no preset
        /// modules. It returns null for an empty list.
        /// </summary>
        private IBuilderVarAdapter CreateVarAdapter(IBuilderDevice device, List<PhysicalSlot> slotList)
        {
            if ((slotList == null) || (slotList.Count == 0))
            {
                return null;
            }
            IBuilderVarAdapter adapter = device.CreateVarAdapter();
            adapter.SetMax(slotList.Count);
            return adapter;
        }

        /// <summary>
        /// A slot adapter with one place per slot. When the first slot has a default module, the
        /// leading run of defaulted slots is preset. Example: defaults X, Y and then an empty slot
        /// give three places with X and Y preset.
        /// </summary>
        private IBuilderSlotAdapter CreateSlotAdapter(IBuilderDevice device, List<PhysicalSlot> slotList)
        {
            if ((slotList == null) || (slotList.Count == 0))
            {
                return null;
            }
            IBuilderSlotAdapter adapter = device.CreateSlotAdapter(slotList.Count, true);
            if (slotList[0].DefaultModule != string.Empty)
            {
                IBuilderModule module = device.CreateModuleDevice(slotList[0].DefaultModule);
                IBuilderModuleList moduleList = device.CreateModuleList(module);
                for (int i = 1; i < slotList.Count; i++)
                {
                    string moduleName = slotList[i].DefaultModule;
                    // The preset stops at the first slot without a default; later defaulted slots
                    // are not included.
                    if (moduleName == string.Empty)
                    {
                        break;
                    }
                    module = device.CreateModuleDevice(moduleName);
                    moduleList.AddModule(module);
                }
                adapter.SetModuleList(moduleList);
            }
            return adapter;
        }

        /// <summary>
        /// Legacy layout: creates one device parent connector per connector slot group and gives it
        /// adapters built from the group's adapter runs. It also registers the module interface
        /// names through GetConnectorSlotGroups, which CreateModules reads afterwards.
        /// </summary>
        private void CreateParentConnectors(IBuilderDevice device, IBuilder builder, DeviceAccessPointItemT dapItem)
        {
			string interfaceName = string.Empty;
            IBuilderAdapter adapter = null;

            // Parent connectors start at 2 because the legacy child connector is 1. Interface
            // numbers start at 1, like the group numbers GetConnectorSlotGroups uses, so each
            // parent connector's name matches the module connectors of the same group.
            int connectorInterfaceNumber = 2;
            int interfaceNumber = 1;
            int maxSlotNumber = 0;
            // maxSlotNumber is the last entry of the PhysicalSlots list, not a computed maximum,
            // so it assumes that list ends with the highest slot.
            List<int> slotList = Helpers.ValueListT_to_Int_List(dapItem.PhysicalSlots);

            if (slotList.Count > 0)
            {
                maxSlotNumber = slotList[slotList.Count-1];
            }

            foreach (List<PhysicalSlot> connectorSlotGroup in GetConnectorSlotGroups(dapItem))
            {                
                List<IBuilderAdapter> adapterList = new List<IBuilderAdapter>();
                foreach (List<PhysicalSlot> adapterSlotGroup in GetAdapterSlotGroups(connectorSlotGroup))
                {
                    // GetAdapterSlotGroups never returns an empty run, so index 0 always exists
                    // here.
                    if ((adapterSlotGroup.Count>0) && (adapterSlotGroup[0].Fixed))
                    {
                        adapter = CreateFixedAdapter(device, adapterSlotGroup);
                    }
                    else
                    {// check form C -> B -> C  e.g. xs2600 
                        bool bMatched = false;
                      
                        // A run that starts with an empty slot, has more than one slot and
                        // contains the last physical slot becomes a single variable adapter.
                        if ((adapterSlotGroup[0].DefaultModule == string.Empty) && (adapterSlotGroup.Count > 1))
                        {
                            for (int i = 0; i < adapterSlotGroup.Count; i++)
                            {
                                if (adapterSlotGroup[i].SlotNumber == maxSlotNumber)
                                {
                                    bMatched = true;
                                }
                            }
                        }
                        // Otherwise the run is cut after its last defaulted slot. Example: X,
                        // empty, empty gives a slot adapter for [X] and a variable adapter with
                        // maximum 2 for the two empty slots. A run without empty slots at its end
                        // becomes one slot adapter.
                        if (bMatched)
                        {
                            adapter = CreateVarAdapter(device, adapterSlotGroup);
                        }
                        else
                        {
                            // find the index after the last slot with a default module
                            int maxEmptySlotIndex = adapterSlotGroup.Count;
                            for (int i = adapterSlotGroup.Count - 1; i >= 0; i--)
                            {
                                if (adapterSlotGroup[i].DefaultModule != string.Empty)
                                {
                                    maxEmptySlotIndex = i + 1;
                                    break;
                                }
                            }

                            // The variable adapter goes into the list first; the slot adapter is
                            // added after it below and becomes the current adapter.
                            if (maxEmptySlotIndex < adapterSlotGroup.Count)
                            {
                                List<PhysicalSlot> firstList = new List<PhysicalSlot>();
                                List<PhysicalSlot> secondList = new List<PhysicalSlot>();

                                firstList.AddRange(adapterSlotGroup.GetRange(0, maxEmptySlotIndex));
                                secondList.AddRange(adapterSlotGroup.GetRange(maxEmptySlotIndex, adapterSlotGroup.Count - maxEmptySlotIndex));

                                adapter = CreateVarAdapter(device, secondList);
                                adapterList.Add(adapter);
                                adapter = CreateSlotAdapter(device, firstList);
                            }
                            else
                            {
                                adapter = CreateSlotAdapter(device, adapterSlotGroup);
                            }
                        }
                    }
                    // The adapter list of a group holds every adapter in creation order. The last
                    // one stays in the adapter variable and becomes the connector's main adapter.
                    adapterList.Add(adapter);
                }

				interfaceName = CreateModuleConnectorInterfaceString(interfaceNumber, dapItem);
                // The main adapter is passed at creation, and every other adapter of the group is
                // added afterwards; comparison by reference keeps the main one from being added
                // twice.
                IBuilderConnector deviceConnector = deviceBuilder.CreateDeviceParentConnector(connectorInterfaceNumber++, 1, interfaceName, adapter);

                for (int i = 0; i < adapterList.Count; i++)
                {
                    if (adapterList[i] != adapter)
                    {
                        deviceConnector.AddAdapter(adapterList[i]);
                    }
                }
                interfaceNumber++;
            }
        }

        /// <summary>
        /// Prefixes the connector interface string with "PNIO-Module.". The legacy module child
        /// connectors build the same prefix by hand, so both sides must change together.
        /// </summary>
        private string CreateModuleConnectorInterfaceString(int connectorInterfaceNumber, DeviceAccessPointItemT dapItem)
        {
            return "PNIO-Module." + CreateConnectorInterfaceString(connectorInterfaceNumber, dapItem);
        }

        /// <summary>
        /// Same as the method above but with the "PNIO2-Module." prefix.
        /// </summary>
        private string CreateModuleConnectorInterfaceString2(int connectorInterfaceNumber, DeviceAccessPointItemT dapItem)
        {
            return "PNIO2-Module." + CreateConnectorInterfaceString(connectorInterfaceNumber, dapItem);
        }


        /// <summary>
        /// Joins device ID string, version string and connector number with dots and removes all
        /// spaces. Example: ID string "ID_DAP1", version "SW=V1.0, HW=2" and number 3 give
        /// "ID_DAP1.SW=V1.0,HW=2.3".
        /// </summary>
        private string CreateConnectorInterfaceString(int connectorInterfaceNumber, DeviceAccessPointItemT dapItem)
        {
            string interfaceName = CreateDeviceIdString(dapItem) + "."
                + CreateVersionString(dapItem.ModuleInfo) + "." + connectorInterfaceNumber.ToString();
            interfaceName = interfaceName.Replace(" ", "");
            return interfaceName;
        }

        /// <summary>
        /// Legacy layout: creates child connector 1 ("Common.PNIO") and fills it with the DAP's IO
        /// channel parameters, slave parameters, a module parameter covering the DAP's submodules,
        /// the physical slot parameter and one F parameter per submodule with F record data.
        /// </summary>
        private void CreateChildConnector(IBuilderDevice device, IBuilder2 builder, DeviceAccessPointItemT dapItem, DeviceIdentityT devidItem)
        {
            IBuilderConnector connector = deviceBuilder.CreateDeviceChildConnector(1, "Common.PNIO");
            if (dapItem.VirtualSubmoduleList != null)
            {
                AddIOChannelParameters(builder, connector, dapItem.VirtualSubmoduleList);
            }
            AddSlaveParameters(connector, builder, dapItem, devidItem);

            List<GsdSubmodule> dapSubmodules = RecordDataFactory.GetDAPConfig(dapItem);
            Import.LegacyTypeFactory legacyFactory = new Import.LegacyTypeFactory(_source, builder, _textFactory);
            string typePath = legacyFactory.CreateModuleType2(dapSubmodules);
            ValueFactory valueFactory = new ValueFactory(builder);

            // The module value records the DAP's ident number, its first fixed slot (0 when
            // FixedInSlots is empty) and the number of resolved submodules.
            UInt32 identNr = Primitives.ReadIdentNr(dapItem.ModuleIdentNumber);
            ushort[] fixedSlots = Primitives.ReadValueList(dapItem.FixedInSlots);
            ushort firstSlot = 0;
            if (fixedSlots.Length > 0)
            {
                firstSlot = fixedSlots[0];
            }

            int submoduleCount = dapSubmodules.FindAll(delegate(GsdSubmodule match)
                                        {
                                            return match.submoduleItem != null;
                                        }).Count;
            
            IBuilderValueType moduleValue = valueFactory.CreateModuleValue(Types.TModuleParameter, identNr, firstSlot, submoduleCount);

            
            legacyFactory.CreateSubmoduleValues(typePath, moduleValue, dapSubmodules);

            IBuilderStringRef parameterStringRef = GetStringRef("", "ModuleParameters", "Module parameters");
            connector.AddParameter(Parameters.ModuleParameters.Id, typePath, parameterStringRef, moduleValue);

            deviceBuilder.CreatePhysicalSlotParameter(connector, _source, dapItem);

            // F numbers count only submodules with F record data, from 0, just like in the legacy
            // module connectors.
            int FsubmoduleNr = 0;

            foreach (GsdSubmodule gsdSubmodule in dapSubmodules)
            {
                if (gsdSubmodule.fRecordData != null)
                {
                    CreateFParameter(builder, connector, FsubmoduleNr++, gsdSubmodule.fRecordData);
                }
            }
        }

        /// <summary>
        /// Adds one ModuleCategory setting holding the category text for every category list entry
        /// whose ID equals the module's CategoryRef. A module without CategoryRef gets no setting.
        /// The XmlDocument only serves to create the element.
        /// </summary>
        private void CreateCategoryExtendedSetting(IBuilderModuleDevice2 module, ModuleInfoT moduleInfo)
        {
            XmlDocument xdoc = new XmlDocument();
            if (moduleInfo.CategoryRef != null)
            {
                foreach (CategoryItemT item in _source.ProfileBody.ApplicationProcess.CategoryList)
                {
                    // Matching runs over the whole list and does not stop at the first hit, so
                    // duplicate category IDs add several settings.
                    if (item.ID == moduleInfo.CategoryRef)
                    {
                        XmlElement categoryElement = xdoc.CreateElement("ModuleCategory");
                        categoryElement.InnerText = _source.GetExternalText(item.TextId);
                        module.AddExtendedSetting(categoryElement);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the main family and, if present, the product family as extended settings of the
        /// device. The DAP's family is used when given, otherwise the profile's device function
        /// family; with neither, nothing is written.
        /// </summary>
        private void CreateFamilyExtendedSetting(IBuilderDevice2 device, ModuleInfoT moduleInfo)
        {
            FamilyT family = moduleInfo.Family;
            if (family == null)
            {
                if (_source.ProfileBody.DeviceFunction != null)
                {
                    family = _source.ProfileBody.DeviceFunction.Family;
                }
            }
            if (family != null)
            {
                // The main family is written as the numeric value of its enum, not as its name.
                string mainFamilyName = ((int)family.MainFamily).ToString();

                XmlDocument xdoc = new XmlDocument();
                XmlElement xMainFamily = xdoc.CreateElement("ProfibusFamily");
                xMainFamily.InnerText = mainFamilyName;
                device.AddExtendedSetting(xMainFamily);

                if (family.ProductFamily != null)
                {
                    string familyName = family.ProductFamily ;
                    XmlElement xFamily = xdoc.CreateElement("ProductFamily");
                    xFamily.InnerText = familyName;
                    device.AddExtendedSetting(xFamily);
                }
            }
        }

        /// <summary>
        /// GSD-File Names are not filename compatible. So it has to be converted into a correct filename.
        /// </summary>
        /// <param name="stModuleId"></param>
        /// <returns></returns>
        private string GetSddFileNameFromModuleId(string stModuleId)
        {
            // replace special characters for filenames
            return Regex.Replace(stModuleId, @"[\\/:*?""<>|]", "_");
        }

        #region Constants
        /// <summary>
        /// Guid of devicedescription builder
        /// </summary>        
        private static readonly Guid GUID_DEVICEDESCRIPTIONBUILDER = new Guid("{7BAC9D1C-3D8C-4ce4-B614-108CF39EEEF3}");

        /// <summary>
        /// Namespace fuer alle eigenen Namen
        /// </summary>
        public static readonly string PREFIX_LOCAL = "local";
        /// <summary>
        /// File ID for the reference to the imported GSDML file, added to every DAP and module
        /// info.
        /// </summary>
        public static readonly string NATIVE_DESCRIPTION = "NativeDeviceDescription";
        public static readonly string PREFIX_COMMON = "Common";
        /// <summary>
        /// Base IDs for the generated safety files. CreateDeviceInfo and CreateModuleInfo append
        /// "." and the adjusted submodule ID to them, and the FILEKEY constants below combine them
        /// with "Common.File." as the channel key.
        /// </summary>
        public static readonly string FILEID_SAFETYDESCRIPTION = "SafetyDescription";
        public static readonly string FILEID_SAFETYDESCRIPTION_CRC = "SafetyDescriptionCRC";

        /// <summary>
        /// Key string for SafetyDescription file key (Type of file channel)
        /// </summary>
        public static readonly string FILEKEY_COMMON_SAFETY = PREFIX_COMMON + ".File." + FILEID_SAFETYDESCRIPTION;

        /// <summary>
        /// Key string for SafetyDescription-CRC file key (Type of file channel)
        /// </summary>
        public static readonly string FILEKEY_COMMON_SAFETY_CRC = PREFIX_COMMON + ".File." + FILEID_SAFETYDESCRIPTION_CRC;

        /// <summary>
        /// Filename suffix for *.cfg-7 CRC code file
        /// </summary>
        private static readonly string CRCFILE_SUFFIX = ".crc";

        #endregion
        #region DeviceObject member field

        /// <summary>
        /// Instanz der DeviceBuilder Factory
        /// </summary>
        private DeviceBuilder deviceBuilder;

        #endregion
        #region ISO15745Profile member field

        /// <summary>
        /// GSDML-Datensatz 
        /// </summary>
        private ISO15745Profile _source;

		#endregion

        #region Private member field for interface names
        /// <summary>
        /// Maps a DAP ID to, for each useable module target of that DAP, the connector interface
        /// names of the slot groups that allow it. It is filled by GetConnectorSlotGroups, read by
        /// GetConnectorInterfacesForModule and cleared in Init for every DAP.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<string>>> _interfaceNamesForModules = new Dictionary<string, Dictionary<string, List<string>>>();
        #endregion

	}
}
