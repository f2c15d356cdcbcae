/*
 * All work happens in the constructor, which writes ST text for one tree into the shared builder
 * and leaves only Inconsistent to read afterwards. Expression turns a subtree into an expression
 * string by recursion. Assign, Store and the function block branch of Box append whole statements
 * as they go. That is why a block call lands in the builder before the statement that reads its
 * first output. Negation is applied at each level by wrapping the text in NOT(...).
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// The ST code of a box tree of a graphical network. An assignment stores the value of its
    /// tree in each output (set, reset, negated, or as a conditional jump or return where the
    /// output says so); an operator box becomes an operator expression, a function box a call, a
    /// function block box a call of its instance (before the statement that uses its first
    /// output). A tree that cannot be translated (a missing input, an element kind this model has
    /// no code for) makes the object inconsistent.
    /// </summary>
    internal class NWLLanguageSnippetProvider
    {
        /// <summary>
        /// Keys are matched against the trimmed box type ignoring case; each value carries its own
        /// surrounding spaces, so joining "a" and "b" for "ADD" gives "a + b".
        /// </summary>
        static readonly Dictionary<string, string> s_infix = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase)
        {
            { "ADD", " + " }, { "SUB", " - " }, { "MUL", " * " }, { "DIV", " / " }, { "MOD", " MOD " },
            { "AND", " AND " }, { "OR", " OR " }, { "XOR", " XOR " }, { "AND_THEN", " AND_THEN " }, { "OR_ELSE", " OR_ELSE " },
            { "GT", " > " }, { "GE", " >= " }, { "EQ", " = " }, { "NE", " <> " }, { "LE", " <= " }, { "LT", " < " }
        };

        readonly LStringBuilder _sb;
        readonly bool _bPositionPragmas;
        readonly string _stActionName;

        public NWLLanguageSnippetProvider(LStringBuilder sb, IBoxTree tree, IBoxTreeAssign ibtaTopLevel, int nIndexInParent,
            NWLImplementationObject implObj, bool bNested, bool bPositionPragmas, bool bImplicitVars, bool bEnEno, bool bFormatCheck, bool bTrace)
        {
            _sb = sb;
            _bPositionPragmas = bPositionPragmas;
            _stActionName = implObj != null ? implObj.ActionName : null;

            IBoxTreeAssign assign = tree as IBoxTreeAssign;
            if (assign != null)
            {
                Assign(assign);
                return;
            }
            IBoxTreeBox box = tree as IBoxTreeBox;
            if (box != null)
            {
                // A top-level box that is not a block call produces no statement; a block call
                // writes its call and output stores, and the returned expression is dropped since
                // nothing reads it.
                if (box.CallType == Operator.FB_Call)
                    Expression(box);
                return;
            }
            // A lone operand needs no code; any other node kind is one this provider cannot
            // translate.
            if (!tree.IsOperand())
                Inconsistent = true;
        }

        public bool Inconsistent { get; private set; }

        void Position(INWLItem item)
        {
            // Written ahead of each statement, so the text that follows is tied to that element's
            // id.
            if (_bPositionPragmas)
                _sb.Append("{p " + item.Id + "}");
        }

        void Assign(IBoxTreeAssign ibta)
        {
            if (ibta.RValue == null)
            {
                Inconsistent = true;
                return;
            }
            // The value is built once and reused for every output; the assignment's own negation
            // applies to all of them.
            string stValue = Negate(Expression(ibta.RValue), ibta.Flags);
            foreach (IOperand output in ibta.Outputs.List)
                Store(output, stValue);
        }

        void Store(IOperand output, string stValue)
        {
            // Empty and "???" are the unfilled operand states (Operand starts at "???"), so such
            // an output writes nothing.
            if (output == null || string.IsNullOrEmpty(output.OperandExpr) || output.OperandExpr == "???")
                return;
            IFlags2 flags = output.Flags as IFlags2;
            Position(output);
            // Jump wins over Return, which wins over Set and Reset, and Set2 wins when both Set2
            // and Reset are on. Only the plain assignment applies the output's own negation. For
            // example, value "a" into "y" with Reset gives "IF a THEN y := FALSE; END_IF;".
            if (flags != null && flags.Jump)
                _sb.Append("IF " + stValue + " THEN JMP " + output.OperandExpr + "; END_IF;\r\n");
            else if (flags != null && flags.Return)
                _sb.Append("IF " + stValue + " THEN RETURN; END_IF;\r\n");
            else if (flags != null && (flags.Set2 || flags.Reset))
                _sb.Append("IF " + stValue + " THEN " + output.OperandExpr + " := " + (flags.Set2 ? "TRUE" : "FALSE") + "; END_IF;\r\n");
            else
                _sb.Append(output.OperandExpr + " := " + Negate(stValue, flags) + ";\r\n");
        }

        static string Negate(string stValue, IFlags flags)
        {
            IFlags2 flags2 = flags as IFlags2;
            // Flags that are not IFlags2 never negate. Applied twice, negation nests, so "x"
            // negated by both operand and node becomes "NOT(NOT(x))".
            return flags2 != null && flags2.Negation2 ? "NOT(" + stValue + ")" : stValue;
        }

        string Expression(IBoxTree tree)
        {
            if (tree == null)
            {
                Inconsistent = true;
                // Returns a placeholder so the surrounding text can still be built, while
                // Inconsistent carries the failure.
                return "???";
            }
            IBoxTreeOperand ibto = tree as IBoxTreeOperand;
            if (ibto != null)
                return Negate(Negate(ibto.Operand.OperandExpr, ibto.Operand.Flags), ibto.Flags);
            IBoxTreeAssign ibta = tree as IBoxTreeAssign;
            if (ibta != null)
            {
                // A nested assignment is written as its own statements first; its value then also
                // serves the enclosing expression.
                Assign(ibta);
                return Negate(Expression(ibta.RValue), ibta.Flags);
            }
            IBoxTreeBox ibtb = tree as IBoxTreeBox;
            if (ibtb != null)
                return Negate(Box(ibtb), ibtb.Flags);
            Inconsistent = true;
            return "???";
        }

        string Box(IBoxTreeBox ibtb)
        {
            IBoxTree[] inputs = ibtb.InputItemList;
            // Per-input negation exists only on IBoxTreeBox6 boxes; an index past the flags array
            // leaves that argument as it is.
            IFlags2[] inputFlags = ibtb is IBoxTreeBox6 ? ((IBoxTreeBox6)ibtb).InputFlags : null;
            List<string> args = new List<string>();
            for (int i = 0; i < inputs.Length; i++)
            {
                string stArg = Expression(inputs[i]);
                if (inputFlags != null && i < inputFlags.Length)
                    stArg = Negate(stArg, inputFlags[i]);
                args.Add(stArg);
            }
            string[] inNames = ibtb.InputParams.Names;
            string[] outNames = ibtb.OutputParams.Names;

            if (ibtb.CallType == Operator.FB_Call)
            {
                string stInstance = NWLLanguageImplicitDeclarationProvider.InstanceName(ibtb, _stActionName);
                Position(ibtb);
                _sb.Append(stInstance + "(" + Arguments(args, inNames, true) + ");\r\n");
                IOperand[] outputs = ibtb.Outputs.List;
                // Output j pairs with output name j. Output 0 is not stored but returned as the
                // box's value, and a box with no output names yields the bare instance name. For
                // example, instance "fb1" with outputs Q and ET writes "fb1(IN := x);" and stores
                // fb1.ET into output 1. It then returns "fb1.Q".
                for (int j = 1; j < outputs.Length && j < outNames.Length; j++)
                    Store(outputs[j], stInstance + "." + outNames[j]);
                return outNames.Length > 0 ? stInstance + "." + outNames[0] : stInstance;
            }

            string stInfix;
            // Operator-like boxes with a known infix operator and at least two arguments become
            // one parenthesised chain, so "ADD" over "a", "b", "c" gives "(a + b + c)". With fewer
            // arguments they fall through to call form.
            if (Common.OperatorLikeCall2(ibtb) && s_infix.TryGetValue(ibtb.BoxType.Trim(), out stInfix) && args.Count >= 2)
                return "(" + string.Join(stInfix, args) + ")";
            // A one-argument MOVE returns its argument text unchanged.
            if (Common.OperatorLikeCall2(ibtb) && ibtb.BoxType.Trim().ToUpperInvariant() == "MOVE" && args.Count == 1)
                return args[0];
            // Operator-like boxes are called with positional arguments, all others with formal
            // ones.
            return ibtb.BoxType.Trim() + "(" + Arguments(args, inNames, !Common.OperatorLikeCall2(ibtb)) + ")";
        }

        /// <summary>The arguments of a call, formal (name := value) where the box names its inputs.</summary>
        static string Arguments(List<string> args, string[] names, bool bFormal)
        {
            List<string> parts = new List<string>();
            for (int i = 0; i < args.Count; i++)
            {
                // A name is used only where one exists at that position: args "a", "b" with names
                // "IN" give "IN := a, b".
                if (bFormal && i < names.Length && !string.IsNullOrEmpty(names[i]))
                    parts.Add(names[i] + " := " + args[i]);
                else
                    parts.Add(args[i]);
            }
            return string.Join(", ", parts);
        }
    }
}
