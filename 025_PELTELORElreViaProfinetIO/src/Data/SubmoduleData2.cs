/*
 * Reads, saves and rewires PROFINET submodule configuration kept in the host parameter set under
 * numeric ids that ParamIDFactory builds from a one-based submodule number and a channel or record
 * index. ReadSubmodules builds Submodule objects with their records, input and output channel
 * descriptions and optional IOPS channels at index 0x800. SaveSubmodules writes record counts and
 * bytes back under the same ids. CreateIOMappings carries mappings captured in the legacy layout
 * (IOParameterMapping) over to these ids. The UpdateIOXS overloads add or remove the 0x800 IOPS
 * parameters to match a switch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Composer;
using IIoMapping = PELTELOR.ElreVia.DeviceObject.IIoMapping;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.IOxS;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    class SubModuleData2 : SubModuleData
    {
        #region overrides

        internal override List<Submodule> ReadSubmodules(IConnector con)
        {
            List<Submodule> submodules = new List<Submodule>();

            ParameterSetAdapter paramSetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);

            // Module type 84 is read as one submodule numbered 1 without consulting the module
            // struct; other types take subModuleCount from the module struct and read submodules 1
            // through that count.
            if (con.ModuleType == 84)
            {
                Submodule submodule = ReadSubmodule(con, 1);
                submodules.Add(submodule);
            }
            else
            {
                StructParameter moduleStruct = paramSetAdapter.ReadStruct(Parameters.ModuleParameters.Id);
                Module module = ModuleData.ReadModuleStruct(moduleStruct);

                for (int subModuleNr = 1; subModuleNr <= module.subModuleCount; subModuleNr++)
                {
                    // ReadSubmodule returns null when a config struct is missing, and that null is
                    // still added to the list.
                    Submodule sm = ReadSubmodule(con, subModuleNr);
                    submodules.Add(sm);
                }
            }

            return submodules;
        }

        /// <summary>
        /// Builds one submodule from its config struct, or returns null if that struct does not
        /// exist. Record structs are read for indices 0 up to recordDataCount minus 1, as filled in
        /// by ReadSubmoduleStruct. The name then comes from the config parameter's visible name and
        /// the number from the argument.
        /// </summary>
        internal Submodule ReadSubmodule(IConnector con, int subModuleNr)
        {
            IParameterSet ps = con.HostParameterSet;
            ParameterSetAdapter paramSetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);

            int smConfigId = ParamIDFactory.CreateSubmoduleConfigID(subModuleNr);
            StructParameter smConfigStruct = paramSetAdapter.ReadStruct(smConfigId);

            if (smConfigStruct.Exists)
            {
                Submodule submodule = ReadSubmoduleStruct(smConfigStruct);

                for (int recIdx = 0; recIdx < submodule.recordDataCount; recIdx++)
                {
                    int id = ParamIDFactory.CreateRecordDataID(subModuleNr, recIdx);
                    StructParameter recStruct = paramSetAdapter.ReadStruct(id);
                    RecordData rec = SubModuleData.ReadRecordDataStruct(recStruct);
                    submodule.recordData.Add(rec);
                }

                submodule.submoduleName = smConfigStruct.Parameter.VisibleName;
                submodule.submoduleNr = subModuleNr;

                // Channels are read from index 0 upward, and the scan stops at the first missing
                // id, so channels after a gap are not collected; 0xFFF caps the scan.
                for (int i = 0; i <= 0xFFF; ++i)
                {
                    int inputParamID = ParamIDFactory.CreateInputID(subModuleNr, i);
                    IParameter dataElement = ps.GetParameter(inputParamID);

                    if (dataElement == null)
                        break;

                    ParamChannelInfo channelInfo = CreateChannelInfo(dataElement);
                    submodule.inputInfos.Add(channelInfo);
                }

                for (int i = 0; i <= 0xFFF; ++i)
                {
                    int outputParamID = ParamIDFactory.CreateOutputID(subModuleNr, i);
                    IParameter dataElement = ps.GetParameter(outputParamID);

                    if (dataElement == null)
                        break;

                    ParamChannelInfo channelInfo = CreateChannelInfo(dataElement);
                    submodule.outputInfos.Add(channelInfo);
                }

                // create input PS mapping
                int inputID = ParamIDFactory.CreateInputID(subModuleNr, 0x800);
                // The IOPS parameter lives at channel index 0x800 and is read on its own; it is
                // kept in inputPS rather than in the channel list.
                IParameter inputParam = ps.GetParameter(inputID);

                if (inputParam != null)
                {
                    ChannelInfo channelInfo = CreateChannelInfo(inputParam);
                    submodule.inputPS = channelInfo;
                }

                // create output PS mapping
                int outputId = ParamIDFactory.CreateOutputID(subModuleNr, 0x800);
                IParameter outputParam = ps.GetParameter(outputId);

                if (outputParam != null)
                {
                    ChannelInfo channelInfo = CreateChannelInfo(outputParam);
                    submodule.outputPS = channelInfo;
                }
                return submodule;
            }
            return null;
        }

        /// <summary>
        /// Adds the parameter id and access right on top of the fields filled in by
        /// InitChannelInfo. The parameter is expected to implement IDataElement2, because
        /// InitChannelInfo reads its members directly.
        /// </summary>
        private ParamChannelInfo CreateChannelInfo(IParameter parameter)
        {
            ParamChannelInfo paramChannel = new ParamChannelInfo();
            paramChannel.paramID = (int)parameter.Id;
            paramChannel.accessRight = parameter.GetAccessRight(false);
            IDataElement2 dataElement = parameter as IDataElement2;
            InitChannelInfo(paramChannel, dataElement);
            return paramChannel;
        }

        /// <summary>
        /// Copies display and mapping data and recurses into sub-elements, building a tree of
        /// ChannelInfo. type keeps its prior value when there is no base type, and null
        /// sub-elements are skipped.
        /// </summary>
        private void InitChannelInfo(ChannelInfo info, IDataElement2 dataElement)
        {
            info.name = dataElement.VisibleName;
            info.desc = dataElement.Description;

            if (dataElement.HasBaseType)
            {
                info.type = dataElement.BaseType;
            }

            info.mapping = dataElement.IoMapping;
            info.posId = dataElement.EditorPositionId;

            if (dataElement.HasSubElements)
            {
                foreach (IDataElement subElement in dataElement.SubElements)
                {
                    if (subElement != null)
                    {
                        // Sub-elements go through the IDataElement2 overload, so they carry no
                        // parameter id or access right.
                        ChannelInfo subInfo = CreateChannelInfo(subElement as IDataElement2);
                        info.subChannels.Add(subInfo);
                    }
                }
            }
        }

        private ChannelInfo CreateChannelInfo(IDataElement2 dataElement)
        {
            ChannelInfo info = new ChannelInfo();
            InitChannelInfo(info, dataElement);
            return info;
        }

        /// <summary>
        /// Writes record data back under the ids ReadSubmodule reads, numbering list entries from
        /// 1. NumberOfRecordData is set before the records themselves; for example, two records
        /// write the count 2 and then record ids for indices 0 and 1.
        /// </summary>
        internal override void SaveSubmodules(IConnector con, List<Submodule> submodules)
        {
            ParameterSetAdapter paramSetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            int smNr = 1;

            foreach (Submodule submodule in submodules)
            {
                int smConfigId = ParamIDFactory.CreateSubmoduleConfigID(smNr);
                StructParameter smConfigStruct = paramSetAdapter.ReadStruct(smConfigId);

                smConfigStruct.Write("NumberOfRecordData", submodule.recordData.Count);

                int recIdx = 0;
                foreach (RecordData rec in submodule.recordData)
                {
                    int id = ParamIDFactory.CreateRecordDataID(smNr, recIdx);
                    StructParameter recStruct = paramSetAdapter.ReadStruct(id);
                    recStruct.Write("RecordData", FormatUtil.CreateIECArrayHex(rec.data));
                    recIdx++;
                }

                smNr++;
            }
        }

        /// <summary>
        /// Applies mappings captured in the legacy layout to the parameters of the current layout,
        /// one submodule at a time in list order, starting at number 1. With structuredIO the work
        /// goes to Config.UpdateProfinetIO.UpdateIOMapping. Otherwise each stored index is turned
        /// back into a zero-based channel, and mappings whose target parameter is missing are
        /// skipped.
        /// </summary>
        internal void CreateIOMappings(IConnector moduleCon, List<Submodule> submodules, bool structuredIO)
        {
            int smNr = 1;

            foreach (Submodule submodule in submodules)
            {
                IDeviceObject mp = moduleCon.GetDeviceObject();

                if (structuredIO)
                {
                    Config.UpdateProfinetIO.UpdateIOMapping(moduleCon, smNr, submodule);
                }
                else
                {
                    foreach (IOParameterMapping im in submodule.inputs)
                    {
                        // Legacy input ids start at 1, so index 1 maps to channel 0.
                        int id = ParamIDFactory.CreateInputID(smNr, im.index - 1);
                        IParameter input = moduleCon.HostParameterSet.GetParameter(id);

                        if (input != null)
                        {
                            ApplyIOMapping(input, im);
                            ApplySubElementIOMappings(input, im);
                        }
                    }

                    foreach (IOParameterMapping im in submodule.outputs)
                    {
                        // Legacy output ids start at 65537 (0x10001), so index 65538 maps to
                        // channel 1.
                        int id = ParamIDFactory.CreateOutputID(smNr, im.index - 0x10001);
                        IParameter output = moduleCon.HostParameterSet.GetParameter(id);

                        if (output != null)
                        {
                            ApplyIOMapping(output, im);
                            ApplySubElementIOMappings(output, im);
                        }
                    }
                }

                smNr++;
            }
        }

        /// <summary>
        /// Sub-elements are matched by Identifier; any without a stored mapping keep their current
        /// settings, as do all of them when the parameter has no sub-elements.
        /// </summary>
        internal static void ApplySubElementIOMappings(IDataElement param, IOParameterMapping ioMapping)
        {
            if (param.HasSubElements)
            {
                foreach (IDataElement subElement in param.SubElements)
                {
                    IOParameterMapping ioMappingSubElement = null;

                    if (ioMapping.subElementMappings.TryGetValue(subElement.Identifier, out ioMappingSubElement))
                    {
                        ApplyIOMapping(subElement, ioMappingSubElement);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the automatic-address flag first. With automatic addressing only the first
        /// variable mapping is transferred: it overwrites the target's first entry, or is added
        /// when the target has none. An empty source list leaves the target's variables alone.
        /// Without automatic addressing only the IEC address is copied.
        /// </summary>
        internal static void ApplyIOMapping(IDataElement dataElement, IOParameterMapping ioMapping)
        {
            IIoMapping im = ioMapping.mapping;

            dataElement.IoMapping.AutomaticIecAddress = im.AutomaticIecAddress;

            if (im.AutomaticIecAddress)
            {
                if (im.VariableMappings.Count > 0)
                {
                    if (dataElement.IoMapping.VariableMappings.Count > 0)
                    {
                        dataElement.IoMapping.VariableMappings[0].CreateVariable = im.VariableMappings[0].CreateVariable;
                        dataElement.IoMapping.VariableMappings[0].Variable = im.VariableMappings[0].Variable;
                    }
                    else
                    {
                        dataElement.IoMapping.VariableMappings.AddMapping(im.VariableMappings[0].Variable, im.VariableMappings[0].CreateVariable);
                    }
                }
            }
            else
            {
                dataElement.IoMapping.IecAddress = im.IecAddress;
            }
        }

        /// <summary>
        /// Writes slotNumber into the SubslotNumber field of the config struct for submodule 1 on
        /// the given connector; nothing is written when that struct does not exist.
        /// </summary>
        internal static void UpdateSubslotNumber(IConnector submoduleCon, int slotNumber)
        {
            ParameterSetAdapter paramSetAdapter = new ParameterSetAdapter(submoduleCon.HostParameterSet as IParameterSet2);
            int id = ParamIDFactory.CreateSubmoduleConfigID(1);
            StructParameter smStruct = paramSetAdapter.ReadStruct(id);

            if (smStruct.Exists)
            {
                smStruct.Write("SubslotNumber", slotNumber);
            }

        }

        /// <summary>
        /// Adds or removes the IOPS parameters for every submodule, numbering them from 1 by list
        /// position. Inputs and outputs are detected by whether channel 0 exists. When enabling,
        /// the input IOPS is created if the submodule has inputs or no I/O at all, and the output
        /// IOPS only if it has outputs; parameters already present are left as they are. When
        /// disabling, both are removed if present.
        /// </summary>
        internal static void UpdateIOXS(IConnector submoduleCon, List<Submodule> submodules, bool enablePS)
        {
            for (int smNr = 0; smNr < submodules.Count; ++smNr)
            {
                IParameterSet ps = submoduleCon.HostParameterSet;
                int inputId = ParamIDFactory.CreateInputID(smNr + 1, 0);
                bool hasInputs = ps.GetParameter(inputId) != null;
                int outputId = ParamIDFactory.CreateOutputID(smNr + 1, 0);
                bool hasOutputs = ps.GetParameter(outputId) != null;
                int inputPSId = ParamIDFactory.CreateInputID(smNr + 1, 0x800);
                IParameter inputPSParam = ps.GetParameter(inputPSId);
                int outputPSId = ParamIDFactory.CreateOutputID(smNr + 1, 0x800);
                IParameter outputPSParam = ps.GetParameter(outputPSId);


                if (enablePS)
                {
                    // True for inputs or for no I/O at all: an output-only submodule gets no input
                    // IOPS, while one with neither inputs nor outputs does get one.
                    if (hasInputs || !(hasInputs | hasOutputs))
                    {
                        if (inputPSParam == null)
                        {
                            ps.AddParameter(inputPSId, "IOPS inputs", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Input, "std:BYTE");
                        }
                    }
                    if (hasOutputs)
                    {
                        if (outputPSParam == null)
                        {
                            ps.AddParameter(outputPSId, "IOPS outputs", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Output, "std:BYTE");
                        }
                    }
                }
                else
                {
                    if (inputPSParam != null)
                    {
                        ps.RemoveParameter(inputPSId);
                    }

                    if (outputPSParam != null)
                    {
                        ps.RemoveParameter(outputPSId);
                    }
                }
            }
        }

        /// <summary>
        /// Switches a single IOPS parameter, chosen by ioxsType, for the submodule's own number.
        /// The presence rules of the list overload gate both adding and removing. An input IOPS is
        /// only touched when the submodule has inputs or no I/O, and an output IOPS only when it
        /// has outputs.
        /// </summary>
        internal static void UpdateIOXS(IConnector submoduleCon, Submodule submodule, IOxSNode.IOxSType ioxsType, bool active)
        {
            IParameterSet ps = submoduleCon.HostParameterSet;
            int smNr = submodule.submoduleNr;
            int inputId = ParamIDFactory.CreateInputID(smNr, 0);
            bool hasInputs = ps.GetParameter(inputId) != null;
            int outputId = ParamIDFactory.CreateOutputID(smNr, 0);
            bool hasOutputs = ps.GetParameter(outputId) != null;
            int inputPSId = ParamIDFactory.CreateInputID(smNr, 0x800);
            IParameter inputPSParam = ps.GetParameter(inputPSId);
            int outputPSId = ParamIDFactory.CreateOutputID(smNr, 0x800);
            IParameter outputPSParam = ps.GetParameter(outputPSId);


            if (hasInputs || !(hasInputs | hasOutputs))
            {
                if (ioxsType == IOxSNode.IOxSType.InputPS)
                {
                    if (active && (inputPSParam == null))
                    {
                        ps.AddParameter(inputPSId, "IOPS inputs", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Input, "std:BYTE");
                    }
                    else if (!active && inputPSParam != null)
                    {
                        ps.RemoveParameter(inputPSId);
                    }
                }
            }

            if (hasOutputs && ioxsType == IOxSNode.IOxSType.OutputPS)
            {
                if (active && outputPSParam == null)
                {
                    ps.AddParameter(outputPSId, "IOPS outputs", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Output, "std:BYTE");
                }
                else if (!active && outputPSParam != null)
                {
                    ps.RemoveParameter(outputPSId);
                }
            }

        }

        #endregion

    }

    /// <summary>
    /// Mapping captured from one parameter. index holds the legacy absolute id for top-level
    /// entries and the sub-element position for entries in subElementMappings.
    /// </summary>
    class IOParameterMapping
    {
        internal int index;
        internal IIoMapping mapping;
        internal Dictionary<string, IOParameterMapping> subElementMappings = new Dictionary<string, IOParameterMapping>();
    }
}
