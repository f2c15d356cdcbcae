// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class BoxTreeOperand
    {
        public BoxTreeOperand()
        {
        }
        public INWLItem Operand { get; set; }
    }
}
