// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRiscFrontEnd
    {
        void CodeLIntegerCompare(PELTELOR.ElreVia.Core.LanguageModel.Operator op, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, PELTELOR.ElreVia.Core.IRegister reg1, PELTELOR.ElreVia.Core.IRegister reg2, ref PELTELOR.ElreVia.Core.IRegister regDest);

        void CodeMinMax(PELTELOR.ElreVia.Core.LanguageModel.Operator op, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, PELTELOR.ElreVia.Core.IRegister reg1, PELTELOR.ElreVia.Core.IRegister reg2);

        void CodeStringCompare(PELTELOR.ElreVia.Core.LanguageModel.Operator op, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, PELTELOR.ElreVia.Core.IRegister reg1, PELTELOR.ElreVia.Core.IRegister reg2, ref PELTELOR.ElreVia.Core.IRegister regDest);

        PELTELOR.ElreVia.Core.LanguageModel.IRiscCompiledCode CreateDefaultCompiledCode();

        PELTELOR.ElreVia.Core.IRegisterManager CreateDefaultRegisterManager();
    }
}
