// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FrontEnd
    {
        public static void CodeStringCompare(PELTELOR.ElreVia.Core.LanguageModel.Operator op, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, PELTELOR.ElreVia.Core.IRegister reg1, PELTELOR.ElreVia.Core.IRegister reg2, ref PELTELOR.ElreVia.Core.IRegister regDest)
        {
            throw new System.NotImplementedException();
        }

        public static void CodeMinMax(PELTELOR.ElreVia.Core.LanguageModel.Operator op, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, PELTELOR.ElreVia.Core.IRegister reg1, PELTELOR.ElreVia.Core.IRegister reg2)
        {
            throw new System.NotImplementedException();
        }

        public static void CodeStringCopy(PELTELOR.ElreVia.Core.IRegister regSrc, PELTELOR.ElreVia.Core.IRegister regDest, uint uiSize, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc)
        {
            throw new System.NotImplementedException();
        }

        public static void CodeMemcopy(PELTELOR.ElreVia.Core.IRegister regSrc, PELTELOR.ElreVia.Core.IRegister regDest, uint count)
        {
            throw new System.NotImplementedException();
        }
    }
}
