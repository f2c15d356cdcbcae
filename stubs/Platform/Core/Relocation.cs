// Stand-in for the platform's relocation: the code offset of a word that holds an address in a data area.
namespace PELTELOR.ElreVia.Core
{
    public class Relocation : IRelocation
    {
        public Relocation(int iArea, int nOffset, int nSignatureId)
        {
            Area = iArea;
            Offset = nOffset;
            SignatureId = nSignatureId;
        }

        public int Area { get; private set; }

        public int Offset { get; set; }

        /// <summary>The called POU of a call relocation, else -1.</summary>
        public int SignatureId { get; private set; }

        internal virtual Relocation Copy()
        {
            return new Relocation(Area, Offset, SignatureId);
        }
    }
}
