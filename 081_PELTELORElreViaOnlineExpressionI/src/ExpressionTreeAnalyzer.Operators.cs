// The analyzer's state (missing from its file): the operators that online expressions support
// with their operand counts, those allowed inside an index access, the checking mode and the
// error found.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    internal sealed partial class ExpressionTreeAnalyzer
    {
        private Dictionary<Operator, int> _htOperandCount = new Dictionary<Operator, int>
        {
            { Operator.Add, 2 }, { Operator.Substraction, 2 }, { Operator.Multiply, 2 }, { Operator.Division, 2 }, { Operator.Mod, 2 },
            { Operator.And, 2 }, { Operator.Or, 2 }, { Operator.Xor, 2 }, { Operator.Not, 1 }, { Operator.Negate, 1 },
            { Operator.Equal, 2 }, { Operator.NE, 2 }, { Operator.LES, 2 }, { Operator.LE, 2 }, { Operator.GR, 2 }, { Operator.GE, 2 }
        };

        private Dictionary<Operator, int> _htOperandCountIndexAccess = new Dictionary<Operator, int>
        {
            { Operator.Add, 2 }, { Operator.Substraction, 2 }, { Operator.Multiply, 2 }, { Operator.Division, 2 }, { Operator.Mod, 2 }, { Operator.Negate, 1 }
        };

        private bool _bCheckIndexAccessExpression;

        private OnlineExpressionException _onlineExpressionException;

        internal OnlineExpressionException Exception
        {
            get { return _onlineExpressionException; }
        }
    }
}
