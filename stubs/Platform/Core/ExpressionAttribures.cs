// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ExpressionAttribures : PELTELOR.ElreVia.Core.AttributesX86
    {
        public ExpressionAttribures()
        {
        }
        public PELTELOR.ElreVia.Core.IRegister RegSwitch { get; set; }

        public string Label { get; set; }

        public PELTELOR.ElreVia.Core.AccessModeFlags OverwriteAM { get; set; }

        public bool RValueOnly { get; set; }
    }
}
