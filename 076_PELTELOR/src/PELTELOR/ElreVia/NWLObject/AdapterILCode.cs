/*
 * Builds ST text from one network's IL lines in a single pass. stResult holds the current result
 * as an ST expression string, bStored records whether ST, S, R, a jump or a return has consumed it
 * since the last LD, and sb collects the statements. The shorter overloads pass -1 to translate
 * every line. The implicit variable for an unconsumed result comes from
 * NWLImplicitVariablesGenerator.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// The ST code of an IL network. The current result of IL is carried as an expression: LD
    /// starts it, an operator extends it, ST, S, R, a conditional jump or return use it. A result
    /// that no line stores goes to the network's implicit variable. A CAL with "(" takes the lines
    /// up to the one with ")" as its parameters (name, ":=" or "=>" and the operand).
    /// </summary>
    internal class AdapterILCode : IAdapterILCode
    {
        /// <summary>
        /// IL operators that map to ST infix operators, matched without regard to case; any
        /// operator not listed is written as a function call.
        /// </summary>
        static readonly Dictionary<string, string> s_infix = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "ADD", "+" }, { "SUB", "-" }, { "MUL", "*" }, { "DIV", "/" }, { "MOD", "MOD" },
            { "AND", "AND" }, { "OR", "OR" }, { "XOR", "XOR" },
            { "GT", ">" }, { "GE", ">=" }, { "EQ", "=" }, { "NE", "<>" }, { "LE", "<=" }, { "LT", "<" }
        };

        public IList<ImplicitVariable> GetImplicitVariables(INetworkWithIL inwil)
        {
            INetwork3 network3 = inwil as INetwork3;
            // The implementation object is passed only when the network is an INetwork3; otherwise
            // null is passed.
            return new NWLImplicitVariablesGenerator(inwil, network3 != null ? network3.ImplObj : null).Vars.List;
        }

        public string GetImplementationSnippetFromIL(INetworkWithIL inwil, bool bPositionPragmas, bool bImplicitVars)
        {
            return GetImplementationSnippetFromIL(inwil, -1, true, bPositionPragmas, bImplicitVars);
        }

        public string GetImplementationSnippetFromIL(INetworkWithIL inwil, bool bErrors, bool bPositionPragmas, bool bImplicitVars)
        {
            return GetImplementationSnippetFromIL(inwil, -1, bErrors, bPositionPragmas, bImplicitVars);
        }

        /// <summary>The code of all lines, or of the lines up to iLineNum (not negative).</summary>
        public string GetImplementationSnippetFromIL(INetworkWithIL inwil, int iLineNum, bool bErrors, bool bPositionPragmas, bool bImplicitVars)
        {
            StringBuilder sb = new StringBuilder();
            string stResult = null;
            bool bStored = true;
            // For example, iLineNum 2 with 10 lines translates 3 lines, and iLineNum 20 translates
            // all 10.
            int nCount = iLineNum < 0 ? inwil.ILLineCount : Math.Min(iLineNum + 1, inwil.ILLineCount);

            for (int i = 0; i < nCount; i++)
            {
                IILStatement il = inwil.GetILLine(i);
                string stOp = (il.Operator ?? string.Empty).Trim().ToUpperInvariant();
                string stOperand = il.Operand != null && il.Operand.OperandExpr != null ? il.Operand.OperandExpr.Trim() : string.Empty;
                if (stOp.Length == 0)
                    continue;
                if (bPositionPragmas)
                    sb.Append("{p " + il.Id + "}");

                if (stOp == "LD" || stOp == "LDN")
                {
                    stResult = stOp == "LDN" ? "NOT(" + stOperand + ")" : stOperand;
                    // A new LD discards an earlier result that was never stored.
                    bStored = false;
                }
                else if (stOp == "ST" || stOp == "STN")
                {
                    // For example, LD a, ADD b, ST c gives "c := (a + b);", and the result stays
                    // current for the following lines.
                    sb.Append(stOperand + " := " + (stOp == "STN" ? "NOT(" + stResult + ")" : stResult) + ";\r\n");
                    bStored = true;
                }
                else if (stOp == "S" || stOp == "R")
                {
                    // For example, LD x, S q gives "IF x THEN q := TRUE; END_IF;".
                    sb.Append("IF " + stResult + " THEN " + stOperand + " := " + (stOp == "S" ? "TRUE" : "FALSE") + "; END_IF;\r\n");
                    bStored = true;
                }
                else if (stOp == "NOT")
                {
                    stResult = "NOT(" + stResult + ")";
                }
                else if (stOp.StartsWith("JMP") || stOp.StartsWith("RET"))
                {
                    string stJump = stOp.StartsWith("JMP") ? "JMP " + stOperand + ";" : "RETURN;";
                    // A CN suffix negates the condition, a C suffix uses it, and no suffix jumps
                    // always: JMPCN L after LD a gives "IF NOT(a) THEN JMP L; END_IF;".
                    string stCondition = stOp.EndsWith("CN") ? "NOT(" + stResult + ")" : stOp.EndsWith("C") ? stResult : null;
                    sb.Append(stCondition == null ? stJump + "\r\n" : "IF " + stCondition + " THEN " + stJump + " END_IF;\r\n");
                    bStored = true;
                }
                else if (stOp.StartsWith("CAL"))
                {
                    StringBuilder call = new StringBuilder(stOperand + "(");
                    // With "(" as postfix, the following lines are consumed as parameters, moving
                    // i past them, until a line has ")" as postfix or the lines run out.
                    if (il.PostFix != null && il.PostFix.Trim() == "(")
                    {
                        bool bFirst = true;
                        while (i + 1 < inwil.ILLineCount)
                        {
                            IILStatement param = inwil.GetILLine(++i);
                            if (!string.IsNullOrEmpty(param.Operator))
                            {
                                if (!bFirst)
                                    call.Append(", ");
                                // For example, operator IN with no prefix and operand x gives "IN
                                // := x", and a prefix "=>" gives "Q => y" for an output.
                                call.Append(param.Operator.Trim() + " " + (param.PreFix ?? ":=").Trim() + " " + (param.Operand != null ? param.Operand.OperandExpr : string.Empty));
                                bFirst = false;
                            }
                            if (param.PostFix != null && param.PostFix.Trim() == ")")
                                break;
                        }
                    }
                    call.Append(");");
                    // CAL, CALC and CALCN follow the same condition rule as jumps, and CAL leaves
                    // both the current result and bStored unchanged.
                    string stCondition = stOp.EndsWith("CN") ? "NOT(" + stResult + ")" : stOp.EndsWith("C") ? stResult : null;
                    sb.Append(stCondition == null ? call + "\r\n" : "IF " + stCondition + " THEN " + call + " END_IF;\r\n");
                }
                else
                {
                    // A trailing N negates the operand only when the rest is a listed operator:
                    // ANDN b after LD a gives "(a AND NOT(b))".
                    bool bNegated = stOp.Length > 1 && stOp.EndsWith("N") && s_infix.ContainsKey(stOp.Substring(0, stOp.Length - 1));
                    string stName = bNegated ? stOp.Substring(0, stOp.Length - 1) : stOp;
                    string stArgument = bNegated ? "NOT(" + stOperand + ")" : stOperand;
                    string stInfix;
                    if (s_infix.TryGetValue(stName, out stInfix))
                        stResult = "(" + stResult + " " + stInfix + " " + stArgument + ")";
                    else
                        stResult = stName + "(" + stResult + (stArgument.Length > 0 ? ", " + stArgument : string.Empty) + ")";
                }
            }

            // Applies only when the last result was never consumed: LD a, ADD b with no ST assigns
            // "(a + b)" to the first implicit variable, and nothing is written when there are no
            // implicit variables.
            if (!bStored && bImplicitVars && stResult != null)
            {
                IList<ImplicitVariable> vars = GetImplicitVariables(inwil);
                if (vars.Count > 0)
                    sb.Append(vars[0].Name + " := " + stResult + ";\r\n");
            }
            return sb.ToString();
        }
    }
}
