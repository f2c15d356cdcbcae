// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public class DnpObjectVerifierAttribute
    {
        public virtual bool Verifier(object deviceBinding) { throw new System.NotImplementedException(); }

        public bool IsDeniedSave { get; set; }

        public PELTELOR.ElreVia.Core.Messages.Severity Severity { get; set; }

        public string ShortMessage { get; set; }

        public string FullMessage { get; set; }

        public PELTELOR.ElreVia.Core.Messages.IDataTypes DataTypes { get; set; }

        public void AddConstraint(string tYPE_STRING_REAL, int[] arg1)
        {
            throw new System.NotImplementedException();
        }
    }
}
