// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ILStatement
    {
        public ILStatement()
        {
        }
        public object PostFix { get; set; }

        public IOperand Operand { get; set; }

        public object PreFix { get; set; }

        public string Operator { get; set; }
    }
}
