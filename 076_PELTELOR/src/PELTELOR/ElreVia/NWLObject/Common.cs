using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>Helpers of the network list: the kinds of boxes, their EN/ENO pins, the compiler versions.</summary>
    internal abstract class Common
    {
        /// <summary>The IEC operators a box may name, with how many inputs each takes.</summary>
        static readonly Dictionary<string, OperatorInfo> s_operators = CreateOperators();

        static Dictionary<string, OperatorInfo> CreateOperators()
        {
            var operators = new Dictionary<string, OperatorInfo>(StringComparer.OrdinalIgnoreCase);
            Action<string, int, int> add = (name, min, max) =>
                operators[name] = new OperatorInfo { Name = name, MinInputPinCount = min, MaxInputPinCount = max };
            foreach (string name in new[] { "ADD", "MUL", "AND", "OR", "XOR", "AND_THEN", "OR_ELSE", "MAX", "MIN", "GT", "GE", "EQ", "LE", "LT" })
                add(name, 2, int.MaxValue);
            foreach (string name in new[] { "SUB", "DIV", "MOD", "EXPT", "NE", "SHL", "SHR", "ROL", "ROR" })
                add(name, 2, 2);
            foreach (string name in new[] { "NOT", "MOVE", "ABS", "SQRT", "LN", "LOG", "EXP", "SIN", "COS", "TAN", "ASIN", "ACOS", "ATAN", "ADR", "SIZEOF", "TRUNC" })
                add(name, 1, 1);
            add("SEL", 3, 3);
            add("LIMIT", 3, 3);
            add("MUX", 2, int.MaxValue);
            return operators;
        }

        static readonly string[] s_comparisonOperators = { "GT", "GE", "EQ", "NE", "LE", "LT" };

        static readonly string[] s_shortCircuitingOperators = { "AND_THEN", "OR_ELSE" };

        static readonly Regex s_identifier = new Regex(@"^[A-Za-z_][A-Za-z0-9_]*$");

        /// <summary>A box that is called as an operator or a function (not as a function block, program, action or method).</summary>
        internal static bool OperatorLikeCall(IBoxTreeBox ibtb)
        {
            if (ibtb == null)
                return false;
            switch (ibtb.CallType)
            {
                case Operator.FB_Call:
                case Operator.FetOp_Call:
                case Operator.AFetCall:
                case Operator.MethodCall:
                    return false;
            }
            return true;
        }

        /// <summary>An operator-like box that names a known operator.</summary>
        internal static bool OperatorLikeCall2(IBoxTreeBox ibtb)
        {
            return OperatorLikeCall(ibtb) && GetOperator(ibtb) != null;
        }

        /// <summary>The operator that the box type names, or null.</summary>
        internal static OperatorInfo GetOperator(IBoxTreeBox ibtb)
        {
            OperatorInfo info;
            if (ibtb == null || ibtb.BoxType == null || !s_operators.TryGetValue(ibtb.BoxType.Trim(), out info))
                return null;
            return info;
        }

        /// <summary>The language model's operator of that name, or Unknown.</summary>
        internal static Operator GetOperator(string stOperatorName)
        {
            Operator op;
            if (!string.IsNullOrEmpty(stOperatorName) && Enum.TryParse(stOperatorName.Trim(), true, out op))
                return op;
            return Operator.Unknown;
        }

        internal static bool IsComparisonOperator(IBoxTreeBox ibtb)
        {
            return ibtb != null && ibtb.BoxType != null && Array.IndexOf(s_comparisonOperators, ibtb.BoxType.Trim().ToUpperInvariant()) >= 0;
        }

        internal static bool IsShortCircuitingOperator(IBoxTreeBox ibtb)
        {
            return ibtb != null && ibtb.BoxType != null && Array.IndexOf(s_shortCircuitingOperators, ibtb.BoxType.Trim().ToUpperInvariant()) >= 0;
        }

        /// <summary>The precompile helpers of the language model utilities (null where they have none).</summary>
        internal static PELTELOR.ElreVia.Utilities.IPreCompileUtilities7 PreCompileUtilities7
        {
            get { return APEnvironment.LanguageModelUtilities.PreCompileUtils as PELTELOR.ElreVia.Utilities.IPreCompileUtilities7; }
        }

        /// <summary>The operators of IL lines: keywords, so no identifier (a line with one heads the parameter lines after it).</summary>
        static readonly HashSet<string> s_ilOperators = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "LD", "LDN", "ST", "STN", "S", "R", "AND", "ANDN", "OR", "ORN", "XOR", "XORN", "NOT", "ADD", "SUB", "MUL", "DIV", "MOD",
            "GT", "GE", "EQ", "NE", "LE", "LT", "JMP", "JMPC", "JMPCN", "CAL", "CALC", "CALCN", "RET", "RETC", "RETCN"
        };

        internal static bool IsValidIECIdentifier(string stName)
        {
            return stName != null && s_identifier.IsMatch(stName) && !stName.Contains("__") && !s_ilOperators.Contains(stName);
        }

        /// <summary>The box has EN: shown by its property, or as its first input parameter.</summary>
        internal static bool GetEnByPropertyOrParam(IBoxTreeBox ibtb)
        {
            IBoxTreeBox5 box5 = ibtb as IBoxTreeBox5;
            if (box5 != null && box5.En != null && box5.En.HasValue)
                return box5.En.Value;
            string[] names = ibtb.InputParams.Names;
            return names.Length > 0 && string.Equals(names[0], "EN", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The box has ENO: shown by its property, or as its first output parameter.</summary>
        internal static bool GetEnoByPropertyOrParam(IBoxTreeBox ibtb)
        {
            IBoxTreeBox5 box5 = ibtb as IBoxTreeBox5;
            if (box5 != null && box5.Eno != null && box5.Eno.HasValue)
                return box5.Eno.Value;
            string[] names = ibtb.OutputParams.Names;
            return names.Length > 0 && string.Equals(names[0], "ENO", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The output that carries the box's result: as the box says, else the first output of an
        /// operator-like call (behind ENO), none for other calls.
        /// </summary>
        internal static int? GetBoxMainOutputIndex(IBoxTreeBox ibtb)
        {
            IBoxTreeBox7 box7 = ibtb as IBoxTreeBox7;
            if (box7 != null && box7.MainOutputIndex != null && box7.MainOutputIndex.HasValue)
                return box7.MainOutputIndex.Value;
            if (!OperatorLikeCall(ibtb))
                return null;
            return GetEnoByPropertyOrParam(ibtb) ? 1 : 0;
        }

        /// <summary>No output is connected: none, all null, or (strict) all without an expression.</summary>
        internal static bool IsEmptyOperand(IOperand[] outputs, bool bStrict)
        {
            if (outputs == null)
                return true;
            foreach (IOperand op in outputs)
            {
                if (op == null)
                    continue;
                if (!bStrict || !(string.IsNullOrEmpty(op.OperandExpr) || op.OperandExpr == "???"))
                    return false;
            }
            return true;
        }

        /// <summary>The text holds more than blanks, pragmas ({...}) and comments ((* ... *)).</summary>
        internal static bool ContainsCode(string stCode)
        {
            if (string.IsNullOrEmpty(stCode))
                return false;
            string stRest = Regex.Replace(stCode, @"\{[^}]*\}|\(\*.*?\*\)", string.Empty, RegexOptions.Singleline);
            return stRest.Trim().Length > 0;
        }

        /// <summary>Assignments of the result of a negated tree are negated before they are stored (compiler 3.4.1 and later).</summary>
        internal static bool NewSemantics
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0); }
        }

        /// <summary>The compilers from 3.5.5 on, where a tree's assignment is processed after its right value.</summary>
        internal static bool InFixedVersionRange
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0); }
        }

        /// <summary>The compilers from 3.4.5.110 up to 3.5.</summary>
        internal static bool CompilerVersionInVersionsRangeB()
        {
            return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 110)
                && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
        }

        internal static PromptResult ShowPrompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey)
        {
            return APEnvironment.Engine.MessageService.Prompt(stMessage, choice, defaultResult, stMessageKey);
        }

        internal static ITranslationHelper TranslationHelper
        {
            get { return APEnvironment.TranslationHelperOrNull; }
        }
    }
}
