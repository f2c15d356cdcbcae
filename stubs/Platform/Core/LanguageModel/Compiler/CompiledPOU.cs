// Stand-in for the platform's compiler: a POU of the stand-in language model ready for the code
// generator: its signature, parse tree and, once generated, its code and breakpoints.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class CompiledPOU : ICompiledPOU5
    {
        readonly BreakpointList _breakpoints = new BreakpointList();
        CompiledPOUFlags _flags;

        public CompiledPOU(Signature signature, IStatement parseTree)
        {
            Name = signature.Name;
            SignatureId = signature.Id;
            ParseTree = parseTree;
            if (signature.Locals.Length > 0)
                _flags |= CompiledPOUFlags.LocalVariables;
        }

        public string Name { get; private set; }

        public int SignatureId { get; private set; }

        public IStatement ParseTree { get; private set; }

        /// <summary>Bytes of the frame for intermediate results, beyond the local variables.</summary>
        public int ScratchSize { get; set; }

        public ICompiledCode CompiledCode { get; set; }

        public int CodeGeneratorStackSize { get; set; }

        public IBreakpointList BreakpointList
        {
            get { return _breakpoints; }
        }

        public int TimeStamp
        {
            get { return 0; }
        }

        public ISourcePosition ImplicitReturnPosition
        {
            get { return null; }
        }

        public bool GetFlag(CompiledPOUFlags flag)
        {
            return (_flags & flag) == flag;
        }

        public ISourcePosition GetSourcePositionOfBreakpoint(IBreakpoint breakpoint)
        {
            Breakpoint bp = breakpoint as Breakpoint;
            return bp == null || bp.Expression == null ? null : bp.Expression.Position;
        }
    }
}
