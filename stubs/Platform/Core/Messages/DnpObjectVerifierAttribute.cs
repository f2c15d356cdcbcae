// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
    public class DnpObjectVerifierAttribute
    {
        public virtual bool Verifier(object deviceBinding) { throw new NotImplementedException(); }

        public bool IsDeniedSave { get; set; }

        public Severity Severity { get; set; }

        public string ShortMessage { get; set; }

        public string FullMessage { get; set; }

        public IDataTypes DataTypes { get; set; }

        public void AddConstraint(string tYPE_STRING_REAL, int[] arg1)
        {
            throw new NotImplementedException();
        }
    }
}
