// Stand-in for the platform's language model: an operand the plain parser read (a name, its
// components and indices), kept as its source text.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class OperandExpression : IExpression
    {
        public OperandExpression(string stText)
        {
            Text = stText;
        }

        public string Text { get; private set; }

        public bool IsLiteral
        {
            get { return false; }
        }

        public ICompiledType Type
        {
            get { throw new NotImplementedException(); }
        }

        public int ScratchOffset
        {
            get { throw new NotImplementedException(); }
        }

        public IDataLocation DataLocation(IScope scope)
        {
            throw new NotImplementedException();
        }

        public ILiteralValue Literal(IScope scope)
        {
            throw new NotImplementedException();
        }

        public void AcceptVisitor(IExprVisitor visitor)
        {
            throw new NotImplementedException();
        }
    }
}
