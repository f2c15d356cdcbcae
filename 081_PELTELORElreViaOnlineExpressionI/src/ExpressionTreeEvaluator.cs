// The evaluator of an online expression (missing from the part): writes the expression as
// constant text, each watched part (a variable, component, index access or literal, found by the
// analyzer's key) replaced by its current reading, the operators and conversions around them kept.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// A visitor that fills _sb while walking the expression. Watched parts are written as
    /// readings, operator and conversion nodes recurse into their operands, and leaves that are not
    /// watched write nothing.
    /// </summary>
    internal sealed class ExpressionTreeEvaluator : AbstractExprVisitor
    {
        private Guid _gdOnlineApplication;
        private IExpression _expression;
        /// <summary>
        /// Looked up with the key ExpressionTreeAnalyzer.GetKeyOfExpression gives for a node; each
        /// entry's Value is read anew every time the text is built.
        /// </summary>
        private Dictionary<object, IOnlineVarRef> _onlineVarRefs;
        private IOnlineVarRefProvider2 _onlineVarRefProvider;
        private StringBuilder _sb;

        internal ExpressionTreeEvaluator(Guid gdOnlineApplication, IExpression expression, Dictionary<object, IOnlineVarRef> onlineVarRefs, IOnlineVarRefProvider2 onlineVarRefProvider)
        {
            _gdOnlineApplication = gdOnlineApplication;
            _expression = expression;
            _onlineVarRefs = onlineVarRefs;
            _onlineVarRefProvider = onlineVarRefProvider;
        }

        /// <summary>The expression with the current readings in place of its watched parts.</summary>
        internal string ConstantExpression
        {
            get
            {
                // A new builder is made per read, so every read of the property reflects the
                // readings at that moment.
                _sb = new StringBuilder();
                _expression.AcceptVisitor(this);
                return _sb.ToString();
            }
        }

        /// <summary>Writes the reading of a watched part; false when the part is not watched.</summary>
        private bool AppendReading(IExpression exp)
        {
            IOnlineVarRef varRef;
            if (!_onlineVarRefs.TryGetValue(ExpressionTreeAnalyzer.GetKeyOfExpression(_onlineVarRefProvider, exp), out varRef))
            {
                return false;
            }
            // Booleans become TRUE or FALSE. A float or double always shows a decimal point and at
            // least one decimal, in invariant culture, so 3 becomes 3.0 and 0.125 stays 0.125.
            object value = varRef.Value;
            if (value is bool)
            {
                _sb.Append((bool)value ? "TRUE" : "FALSE");
            }
            else if (value is float || value is double)
            {
                _sb.Append(Convert.ToDouble(value).ToString("0.0################", CultureInfo.InvariantCulture));
            }
            else if (value is string && !(varRef is ConstantOnlineVarRef))
            {
                _sb.Append('\'').Append(value).Append('\'');
            }
            else if (value != null)
            {
                // constants of string literals are kept quoted by the analyzer
                _sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            return true;
        }

        public override void visit(IOperatorExpression op)
        {
            // A watched operator node is replaced whole by its reading, and its operands are not
            // visited.
            if (AppendReading(op))
            {
                return;
            }
            IExpression[] operands = op.Operands;
            if (operands.Length == 1)
            {
                // Any one-operand operator other than Not is written as negation.
                _sb.Append(op.Code == Operator.Not ? "NOT " : "-").Append('(');
                operands[0].AcceptVisitor(this);
                _sb.Append(')');
                return;
            }
            _sb.Append('(');
            for (int i = 0; i < operands.Length; i++)
            {
                if (i > 0)
                {
                    // The same operator text goes between every pair of operands, so operands with
                    // readings 1, 2 and 3 under Add give (1 + 2 + 3).
                    _sb.Append(" ").Append(OperatorText(op.Code)).Append(" ");
                }
                operands[i].AcceptVisitor(this);
            }
            _sb.Append(')');
        }

        private static string OperatorText(Operator code)
        {
            switch (code)
            {
                case Operator.Add: return "+";
                case Operator.Substraction: return "-";
                case Operator.Multiply: return "*";
                case Operator.Division: return "/";
                case Operator.Equal: return "=";
                case Operator.NE: return "<>";
                case Operator.LES: return "<";
                case Operator.LE: return "<=";
                case Operator.GR: return ">";
                case Operator.GE: return ">=";
                case Operator.Mod: return "MOD";
                case Operator.And: return "AND";
                case Operator.Or: return "OR";
                // Every code not listed above is written as XOR.
                default: return "XOR";
            }
        }

        public override void visit(IConversionExpression conv)
        {
            // A conversion is never looked up as a watched part, only its operand is. From and To
            // are written in their string form, and the conversion wraps its operand's text.
            _sb.AppendFormat("{0}_TO_{1}(", conv.From, conv.To);
            conv.Exp.AcceptVisitor(this);
            _sb.Append(')');
        }

        public override void visit(ILiteralExpression literal)
        {
            // An unwatched literal, variable or access writes nothing; the false result is
            // ignored.
            AppendReading(literal);
        }

        public override void visit(IIndexAccessExpression indexaccess)
        {
            AppendReading(indexaccess);
        }

        public override void visit(ICompoAccessExpression compo)
        {
            AppendReading(compo);
        }

        public override void visit(IGlobalScopeExpression globexp)
        {
            AppendReading(globexp);
        }

        public override void visit(IVariableExpression variable)
        {
            AppendReading(variable);
        }

        public override void visit(IAddressExpression address)
        {
            AppendReading(address);
        }

        public override void visit(IDeRefAccessExpression deref)
        {
            AppendReading(deref);
        }
    }
}
