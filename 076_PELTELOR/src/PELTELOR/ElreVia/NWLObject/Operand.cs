/*
 * One operand of a network holds its expression text, a type, a comment, a Boolean marker and
 * flags. The expression starts as "???", which the snippet providers read as an unfilled operand.
 * An output holding it writes nothing, and a block instance holding it is treated as unnamed and
 * declared hidden.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    [TypeGuid("{3F2A9C61-7E04-4B8D-A1C5-92D6E0B7F413}")]
    public class Operand : AbstractNWLItem, IOperand2
    {
        [DefaultSerialization("OperandExpr")]
        string _stExpr = "???";

        [DefaultSerialization("Type")]
        string _stType = "";

        [DefaultSerialization("Comment")]
        string _stComment = "";

        [DefaultSerialization("Boolean")]
        bool _bBoolean;

        /// <summary>
        /// Read by NWLLanguageSnippetProvider for negation and for the jump, return, set and reset
        /// forms of a stored output.
        /// </summary>
        [DefaultSerialization("Flags")]
        Flags _flags = new Flags();

        public string OperandExpr
        {
            get { return _stExpr; }
            set { _stExpr = value; }
        }

        public string Type
        {
            get { return _stType; }
            set { _stType = value; }
        }

        public string Comment
        {
            get { return _stComment; }
            set { _stComment = value; }
        }

        public bool Boolean
        {
            get { return _bBoolean; }
            set { _bBoolean = value; }
        }

        public IFlags Flags
        {
            get { return _flags; }
        }
    }
}
