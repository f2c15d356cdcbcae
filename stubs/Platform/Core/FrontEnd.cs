// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>
    /// Every method of this stub throws NotImplementedException; the platform's front end generates
    /// its code without throwing.
    /// </summary>
    public class FrontEnd
    {
        public static void CodeStringCompare(Operator op, TypeClass tc, IRegister reg1, IRegister reg2, ref IRegister regDest)
        {
            throw new NotImplementedException();
        }

        public static void CodeMinMax(Operator op, TypeClass tc, IRegister reg1, IRegister reg2)
        {
            throw new NotImplementedException();
        }

        public static void CodeStringCopy(IRegister regSrc, IRegister regDest, uint uiSize, TypeClass tc)
        {
            throw new NotImplementedException();
        }

        public static void CodeMemcopy(IRegister regSrc, IRegister regDest, uint count)
        {
            throw new NotImplementedException();
        }
    }
}
