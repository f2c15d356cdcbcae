// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICodeAdapter2 : PELTELOR.ElreVia.Core.LanguageModel.ICodeAdapter
    {
        object CurrentPOU { get; }

        void SetCGAttributes(PELTELOR.ElreVia.Core.LanguageModel.IExprement expr, object attr);

        object GetCGAttributes(PELTELOR.ElreVia.Core.LanguageModel.IExprement expr);

        bool IsSigned(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc);

        string MakeUniqueLabel(string arg0);

        int GetTypeSize(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc);

        bool IsLType(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tcOperator);

        bool IsScalar(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tcTo);

        bool IsReal(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tcTo);

        bool IsLInteger(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tcTo);

        PELTELOR.ElreVia.Core.LanguageModel.Operator NegateCondition(PELTELOR.ElreVia.Core.LanguageModel.Operator op);

        bool IsString(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc);

        bool AddError(string stError);

        PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint SetBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.IExprement expr, int arg1, int arg2);
    }
}
