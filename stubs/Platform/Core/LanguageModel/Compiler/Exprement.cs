// Stand-in for the platform's compiler: a node of the parse tree of the stand-in language model,
// with the notes a code generator leaves at it and the errors reported on it.
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public abstract class Exprement : IExprement
    {
        readonly List<string> _errors = new List<string>();
        readonly List<string> _warnings = new List<string>();

        public ICodeGeneratorAttributes CGAttributes { get; set; }

        public ISourcePosition Position { get; set; }

        public virtual ICompiledType Type
        {
            get { return null; }
        }

        public virtual bool IsLiteral
        {
            get { return false; }
        }

        public IList<string> Errors
        {
            get { return _errors; }
        }

        public IList<string> Warnings
        {
            get { return _warnings; }
        }

        public void AddError(string stError)
        {
            _errors.Add(stError);
        }

        public void AddWarning(string stWarning)
        {
            _warnings.Add(stWarning);
        }

        public IBreakpoint SetBreakpoint(int nOffset, byte bySize)
        {
            return new Breakpoint(this) { Offset = nOffset };
        }

        public virtual ILiteralValue Literal(IScope scope)
        {
            return null;
        }

        public void AcceptVisitor(IExprVisitor visitor)
        {
            ExprVisitorDispatch.Visit(visitor, this);
        }
    }
}
