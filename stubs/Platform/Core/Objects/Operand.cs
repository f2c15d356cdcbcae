// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class Operand
    {
        public Operand()
        {
        }
        public string OperandExpr { get; set; }

        public bool Boolean { get; set; }

        public string Type { get; set; }
        public string Comment { get; set; }

        public long Id { get; set; }
    }
}
