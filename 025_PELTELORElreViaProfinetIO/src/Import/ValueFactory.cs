/*
 * Fills the struct values of modules, submodules, record data and F-parameter records through the
 * builder handed to the constructor. Each Create method asks the builder for a value of a named
 * type, sets its elements by name from GSD data and returns the finished IBuilderValueType. The
 * element names must match the members that the type declares.
 */
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    /// <summary>
    /// Creates the values of the module, submodule and record data parameters that the device
    /// builders add (the members of the struct types that <see cref="TypeFactory"/> and
    /// <see cref="Types"/> declare).
    /// </summary>
    internal class ValueFactory
    {
        /// <summary>
        /// CreateValue casts this to IBuilder, so the object passed in must implement that
        /// interface too, or the cast throws.
        /// </summary>
        private IBuilder2 builder;

        public ValueFactory(IBuilder2 builder)
        {
            this.builder = builder;
        }

        private ValueBuilderHelper CreateValue(string typeName)
        {
            return new ValueBuilderHelper(((IBuilder)builder).CreateValueType(typeName));
        }

        public IBuilderValueType CreateModuleValue(string tModuleParameter, uint identNr, ushort firstSlot, int submoduleCount)
        {
            ValueBuilderHelper value = CreateValue(tModuleParameter);
            value.AddElementValue("ModuleIdentNumber", identNr);
            value.AddElementValue("SlotNumber", firstSlot);
            value.AddElementValue("NumberOfSubModules", submoduleCount);
            return value.BuilderValueType;
        }

        /// <summary>
        /// Uses the standard module type with slot 0. For example, CreateModuleValue(ident, 3) sets
        /// ModuleIdentNumber to ident, SlotNumber to 0 and NumberOfSubModules to 3.
        /// </summary>
        public IBuilderValueType CreateModuleValue(uint identNr, int submoduleCount)
        {
            return CreateModuleValue(Types.TModuleParameter, identNr, 0, submoduleCount);
        }

        public IBuilderValueType CreateSubmoduleValue(string typeName, GsdSubmodule gsdSubmodule)
        {
            ValueBuilderHelper value = CreateValue(typeName);
            value.AddElementValue("SubmoduleIdentNumber", gsdSubmodule.identNr);
            // A subslot number of 0 sets no SubslotNumber element, leaving it at whatever the type
            // gives it.
            if (gsdSubmodule.subslotNumber != 0)
                value.AddElementValue("SubslotNumber", gsdSubmodule.subslotNumber);
            value.AddElementValue("API", gsdSubmodule.api);
            // The flag is written as the text TRUE or FALSE.
            value.AddElementValue("ProfisafeSupported", gsdSubmodule.PROFIsafeSupported ? "TRUE" : "FALSE");
            // Stores only the number of record data entries, not the entries themselves.
            value.AddElementValue("NumberOfRecordData", gsdSubmodule.recordData.Count);
            value.AddElementValue("SubmoduleProperties", gsdSubmodule.submoduleprop);
            value.AddElementValue("IOPS_Length", gsdSubmodule.uiIOPS);
            value.AddElementValue("IOCS_Length", gsdSubmodule.uiIOCS);
            return value.BuilderValueType;
        }

        public IBuilderValueType CreateRecordDataValue(GsdRecordData gsdRecordData)
        {
            // The type name carries the data length, so records of different lengths use different
            // types: a length of 8 appends 8 to Types.TParameterRecordData.
            ValueBuilderHelper value = CreateValue(Types.TParameterRecordData + gsdRecordData.length);
            value.AddElementValue("Index", gsdRecordData.index);
            value.AddElementValue("TransferSequence", gsdRecordData.transferSequence);
            value.AddElementValue("Length", gsdRecordData.length);
            // The data goes straight to the underlying value as the IEC hex array text from
            // FormatUtil, bypassing the helper.
            value.BuilderValueType.AddElementValue("RecordData", FormatUtil.CreateIECArrayHex(gsdRecordData.data));
            return value.BuilderValueType;
        }

        public IBuilderValueType CreateFParameter(GsdFRecordData fRecordData)
        {
            ValueBuilderHelper value = CreateValue(Types.TF_ParameterRecordData);
            value.AddElementValue("FParamDescCRC", fRecordData.f_ParamDescCRC);
            value.AddElementValue("Index", fRecordData.index);
            value.AddElementValue("TransferSequence", fRecordData.transferSequence);
            value.BuilderValueType.AddElementValue("FParameter", FormatUtil.CreateIECArrayHex(fRecordData.data));
            return value.BuilderValueType;
        }
    }
}
