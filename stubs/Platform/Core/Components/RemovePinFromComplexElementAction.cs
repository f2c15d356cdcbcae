// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class RemovePinFromComplexElementAction
    {
        public RemovePinFromComplexElementAction(object host, long elementId, int nInput, bool input)
        {
        }
    }
}
