// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICodeAdapter
    {
        IDataManager DataManager { get; }

        IExprement CurrentExpression { get; }

        ICompiledPOU CurrentPOU { get; }

        bool IsSigned(TypeClass opType);

        bool IsReal(TypeClass opType);

        string MakeUniqueLabel(string stUntilKey);

        string GetOperatorText(Operator cond);

        bool IsScalar(TypeClass type);

        void Generate(object expCallTarget);

        bool IsLInteger(TypeClass typeOp);

        int GetTypeSize(TypeClass typeOp);

        bool IsLType(TypeClass tc);

        bool AddError(string stError);

        IJumpTable[] MakeJumpTables(ICaseStatement casest, int arg1);

        ISignature FindSignature(object signatureId);

        int GetInstancePtrOffset(ISignature signature);

        Operator NegateCondition(Operator opJump);

        bool IsComparison(Operator op);

        bool IsCommutative(object code);

        bool IsString(TypeClass tc);
    }
}
