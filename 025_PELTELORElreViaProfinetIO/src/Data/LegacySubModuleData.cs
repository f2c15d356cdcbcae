/*
 * Reads and writes submodule data kept in an older layout. Here each submodule is a struct named
 * "VirtualSubmodule" plus a zero-based number inside the module parameter struct, and each of its
 * records is a nested "RecordDataItem" struct. ReadSubmodules walks those names upward until one
 * is missing, collects the records, then scans the host parameter set for I/O parameters.
 * CreateMappingInfo turns each of those parameters into an IOParameterMapping. SaveSubmodules
 * walks the same names in list order, so the list must match the stored numbering, and it writes
 * back only the record bytes.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.IOxS;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    class LegacySubModuleData : SubModuleData
    {
        internal override List<Submodule> ReadSubmodules(IConnector con)
        {
            List<Submodule> submodules = new List<Submodule>();

            ParameterSetAdapter paramSetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            StructParameter moduleStruct = paramSetAdapter.ReadStruct(Parameters.ModuleParameters.Id);
            Module module = ModuleData.ReadModuleStruct(moduleStruct);

            // Numbering starts at 0 and has no upper bound; the first missing struct ends the
            // scan, so a gap hides every later submodule.
            for (int smNr = 0; ; ++smNr)
            {
                StructParameter smStruct = moduleStruct.ReadStruct("VirtualSubmodule" + smNr);
                if (!smStruct.Exists)
                    break;

                Submodule submodule = ReadSubmoduleStruct(smStruct);
                submodules.Add(submodule);

                // Read RecordDataItems
                for (int idx = 0; ; ++idx)
                {
                    // Records follow the same rule: RecordDataItem0, RecordDataItem1 and so on
                    // until the first one that does not exist.
                    StructParameter recStruct = smStruct.ReadStruct("RecordDataItem" + idx);

                    if (!recStruct.Exists)
                        break;

                    RecordData rec = SubModuleData.ReadRecordDataStruct(recStruct);
                    submodule.recordData.Add(rec);
                }

                IParameterSet ps = con.HostParameterSet;

                // Inputs sit at parameter ids 1 to 65536 and outputs at 65537 to 131072, and each
                // scan stops at the first id with no parameter. The stored index is this absolute
                // id, which SubModuleData2.CreateIOMappings turns back into a zero-based channel.
                for (int inputIdx = 1; inputIdx <= 65536; ++inputIdx)
                {
                    IParameter input = ps.GetParameter(inputIdx);

                    if (input == null)
                        break;

                    IOParameterMapping im = CreateMappingInfo(inputIdx, input);
                    submodule.inputs.Add(im);
                }

                for (int outputIdx = 65537; outputIdx <= 131072; ++outputIdx)
                {
                    IParameter output = ps.GetParameter(outputIdx);

                    if (output == null)
                        break;

                    IOParameterMapping im = CreateMappingInfo(outputIdx, output);
                    submodule.outputs.Add(im);
                }
            }

            return submodules;
        }

        /// <summary>
        /// Captures a parameter's I/O mapping together with those of its sub-elements. Only
        /// sub-elements with at least one variable mapping are kept, keyed by Identifier, so a
        /// repeated Identifier keeps the last one. Their index is the position among all
        /// sub-elements, skipped ones included; for example a mapped third sub-element gets index
        /// 2.
        /// </summary>
        internal static IOParameterMapping CreateMappingInfo(int index, IParameter input)
        {
            IOParameterMapping im = new IOParameterMapping();
            im.index = index;
            im.mapping = input.IoMapping;

            if (input.HasSubElements)
            {
                int subElIdx = 0;

                foreach (IDataElement subEl in input.SubElements)
                {
                    if (subEl.IoMapping.VariableMappings.Count > 0)
                    {
                        IOParameterMapping imSub = new IOParameterMapping();
                        imSub.index = subElIdx;
                        imSub.mapping = subEl.IoMapping;

                        im.subElementMappings[subEl.Identifier] = imSub;
                    }

                    ++subElIdx;
                }
            }
            return im;
        }

        /// <summary>
        /// The first list entry goes to VirtualSubmodule0, the second to VirtualSubmodule1, and so
        /// on. Only the RecordData field is written, as an IEC hex array. Other submodule fields
        /// are left as they are, and so are stored structs beyond the list's length.
        /// </summary>
        internal override void SaveSubmodules(IConnector con, List<Submodule> submodules)
        {
            ParameterSetAdapter paramSetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            StructParameter moduleStruct = paramSetAdapter.ReadStruct(Parameters.ModuleParameters.Id);

            int smNr = 0;

            foreach (Submodule submodule in submodules)
            {
                string smStructName = "VirtualSubmodule" + smNr;
                StructParameter smStruct = moduleStruct.ReadStruct(smStructName);
                int idx = 0;

                foreach (RecordData rec in submodule.recordData)
                {
                    string recStructName = "RecordDataItem" + idx;
                    StructParameter recStruct = smStruct.ReadStruct(recStructName);
                    recStruct.Write("RecordData", FormatUtil.CreateIECArrayHex(rec.data));
                    ++idx;
                }

                ++smNr;
            }
        }
    }
}
