// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class AttributesX86
    {
        public AttributesX86()
        {
        }
        public object Reg { get; set; }

        public bool JumpIfFalse { get; set; }

        public string Label { get; set; }

        public bool OptimizeJump { get; set; }

        public AccessModeFlags OverwriteAM { get; set; }

        public object Cond { get; set; }
    }
}
