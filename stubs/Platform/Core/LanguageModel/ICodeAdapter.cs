// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// The compiler's side of code generation: it visits the parse tree and calls the code
    /// generator for each node, and answers what the generator asks about types and signatures.
    /// </summary>
    public interface ICodeAdapter
    {
        IDataManager DataManager { get; }

        IExprement CurrentExpression { get; }

        ICompiledPOU CurrentPOU { get; }

        void Generate(IExprement expr);

        bool IsSigned(TypeClass tc);

        bool IsReal(TypeClass tc);

        bool IsScalar(TypeClass tc);

        bool IsLInteger(TypeClass tc);

        bool IsLType(TypeClass tc);

        bool IsString(TypeClass tc);

        int GetTypeSize(TypeClass tc);

        string MakeUniqueLabel(string stKey);

        string GetOperatorText(Operator op);

        Operator NegateCondition(Operator op);

        bool IsComparison(Operator op);

        bool IsCommutative(Operator op);

        bool AddError(string stError);

        IJumpTable[] MakeJumpTables(ICaseStatement casest, int nMinEntries);

        ISignature FindSignature(int nSignatureId);

        int GetInstancePtrOffset(ISignature signature);
    }
}
