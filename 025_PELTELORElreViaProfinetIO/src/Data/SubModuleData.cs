/*
 * Reads a module connector's submodule data in one of two parameter layouts. SubModuleDataFactory
 * looks at the connector's module parameter struct and picks LegacySubModuleData when that struct
 * has a VirtualSubmodule0 member, else SubModuleData2. The chosen reader's ReadSubmodules and
 * SaveSubmodules then work on the connector. Both readers can use the shared helpers, which turn a
 * submodule struct into a Submodule and a record data struct into a RecordData.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// Reads and saves the submodules of a module connector; the layouts differ
    /// (<see cref="LegacySubModuleData"/>, <see cref="SubModuleData2"/>).
    /// </summary>
    abstract class SubModuleData
    {
        internal abstract List<Submodule> ReadSubmodules(IConnector con);

        internal abstract void SaveSubmodules(IConnector con, List<Submodule> submodules);

        /// <summary>Reads the members of a submodule struct (type TSubmodule).</summary>
        internal Submodule ReadSubmoduleStruct(StructParameter smStruct)
        {
            Submodule submodule = new Submodule();
            submodule.identNr = (uint)smStruct.ReadNumber<uint>("SubmoduleIdentNumber");
            submodule.subslotNumber = (ushort)smStruct.ReadNumber<ushort>("SubslotNumber");
            submodule.api = (uint)smStruct.ReadNumber<uint>("API");
            // This keeps only the count that the struct states. The recordData list of the new
            // Submodule stays empty here, and submoduleNr and submoduleName are not set.
            submodule.recordDataCount = (ushort)smStruct.ReadNumber<ushort>("NumberOfRecordData");
            return submodule;
        }

        /// <summary>Reads a record data struct (type TParameterRecordDataN).</summary>
        internal static RecordData ReadRecordDataStruct(StructParameter recStruct)
        {
            // isMappedLogical is not read, so it stays false here.
            RecordData rec = new RecordData();
            rec.index = (ushort)recStruct.ReadNumber<ushort>("Index");
            rec.transferSequence = (ushort)recStruct.ReadNumber<ushort>("TransferSequence");
            rec.data = (byte[])recStruct.ReadArray<byte>("RecordData");
            // The length comes from the bytes actually read, not from a struct member. For
            // example, 12 bytes give length 12, and no array gives 0.
            rec.length = rec.data != null ? (uint)rec.data.Length : 0;
            return rec;
        }
    }

    /// <summary>Chooses the reader of a module connector's submodule layout.</summary>
    static class SubModuleDataFactory
    {
        internal static SubModuleData CreateInstance(IConnector con)
        {
            ParameterSetAdapter ps = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            StructParameter moduleStruct = ps.ReadStruct(Parameters.ModuleParameters.Id);
            // The legacy layout needs both the module struct and its VirtualSubmodule0 member. A
            // connector without the module struct gets SubModuleData2.
            if (moduleStruct.Exists && moduleStruct.ReadStruct("VirtualSubmodule0").Exists)
                return new LegacySubModuleData();
            return new SubModuleData2();
        }
    }
}
