// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ICodeAdapter2 : ICodeAdapter
    {
        object CurrentPOU { get; }

        void SetCGAttributes(IExprement expr, object attr);

        object GetCGAttributes(IExprement expr);

        bool IsSigned(TypeClass tc);

        string MakeUniqueLabel(string arg0);

        int GetTypeSize(TypeClass tc);

        bool IsLType(TypeClass tcOperator);

        bool IsScalar(TypeClass tcTo);

        bool IsReal(TypeClass tcTo);

        bool IsLInteger(TypeClass tcTo);

        Operator NegateCondition(Operator op);

        bool IsString(TypeClass tc);

        bool AddError(string stError);

        IBreakpoint SetBreakpoint(IExprement expr, int arg1, int arg2);
    }
}
