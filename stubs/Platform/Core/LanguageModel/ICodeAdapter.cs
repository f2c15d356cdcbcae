// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICodeAdapter
    {
        PELTELOR.ElreVia.Core.IDataManager DataManager { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExprement CurrentExpression { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU CurrentPOU { get; }

        bool IsSigned(PELTELOR.ElreVia.Core.LanguageModel.TypeClass opType);

        bool IsReal(PELTELOR.ElreVia.Core.LanguageModel.TypeClass opType);

        string MakeUniqueLabel(string stUntilKey);

        string GetOperatorText(PELTELOR.ElreVia.Core.LanguageModel.Operator cond);

        bool IsScalar(PELTELOR.ElreVia.Core.LanguageModel.TypeClass type);

        void Generate(object expCallTarget);

        bool IsLInteger(PELTELOR.ElreVia.Core.LanguageModel.TypeClass typeOp);

        int GetTypeSize(PELTELOR.ElreVia.Core.LanguageModel.TypeClass typeOp);

        bool IsLType(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc);

        bool AddError(string stError);

        PELTELOR.ElreVia.Core.IJumpTable[] MakeJumpTables(PELTELOR.ElreVia.Core.LanguageModel.ICaseStatement casest, int arg1);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature FindSignature(object signatureId);

        int GetInstancePtrOffset(PELTELOR.ElreVia.Core.LanguageModel.ISignature signature);

        PELTELOR.ElreVia.Core.LanguageModel.Operator NegateCondition(PELTELOR.ElreVia.Core.LanguageModel.Operator opJump);

        bool IsComparison(PELTELOR.ElreVia.Core.LanguageModel.Operator op);

        bool IsCommutative(object code);

        bool IsString(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc);
    }
}
