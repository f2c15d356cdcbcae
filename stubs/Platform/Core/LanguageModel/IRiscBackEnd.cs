// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEnd
    {
        IRegister FramePointer { get; }

        IRegister InstancePointer { get; }

        bool MotorolaByteOrder { get; }

        IRegister StackPointer { get; }

        string[] FunctionsToLinkAlways { get; }

        int ParameterDisplacement { get; }

        int StackDisplacement { get; }

        void Assert(bool arg0, string arg1);

        void CodeMove(IRegister framePointer, IRegister reg);

        IRegister AllocateRegister(TypeClass pOINTER);

        void CodeLoad(TypeClass dWORD, IRegister framePointer, IRegister regIndex, int value, IRegister instancePointer, int nScale);

        void DefineBreakpoint(IExprement expr);

        void CodeCall(IRegister regAddress, bool bExternal);

        void FreeRegister(IRegister regZero);

        void CodeJump(IRegister regZero, string stLabel, bool bJumpIfFalse);

        void CodeOperator(Operator opCond, TypeClass tc, IRegister reg, IRegister regZero, ref IRegister regZero4);

        bool CodeJump(Operator opCond, TypeClass tc, IRegister reg, object regZero, string stLabel);

        void CodeLoadConstant(long lImm, TypeClass tc, IRegister regZero);

        bool CodeOperatorConst(Operator opCond, TypeClass tc, IRegister reg, long lImm, ref IRegister regZero, bool bInv);

        string DefineLabel(string stLabel2);

        void AppendComment(string stComment);

        void CodeJump(string stEnd);

        void CodeIncrement(IRegister Reg, byte byCount);

        void CodeFreeStack(int nSize);

        IRegister GetGlobalDataPointer(int nAddress, int iArea, out int nOffset);

        void CodeStore(TypeClass pOINTER, IRegister stackPointer, IRegister regIndex, int parameterDisplacement, IRegister reg2, int nScale);

        void CodeAllocateStack(int nSize);

        void CodeJumpTable(IRegister regSwitch, IRiscJumpTable j);

        IRiscJumpTable CreateJumpTable(TypeClass tc, long lStart, long lEnd);

        void CodeLoadAddress(IRegister regPointer, IRegister regIndex, int nOffset, IRegister reg, int nScale);

        IRegister CodeConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit);

        bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType);

        bool NeedsExternalFunctionCall(IOperatorExpression op, TypeClass tcOperator, ref string stFunctionName, ref TypeClass tcWithType);

        bool CheckRegisterManager();

        void CodeMemcopy(IRegister regRead, IRegister regAddress, uint sizeWrite);

        void CodeStringCopy(IRegister regRead, IRegister regAddress, uint sizeWrite, TypeClass tc);

        void CodeRegisterBitAccess(IRegister RegSrc, IRegister RegDest, object access, int nBitNr);

        void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, object access, int nBitNr);

        bool HasDirectAccess(TypeClass tc, object access);

        ICompiledCode GenerateCode(ICompiledPOU cpou);

        void GeneratePOUEpilog(bool bNeedsFrame, int nTotalFrameSize);

        void GeneratePOUProlog(bool bNeedsFrame, int nTotalFrameSize, int nFirstArea, ICompiledPOU cpou);

        void Initialize(IRiscFrontEnd frontend, ICodeAdapter adapter, IScope scope);

        void Setup(ITargetSettings targetSettings);
    }
}
