// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ComplexInputSignatureColletor
    {
        public static PELTELOR.ElreVia.Core.VisualElementInputSignatureWrapper[] GetAvailableInputs()
        {
            throw new System.NotImplementedException();
        }
    }
}
