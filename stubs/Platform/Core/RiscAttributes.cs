// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class RiscAttributes
    {
        public RiscAttributes()
        {
        }
        public IRegister Register { get; set; }

        public string Label { get; set; }

        public bool JumpIfFalse { get; set; }

        public bool OptimizeJump { get; set; }
    }
}
