// Stand-in for the platform's compiler, the side of code generation that the code generators call
// back: it creates the code generator that the device's target settings name, walks the parse
// tree of a POU and calls the generator for each node (the left side of an assignment is written,
// other variables are read, unless the generator noted another access at the node), and answers
// what the generator asks about types, operators, labels and signatures. It compiles the parse
// trees that callers build from these classes; it parses no source text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    /// <summary>
    /// ForDevice reads the generator's Guid from the target settings, then creates, sets up and
    /// initializes the generator with the new adapter. GenerateCode records the POU, so breakpoints
    /// set meanwhile can join its list, then calls start, generate and end in that order. Generate
    /// saves and restores CurrentExpression around each node, so AddError marks the innermost node,
    /// and a throw leaves the outer one in place. Assignments mark their left side write before the
    /// generator sees them, and AccessOf checks the generator's override first. Operators pass each
    /// operand's depth: for a + (b * c) that is 0 and 1.
    /// </summary>
    public class CodeAdapter : ICodeAdapter5
    {
        public const string CodegeneratorGuidSetting = "codegenerator\\codegenerator-guid";

        readonly ICodegenerator _codegenerator;
        readonly Scope _scope;
        readonly Dictionary<IExprement, AccessModeFlags> _access = new Dictionary<IExprement, AccessModeFlags>();
        readonly List<string> _errors = new List<string>();
        int _nLabel;

        public CodeAdapter(ICodegenerator codegenerator, Scope scope)
        {
            _codegenerator = codegenerator;
            _scope = scope;
            DataManager = new DataManager(scope.GlobalArea);
        }

        /// <summary>
        /// Creates the code generator that the device's target settings name, sets it up for the
        /// device and gives it an adapter over the scope.
        /// </summary>
        public static CodeAdapter ForDevice(ITargetSettings targetSettings, Scope scope)
        {
            var provider = ComponentManager.Singleton.GetSystemInstance<ITargetSettingsProvider>();
            var guid = new Guid(provider.GetSetting(CodegeneratorGuidSetting).GetStringValue(targetSettings));
            var codegenerator = (ICodegenerator)ComponentManager.Singleton.CreateInstance(guid);
            codegenerator.Setup(targetSettings);
            var adapter = new CodeAdapter(codegenerator, scope);
            codegenerator.Initialize(adapter, scope);
            return adapter;
        }

        public ICodegenerator Codegenerator
        {
            get { return _codegenerator; }
        }

        /// <summary>The errors reported while generating.</summary>
        public IList<string> Errors
        {
            get { return _errors; }
        }

        /// <summary>Generates the code of the POU, keeping its list of code entries.</summary>
        public ICompiledCode GenerateCode(ICompiledPOU pou)
        {
            CurrentPOU = pou;
            _codegenerator.StartGeneration();
            _codegenerator.Generate(pou, true);
            _codegenerator.EndGeneration();
            return pou.CompiledCode;
        }

        public IDataManager DataManager { get; private set; }

        public ICompiledPOU CurrentPOU { get; private set; }

        public IExprement CurrentExpression { get; private set; }

        public void Generate(IExprement expr)
        {
            IExprement previous = CurrentExpression;
            CurrentExpression = expr;
            try
            {
                Dispatch(expr);
            }
            finally
            {
                CurrentExpression = previous;
            }
        }

        void Dispatch(IExprement expr)
        {
            if (expr is ISequenceStatement)
                _codegenerator.Generate((ISequenceStatement)expr);
            else if (expr is IExpressionStatement)
                _codegenerator.Generate((IExpressionStatement)expr);
            else if (expr is IWhileStatement)
                _codegenerator.Generate((IWhileStatement)expr);
            else if (expr is IRepeatStatement)
                _codegenerator.Generate((IRepeatStatement)expr);
            else if (expr is IForStatement)
                _codegenerator.Generate((IForStatement)expr);
            else if (expr is IExitStatement)
                _codegenerator.Generate((IExitStatement)expr);
            else if (expr is IContinueStatement)
                _codegenerator.Generate((IContinueStatement)expr);
            else if (expr is IJumpStatement)
                _codegenerator.Generate((IJumpStatement)expr);
            else if (expr is ILabelStatement)
                _codegenerator.Generate((ILabelStatement)expr);
            else if (expr is ICommentStatement)
                _codegenerator.Generate((ICommentStatement)expr);
            else if (expr is IPragmaStatement)
                _codegenerator.Generate((IPragmaStatement)expr);
            else if (expr is IEmptyStatement)
                _codegenerator.Generate((IEmptyStatement)expr);
            else if (expr is IAssignmentExpression)
            {
                var assign = (IAssignmentExpression)expr;
                _access[assign.LValue] = AccessModeFlags.Write;
                _codegenerator.Generate(assign);
            }
            else if (expr is ILiteralExpression)
                _codegenerator.GenerateLiteral((ILiteralExpression)expr);
            else if (expr is IVariableExpression)
                GenerateVariable((IVariableExpression)expr);
            else if (expr is IOperatorExpression)
            {
                var op = (IOperatorExpression)expr;
                _codegenerator.Generate(op, op.Operands.Select(Depth).ToArray(), op.Type);
            }
            else if (expr is IConversionExpression)
                _codegenerator.Generate((IConversionExpression)expr);
            else
                throw new NotSupportedException("The stand-in compiler generates no code for " + expr.GetType().Name);
        }

        void GenerateVariable(IVariableExpression varexp)
        {
            IVariable variable = varexp.GetVariable(_scope);
            IDataLocation location = variable.DataLocation;
            ICompiledType type = variable.CompiledType;
            IAccessMode am = new AccessMode(AccessOf(varexp));
            if (location.IsRelativ)
                _codegenerator.GenerateVarRelative(varexp, location.Offset, null, type, type.Size(_scope), am);
            else
                _codegenerator.GenerateVarAbsolut(varexp, location.Area, location.Offset, null, type, type.Size(_scope), am);
        }

        /// <summary>The access the generator noted at the expression, else write for the left side of an assignment, else read.</summary>
        AccessModeFlags AccessOf(IExprement expr)
        {
            ICodeGeneratorAttributes attributes = expr.CGAttributes;
            if (attributes != null && attributes.OverwriteAM != AccessModeFlags.None)
                return attributes.OverwriteAM;
            AccessModeFlags flags;
            return _access.TryGetValue(expr, out flags) ? flags : AccessModeFlags.Read;
        }

        static int Depth(IExpression expr)
        {
            var op = expr as IOperatorExpression;
            return op == null ? 0 : 1 + op.Operands.Select(Depth).DefaultIfEmpty(0).Max();
        }

        #region Types

        /// <summary>The bytes a value of the class takes.</summary>
        public static int TypeSize(TypeClass tc)
        {
            switch (tc)
            {
                case TypeClass.Bool:
                case TypeClass.Bit:
                case TypeClass.Byte:
                case TypeClass.SInt:
                case TypeClass.USInt:
                    return 1;
                case TypeClass.Word:
                case TypeClass.Int:
                case TypeClass.UInt:
                case TypeClass.Enum:
                    return 2;
                case TypeClass.LWord:
                case TypeClass.LInt:
                case TypeClass.ULInt:
                case TypeClass.LReal:
                case TypeClass.LTime:
                    return 8;
                case TypeClass.String:
                    return 81;
                case TypeClass.WString:
                    return 162;
                default:
                    return 4;
            }
        }

        public static bool IsIntegerClass(TypeClass tc)
        {
            switch (tc)
            {
                case TypeClass.SInt:
                case TypeClass.Int:
                case TypeClass.DInt:
                case TypeClass.LInt:
                case TypeClass.USInt:
                case TypeClass.UInt:
                case TypeClass.UDInt:
                case TypeClass.ULInt:
                case TypeClass.Byte:
                case TypeClass.Word:
                case TypeClass.DWord:
                case TypeClass.LWord:
                    return true;
                default:
                    return false;
            }
        }

        public bool IsSigned(TypeClass tc)
        {
            switch (tc)
            {
                case TypeClass.SInt:
                case TypeClass.Int:
                case TypeClass.DInt:
                case TypeClass.LInt:
                case TypeClass.Real:
                case TypeClass.LReal:
                    return true;
                default:
                    return false;
            }
        }

        public bool IsReal(TypeClass tc)
        {
            return tc == TypeClass.Real || tc == TypeClass.LReal;
        }

        public bool IsLInteger(TypeClass tc)
        {
            return tc == TypeClass.LInt || tc == TypeClass.ULInt || tc == TypeClass.LWord || tc == TypeClass.LTime;
        }

        /// <summary>64-bit values, held in a register pair on a 32-bit processor.</summary>
        public bool IsLType(TypeClass tc)
        {
            return IsLInteger(tc) || tc == TypeClass.LReal;
        }

        public bool IsString(TypeClass tc)
        {
            return tc == TypeClass.String || tc == TypeClass.WString;
        }

        public bool IsScalar(TypeClass tc)
        {
            return !IsString(tc) && tc != TypeClass.Array && tc != TypeClass.Userdef;
        }

        public bool IsLikeScalar(ICompiledType type)
        {
            return IsScalar(type.Class);
        }

        /// <summary>The size of a scalar; -1 for the others (strings, arrays, structures).</summary>
        public int GetTypeSize(TypeClass tc)
        {
            return IsScalar(tc) ? TypeSize(tc) : -1;
        }

        public byte[] GetStringBytes(string st, TypeClass tc, bool bMotorolaByteOrder, int nStringConstantAlignment)
        {
            Encoding encoding = tc == TypeClass.WString
                ? (bMotorolaByteOrder ? Encoding.BigEndianUnicode : Encoding.Unicode)
                : Encoding.GetEncoding(28591);
            int nTerminator = tc == TypeClass.WString ? 2 : 1;
            int nLength = encoding.GetByteCount(st) + nTerminator;
            int nAlign = Math.Max(nStringConstantAlignment, 1);
            var bytes = new byte[(nLength + nAlign - 1) / nAlign * nAlign];
            encoding.GetBytes(st, 0, st.Length, bytes, 0);
            return bytes;
        }

        #endregion

        #region Operators

        static readonly Dictionary<Operator, string> s_texts = new Dictionary<Operator, string>
        {
            { Operator.Add, "+" }, { Operator.Substraction, "-" }, { Operator.Multiply, "*" }, { Operator.Division, "/" },
            { Operator.Mod, "MOD" }, { Operator.And, "AND" }, { Operator.Or, "OR" }, { Operator.Xor, "XOR" }, { Operator.Not, "NOT" },
            { Operator.Equal, "=" }, { Operator.NE, "<>" }, { Operator.LES, "<" }, { Operator.LE, "<=" }, { Operator.GR, ">" }, { Operator.GE, ">=" },
            { Operator.While, "WHILE" }, { Operator.Repeat, "REPEAT" }, { Operator.Until, "UNTIL" }, { Operator.For, "FOR" },
            { Operator.EndFor, "END_FOR" }, { Operator.Exit, "EXIT" }, { Operator.Switch, "CASE" }, { Operator.Of, "OF" },
            { Operator.EndSwitch, "END_CASE" }, { Operator.Else, "ELSE" }
        };

        static readonly Dictionary<Operator, Operator> s_negations = new Dictionary<Operator, Operator>
        {
            { Operator.Equal, Operator.NE }, { Operator.NE, Operator.Equal },
            { Operator.LES, Operator.GE }, { Operator.GE, Operator.LES },
            { Operator.GR, Operator.LE }, { Operator.LE, Operator.GR },
            { Operator.Less, Operator.Greater_Equal }, { Operator.Greater_Equal, Operator.Less },
            { Operator.Greater, Operator.Less_Equal }, { Operator.Less_Equal, Operator.Greater },
            { Operator.EQ_BOOL, Operator.NE_BOOL }, { Operator.NE_BOOL, Operator.EQ_BOOL }
        };

        static readonly HashSet<Operator> s_commutative = new HashSet<Operator>
        {
            Operator.Add, Operator.Multiply, Operator.And, Operator.Or, Operator.Xor, Operator.Min, Operator.Max,
            Operator.Equal, Operator.NE, Operator.EQ_BOOL, Operator.NE_BOOL
        };

        public static string OperatorText(Operator op)
        {
            string st;
            return s_texts.TryGetValue(op, out st) ? st : op.ToString().ToUpperInvariant();
        }

        public string GetOperatorText(Operator op)
        {
            return OperatorText(op);
        }

        public bool IsComparison(Operator op)
        {
            return s_negations.ContainsKey(op);
        }

        public Operator NegateCondition(Operator op)
        {
            Operator negation;
            if (!s_negations.TryGetValue(op, out negation))
                throw new ArgumentException("Not a comparison: " + op);
            return negation;
        }

        public bool IsCommutative(Operator op)
        {
            return s_commutative.Contains(op);
        }

        #endregion

        public string MakeUniqueLabel(string stKey)
        {
            return stKey + "_" + (++_nLabel);
        }

        public bool AddError(string stError)
        {
            _errors.Add(stError);
            if (CurrentExpression != null)
                CurrentExpression.AddError(stError);
            return true;
        }

        /// <summary>The stand-in compiler lets the generators compare case labels one by one: it makes no jump tables.</summary>
        public IJumpTable[] MakeJumpTables(ICaseStatement casest, int nMinEntries)
        {
            return new IJumpTable[0];
        }

        public ISignature FindSignature(int nSignatureId)
        {
            return _scope[nSignatureId];
        }

        public int GetInstancePtrOffset(ISignature signature)
        {
            throw new NotSupportedException("The stand-in compiler knows no program instances.");
        }

        public void SetCGAttributes(IExprement expr, ICodeGeneratorAttributes attr)
        {
            expr.CGAttributes = attr;
        }

        public ICodeGeneratorAttributes GetCGAttributes(IExprement expr)
        {
            return expr.CGAttributes;
        }

        /// <summary>A breakpoint at the code of the expression, listed with the breakpoints of the POU in work.</summary>
        public IBreakpoint SetBreakpoint(IExprement expr, int nOffset, int nSize)
        {
            var breakpoint = new Breakpoint(expr) { Offset = nOffset };
            var list = CurrentPOU == null ? null : CurrentPOU.BreakpointList as BreakpointList;
            if (list != null)
                list.Add(breakpoint);
            return breakpoint;
        }
    }
}
