// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class ExpressionAttribures : AttributesX86
    {
        public ExpressionAttribures()
        {
        }
        public IRegister RegSwitch { get; set; }

        public string Label { get; set; }

        public AccessModeFlags OverwriteAM { get; set; }

        public bool RValueOnly { get; set; }
    }
}
