// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A processor's back end under the RISC front end: registers, loads, stores, jumps and operators as instructions.</summary>
    public interface IRiscBackEnd
    {
        IRegister FramePointer { get; }

        IRegister InstancePointer { get; }

        IRegister StackPointer { get; }

        bool MotorolaByteOrder { get; }

        string[] FunctionsToLinkAlways { get; }

        int ParameterDisplacement { get; }

        int StackDisplacement { get; }

        void Setup(ITargetSettings targetSettings);

        void Initialize(IRiscFrontEnd frontend, ICodeAdapter adapter, IScope scope);

        void Assert(bool bAssert, string stError);

        void AppendComment(string stComment);

        void DefineBreakpoint(IExprement expr);

        IRegister AllocateRegister(TypeClass tc);

        void FreeRegister(IRegister Reg);

        bool CheckRegisterManager();

        IRegister GetGlobalDataPointer(int nAddress, int iArea, out int nOffset);

        void GeneratePOUProlog(bool bSystemEntry, int nStackSize, int iArea, ICompiledPOU cpou);

        void GeneratePOUEpilog(bool bSystemExit, int nStackSize);

        ICompiledCode GenerateCode(ICompiledPOU cpou);

        void CodeJump(IRegister RegCond, string stLabel, bool bJumpIfFalse);

        void CodeJump(string stLabel);

        bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg1, IRegister Reg2, string stLabel);

        bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg, long l, string stLabel);

        string DefineLabel(string stLabel);

        void CodeCall(IRegister RegAddress, bool bExternal);

        void CodeMove(IRegister RegSource, IRegister RegDest);

        void CodeIncrement(IRegister Reg, byte byCount);

        void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc);

        void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint nCount);

        bool HasDirectAccess(TypeClass tc, Access access);

        void CodeRegisterBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr);

        void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr);

        void CodeAllocateStack(int nSize);

        void CodeFreeStack(int nSize);

        void CodeLoadConstant(long l, TypeClass tc, IRegister RegDest);

        void CodeLoadConstant(string st, TypeClass tc, IRegister RegDest);

        void CodeLoad(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale);

        void CodeStore(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale);

        void CodeLoadAddress(IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale);

        void CodeOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest);

        bool CodeOperatorConst(Operator op, TypeClass tc, IRegister Reg1, long l, ref IRegister RegDest, bool bOp1IsConst);

        IRegister CodeConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit);

        IRiscJumpTable CreateJumpTable(TypeClass tc, long lStart, long lEnd);

        void CodeJumpTable(IRegister RegSwitch, IRiscJumpTable jt);

        bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType);

        bool NeedsExternalFunctionCall(IOperatorExpression op, TypeClass tcOperator, ref string stFunctionName, ref TypeClass tcWithType);
    }
}
