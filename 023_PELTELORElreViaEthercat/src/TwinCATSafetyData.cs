/*
 * Holds one index, subindex and byte payload as plain fields.
 */
namespace PELTELOR.ElreVia.Ethercat {
    internal class TwinCATSafetyData {
        public ushort usIndex;
        public byte bySubIndex;
        public byte[] byData;
    }
}
