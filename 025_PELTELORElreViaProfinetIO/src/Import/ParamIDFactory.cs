/*
 * Builds parameter IDs as one int, with the submodule or subslot number in the upper 16 bits, a
 * type tag in bits 12–15 and an item number below it. GetSubmoduleNr and CheckIsRecordDataID read
 * those fields back from IDs made by the Create methods.
 */
namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    /// <summary>
    /// ParamID Factory to create specific ParamIDs
    /// </summary>
    class ParamIDFactory
    {
        private const int SubModulConfigID = 0x1000; //4096
        private const int RecordDataItemID = 0x2000; //8192
        private const int InputID = 0x3000; //12288
        private const int OutputID = 0x4000; //16384
        private const int dataTypeMask = 0xF000; //61440

        internal static int CreateSubmoduleConfigID(int submoduleNr)
        {
            return (submoduleNr << 16) + SubModulConfigID;
        }

        internal static int CreateSubmoduleDiagID(int submoduleNr)
        {
            return CreateSubmoduleConfigID(submoduleNr) + 1;
        }

        internal static int CreateRecordDataID(int subslotNr, int recordDataNr)
        {
            // The item number must stay below 0x1000 or it spills into the type tag; for example,
            // subslot 2 with record 5 gives 0x20000 + 0x2000 + 5 = 0x22005.
            return (subslotNr << 16) + RecordDataItemID + recordDataNr;
        }

        internal static bool CheckIsRecordDataID(long paramID)
        {
            // Only the low 32 bits of the long are tested.
            return (((int)paramID & dataTypeMask) == (int)RecordDataItemID);
        }

        internal static int CreateInputID(int subslotNr, int inputNr)
        {
            return (subslotNr << 16) + InputID + inputNr;
        }

        internal static int CreateOutputID(int subslotNr, int outputNr)
        {
            return (subslotNr << 16) + OutputID + outputNr;
        }

        internal static int CreateFParamRecordDataID(int submoduleNr)
        {
            return (CreateSubmoduleConfigID(submoduleNr) + 0x0010);
        }

        internal static int GetSubmoduleNr(int paramID)
        {
            // Masking after the shift drops sign extension, so 0x22005 yields 2.
            return ((paramID >> 16) & 0xFFFF);
        }

    }
}
