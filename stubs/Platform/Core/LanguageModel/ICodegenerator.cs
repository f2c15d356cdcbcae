// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICodegenerator
    {
        bool MotorolaByteOrder { get; }

        int StackDisplacement { get; }

        int ParameterDisplacement { get; }

        bool GenerateDisassembleCode { get; set; }

        void Setup(ITargetSettings targetSettings);

        void Initialize(ICodeAdapter codeadapter, IScope scope);

        void StartGeneration();

        void EndGeneration();

        void Generate(ICompiledPOU cpou, bool bKeepCodeList);

        void Generate(ISequenceStatement seq);

        bool Generate(IEmptyStatement empty);

        bool Generate(IExpressionStatement expstat);

        bool Generate(IAssignmentExpression assign);

        bool Generate(IWhileStatement whilst);

        bool Generate(IRepeatStatement repeat);

        bool Generate(IForStatement forloop);

        bool Generate(IExitStatement exit);

        bool Generate(IContinueStatement cont);

        bool Generate(IJumpStatement gotost);

        bool Generate(ILabelStatement label);

        bool Generate(ICommentStatement comment);

        bool Generate(IPragmaStatement pragma);

        bool Generate(ICaseStatement casest);

        bool Generate(ICaseLabelStatement caselabel);

        bool Generate(ICaseRangeExpression caserange);

        bool Generate(IBreakPointStatement bpstate);

        bool Generate(IOperatorExpression op, int[] anNestingDepths, ICompiledType type);

        bool Generate(IConversionExpression conv);

        bool Generate(IThisExpression thisexp, IExpression expInstead);

        bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am);

        bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am);

        void GenerateLiteral(ILiteralExpression literalexp);

        void GenerateVarConstant(IVariableExpression varexp, ILiteralValue literal);

        void GenerateDirectAddress(IAddressExpression addr, int iArea, int nAddress, ICompiledType ctype, int nTypeSize, IAccessMode am);

        void GenerateVarAbsolut(IVariableExpression varexp, int iArea, int nAddress, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am);

        void GenerateVarRelative(IVariableExpression varexp, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am);

        void GenerateBitAccess(IExpression varexp, ICompiledType ctype, IAccessMode am, int nBitNr);

        void GenerateCall(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget);

        void GenerateCallInstanceAccess(ICallInstanceExpression callinstexp);

        bool NeedsExternalFunctionCall(IOperatorExpression op, ICompiledType type, ref string stFunctionName, ref TypeClass tcWithType);

        bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType);
    }
}
