// Stand-in for the platform's relocation of a direct call: the word holds the address of the called POU.
namespace PELTELOR.ElreVia.Core
{
    public class DirectCallRelocation : Relocation, IDirectCallRelocation
    {
        public DirectCallRelocation(int iArea, int nOffset, int nSignatureId)
            : base(iArea, nOffset, nSignatureId)
        {
        }

        internal override Relocation Copy()
        {
            return new DirectCallRelocation(Area, Offset, SignatureId);
        }
    }
}
