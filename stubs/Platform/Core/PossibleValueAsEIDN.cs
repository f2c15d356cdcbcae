// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class PossibleValueAsEIDN
    {
        public PossibleValueAsEIDN()
        {
        }
        public object eidn { get; set; }

        public bool bInstanceNeeded { get; set; }
    }
}
