/*
 * Provides an expression object with no content that satisfies the whole chain of expression
 * interfaces. Every query answers with null, zero, false or true, and every mutating call does
 * nothing, so callers can hold an expression reference without special-casing its absence.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CoreDump
{
    #region help classes
    /// <summary>
    /// dummy implementation of an expression.
    /// </summary>
    internal partial class EmptyExpression : IExpression5, IExpression4, IExpression3, IExpression2, IExpression, IExprement
    {
        /// <summary>
        /// An empty expression has no type; every other member here yields a fixed value
        /// whatever scope is passed.
        /// </summary>
        private ICompiledType _type = null;

        public ICompiledType Type {
            get { return _type; }
        }

        public ISignature GetSignatureEx(IScope scope)
        {
            return null;
        }

        /// <summary>
        /// Returns true for any scope and either value of bAllocatedOK, even though both Literal
        /// overloads still return null.
        /// </summary>
        public bool IsConstant(IScope scope, bool bAllocatedOK)
        {
            return true;
        }

        public IVariable GetVariable(IScope scope)
        {
            return null;
        }

        public ISignature GetSignature(IScope scope)
        {
            return null;
        }

        /// <summary>
        /// Both Literal overloads, for precompile scopes and for ordinary scopes, return null.
        /// </summary>
        public ILiteralValue Literal(IPrecompileScope scope)
        {
            return null;
        }

        public int ScratchOffset
        {
            get { return 0; }
        }

        public bool IsStatement
        {
            get { return false; }
        }

        public bool IsLiteral
        {
            get { return false; }
        }

        public ILiteralValue Literal(IScope scope)
        {
            return null;
        }

        public IDataLocation DataLocation(IScope scope)
        {
            return null;
        }

        public ISourcePosition Position
        {
            get { return null; }
        }

        /// <summary>
        /// The offset and size are ignored and no breakpoint is created, so Breakpoint also stays
        /// null.
        /// </summary>
        public IBreakpoint SetBreakpoint(int nOffset, byte bySize)
        {
            return null;
        }

        public IBreakpoint Breakpoint
        {
            get { return null; }
        }

        public ICodeGeneratorAttributes CGAttributes
        {
            get
            {
                return null;
            }
            // The assigned value is discarded, so reading CGAttributes afterwards still gives
            // null.
            set
            {
            }
        }

        /// <summary>
        /// Errors and warnings are dropped without being recorded.
        /// </summary>
        public void AddError(string stError)
        {
        }

        public void AddWarning(string stWarning)
        {
        }

        /// <summary>
        /// The visitor is never called, so a traversal passes over this node without visiting
        /// anything.
        /// </summary>
        public void AcceptVisitor(IExprVisitor visitor)
        {
        }
    }
    #endregion
}
