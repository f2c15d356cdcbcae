// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEnd
    {
        PELTELOR.ElreVia.Core.IRegister FramePointer { get; }

        PELTELOR.ElreVia.Core.IRegister InstancePointer { get; }

        bool MotorolaByteOrder { get; }

        PELTELOR.ElreVia.Core.IRegister StackPointer { get; }

        string[] FunctionsToLinkAlways { get; }

        int ParameterDisplacement { get; }

        int StackDisplacement { get; }

        void Assert(bool arg0, string arg1);

        void CodeMove(PELTELOR.ElreVia.Core.IRegister framePointer, PELTELOR.ElreVia.Core.IRegister reg);

        PELTELOR.ElreVia.Core.IRegister AllocateRegister(PELTELOR.ElreVia.Core.LanguageModel.TypeClass pOINTER);

        void CodeLoad(PELTELOR.ElreVia.Core.LanguageModel.TypeClass dWORD, PELTELOR.ElreVia.Core.IRegister framePointer, PELTELOR.ElreVia.Core.IRegister regIndex, int value, PELTELOR.ElreVia.Core.IRegister instancePointer, int nScale);

        void DefineBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.IExprement expr);

        void CodeCall(PELTELOR.ElreVia.Core.IRegister regAddress, bool bExternal);

        void FreeRegister(PELTELOR.ElreVia.Core.IRegister regZero);

        void CodeJump(PELTELOR.ElreVia.Core.IRegister regZero, string stLabel, bool bJumpIfFalse);

        void CodeOperator(PELTELOR.ElreVia.Core.LanguageModel.Operator opCond, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, PELTELOR.ElreVia.Core.IRegister reg, PELTELOR.ElreVia.Core.IRegister regZero, ref PELTELOR.ElreVia.Core.IRegister regZero4);

        bool CodeJump(PELTELOR.ElreVia.Core.LanguageModel.Operator opCond, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, PELTELOR.ElreVia.Core.IRegister reg, object regZero, string stLabel);

        void CodeLoadConstant(long lImm, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, PELTELOR.ElreVia.Core.IRegister regZero);

        bool CodeOperatorConst(PELTELOR.ElreVia.Core.LanguageModel.Operator opCond, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, PELTELOR.ElreVia.Core.IRegister reg, long lImm, ref PELTELOR.ElreVia.Core.IRegister regZero, bool bInv);

        string DefineLabel(string stLabel2);

        void AppendComment(string stComment);

        void CodeJump(string stEnd);

        void CodeIncrement(PELTELOR.ElreVia.Core.IRegister Reg, byte byCount);

        void CodeFreeStack(int nSize);

        PELTELOR.ElreVia.Core.IRegister GetGlobalDataPointer(int nAddress, int iArea, out int nOffset);

        void CodeStore(PELTELOR.ElreVia.Core.LanguageModel.TypeClass pOINTER, PELTELOR.ElreVia.Core.IRegister stackPointer, PELTELOR.ElreVia.Core.IRegister regIndex, int parameterDisplacement, PELTELOR.ElreVia.Core.IRegister reg2, int nScale);

        void CodeAllocateStack(int nSize);

        void CodeJumpTable(PELTELOR.ElreVia.Core.IRegister regSwitch, PELTELOR.ElreVia.Core.LanguageModel.IRiscJumpTable j);

        PELTELOR.ElreVia.Core.LanguageModel.IRiscJumpTable CreateJumpTable(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, long lStart, long lEnd);

        void CodeLoadAddress(PELTELOR.ElreVia.Core.IRegister regPointer, PELTELOR.ElreVia.Core.IRegister regIndex, int nOffset, PELTELOR.ElreVia.Core.IRegister reg, int nScale);

        PELTELOR.ElreVia.Core.IRegister CodeConvert(PELTELOR.ElreVia.Core.IRegister RegSrc, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tcFrom, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tcTo, bool bImplicit);

        bool NeedsExternalFunctionCall(PELTELOR.ElreVia.Core.LanguageModel.IConversionExpression conv, ref string stFunctionName, ref PELTELOR.ElreVia.Core.LanguageModel.TypeClass tcWithType);

        bool NeedsExternalFunctionCall(PELTELOR.ElreVia.Core.LanguageModel.IOperatorExpression op, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tcOperator, ref string stFunctionName, ref PELTELOR.ElreVia.Core.LanguageModel.TypeClass tcWithType);

        bool CheckRegisterManager();

        void CodeMemcopy(PELTELOR.ElreVia.Core.IRegister regRead, PELTELOR.ElreVia.Core.IRegister regAddress, uint sizeWrite);

        void CodeStringCopy(PELTELOR.ElreVia.Core.IRegister regRead, PELTELOR.ElreVia.Core.IRegister regAddress, uint sizeWrite, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc);

        void CodeRegisterBitAccess(PELTELOR.ElreVia.Core.IRegister RegSrc, PELTELOR.ElreVia.Core.IRegister RegDest, object access, int nBitNr);

        void CodeMemoryBitAccess(PELTELOR.ElreVia.Core.IRegister RegSrc, PELTELOR.ElreVia.Core.IRegister RegDest, object access, int nBitNr);

        bool HasDirectAccess(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, object access);

        PELTELOR.ElreVia.Core.ICompiledCode GenerateCode(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU cpou);

        void GeneratePOUEpilog(bool bNeedsFrame, int nTotalFrameSize);

        void GeneratePOUProlog(bool bNeedsFrame, int nTotalFrameSize, int nFirstArea, PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU cpou);

        void Initialize(PELTELOR.ElreVia.Core.IRiscFrontEnd frontend, PELTELOR.ElreVia.Core.LanguageModel.ICodeAdapter adapter, PELTELOR.ElreVia.Core.LanguageModel.IScope scope);

        void Setup(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetSettings);
    }
}
