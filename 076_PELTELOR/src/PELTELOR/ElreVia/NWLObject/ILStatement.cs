/*
 * One instruction line of a network's IL view: operator, prefix and postfix text plus an operand,
 * each starting empty or as a fresh Operand. NWLItemVisitor processes the statement before its
 * operand, and Network.GetItemById searches both.
 */
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    [TypeGuid("{17D8C4A5-B3E9-4F20-9C6A-48E2F1D0B735}")]
    public class ILStatement : AbstractNWLItem, IILStatement
    {
        [DefaultSerialization("Operator")]
        string _stOperator = "";

        [DefaultSerialization("PreFix")]
        string _stPreFix = "";

        [DefaultSerialization("PostFix")]
        string _stPostFix = "";

        [DefaultSerialization("Operand")]
        IOperand _operand = new Operand();

        public string Operator
        {
            get { return _stOperator; }
            set { _stOperator = value; }
        }

        public string PreFix
        {
            get { return _stPreFix; }
            set { _stPreFix = value; }
        }

        public string PostFix
        {
            get { return _stPostFix; }
            set { _stPostFix = value; }
        }

        public IOperand Operand
        {
            get { return _operand; }
            // May be set to null; the visitor and the item finder then skip it.
            set { _operand = value; }
        }
    }
}
