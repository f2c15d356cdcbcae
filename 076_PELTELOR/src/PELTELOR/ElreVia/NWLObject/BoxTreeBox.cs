/*
 * A box node is an operator, function or function block call with typed input and output
 * parameters, input subtrees, output operands and an instance operand. Input subtrees and their
 * per-input flags live in two parallel lists. Every insert and remove changes both lists together,
 * so index i of one always matches index i of the other. The snippet-related members answer
 * constants, so this box never supplies ST code of its own.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    [TypeGuid("{E2B6F813-09A4-4C57-8F3D-6B1A7C5E2D90}")]
    public class BoxTreeBox : BoxTree, IBoxTreeBox8
    {
        [DefaultSerialization("BoxType")]
        string _stBoxType = "";

        [DefaultSerialization("CallType")]
        Operator _callType = Operator.Unknown;

        /// <summary>
        /// For a function block call, an OperandExpr that is empty or still "???" marks the
        /// instance as unnamed, and a hidden instance is declared for it.
        /// </summary>
        [DefaultSerialization("Instance")]
        Operand _instance = new Operand();

        [DefaultSerialization("InputParams")]
        ParamList _inputParams = new ParamList();

        [DefaultSerialization("OutputParams")]
        ParamList _outputParams = new ParamList();

        [DefaultSerialization("Outputs")]
        Outputs _outputs = new Outputs();

        [DefaultSerialization("Inputs")]
        List<IBoxTree> _inputs = new List<IBoxTree>();

        [DefaultSerialization("En")]
        EnEno _en = new EnEno();

        [DefaultSerialization("Eno")]
        EnEno _eno = new EnEno();

        [DefaultSerialization("InputFlags")]
        List<Flags> _inputFlags = new List<Flags>();

        public string BoxType
        {
            get { return _stBoxType; }
            set { _stBoxType = value; }
        }

        public Operator CallType
        {
            get { return _callType; }
            set { _callType = value; }
        }

        public IOperand Instance
        {
            get { return _instance; }
        }

        public IInputParams InputParams
        {
            get { return _inputParams; }
        }

        public IOutputParams OutputParams
        {
            get { return _outputParams; }
        }

        public IOutputs Outputs
        {
            get { return _outputs; }
        }

        public IBoxTree[] InputItemList
        {
            // Returns a copy, so changing the array leaves the box unchanged.
            get { return _inputs.ToArray(); }
        }

        /// <summary>Each input has its own modifiers, kept beside it.</summary>
        public IFlags2[] InputFlags
        {
            get { return _inputFlags.ToArray(); }
        }

        public void SetInputFlag(int indexInParent, IFlags2 inputFlags)
        {
            // Copies into the flags object already in that slot; an index outside the list throws.
            _inputFlags[indexInParent].CopyFrom(inputFlags);
        }

        public void InsertInputItem(int i, IBoxTree item)
        {
            _inputs.Insert(i, item);
            // A fresh Flags object keeps _inputFlags the same length as _inputs.
            _inputFlags.Insert(i, new Flags());
        }

        public void RemoveInputItem(int i)
        {
            _inputs.RemoveAt(i);
            _inputFlags.RemoveAt(i);
        }

        public void AppendInputItem(IBoxTree item)
        {
            // Inserting at the current count appends the item together with its flags slot.
            InsertInputItem(_inputs.Count, item);
        }

        public IEno Eno
        {
            get { return _eno; }
        }

        public IEn En
        {
            get { return _en; }
        }

        public ISTSnippet STSnippet
        {
            get { return null; }
        }

        public IMainOutputIndex MainOutputIndex
        {
            get { return null; }
        }

        public bool ProvidesSTSnippet
        {
            get { return false; }
        }

        public bool ContainsExtensibleInputs
        {
            get { return false; }
        }

        public override void Visit(IBoxTreeVisitor visitor)
        {
            visitor.VisitBox(this);
        }
    }
}
