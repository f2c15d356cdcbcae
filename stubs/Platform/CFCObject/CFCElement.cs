// Stand-in for the platform's CFC object plug-in: the base of the elements of a chart (boxes,
// inputs, outputs, jumps, labels, returns, composers, selectors, comments, connection marks): its
// input and output pins, its texts (the pins' names first, then what the kind of element adds), its
// parameters and the page it stands on. The kinds differ by their type guids and pin counts.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCObject
{
    public abstract class CFCElement : CFCItem, ICFCElement6
    {
        private CFCItemList _inputs;
        private CFCItemList _outputs;
        private CFCItemList _texts;

        [DefaultSerialization("Parameters")]
        [StorageVersion("3.3.0.0")]
        private List<ICFCParameter> _parameters = new List<ICFCParameter>();

        [DefaultSerialization("PreparedParameters")]
        [StorageVersion("3.3.0.0")]
        private List<ICFCParameter> _preparedParameters = new List<ICFCParameter>();

        [DefaultSerialization("KindOfCall")]
        [StorageVersion("3.3.0.0")]
        private KindOfCall _kindOfCall;

        [DefaultSerialization("EnEno")]
        [StorageVersion("3.3.0.0")]
        private bool _bEnEno;

        [DefaultSerialization("OwningPageId")]
        [StorageVersion("3.3.0.0")]
        private long _nOwningPageId = -1;

        [DefaultSerialization("PageArea")]
        [StorageVersion("3.3.0.0")]
        private PageArea _pageArea;

        [DefaultSerialization("ContainsExtensibleInputs")]
        [StorageVersion("3.3.0.0")]
        private bool _bContainsExtensibleInputs;

        [DefaultSerialization("Forced")]
        [StorageVersion("3.3.0.0")]
        private bool _bForced;

        private ICFCPage _owningPage;

        protected CFCElement()
        {
            _inputs = new CFCItemList(this, null);
            _outputs = new CFCItemList(this, null);
            _texts = new CFCItemList(this, null);
        }

        [DefaultSerialization("Inputs")]
        [StorageVersion("3.3.0.0")]
        private ICFCItem[] InputArray
        {
            get { return _inputs.ToArray(); }
            set { _inputs = new CFCItemList(this, value); }
        }

        [DefaultSerialization("Outputs")]
        [StorageVersion("3.3.0.0")]
        private ICFCItem[] OutputArray
        {
            get { return _outputs.ToArray(); }
            set { _outputs = new CFCItemList(this, value); }
        }

        [DefaultSerialization("Texts")]
        [StorageVersion("3.3.0.0")]
        private ICFCItem[] TextArray
        {
            get { return _texts.ToArray(); }
            set { _texts = new CFCItemList(this, value); }
        }

        public ICFCItemList Inputs
        {
            get { return _inputs; }
        }

        public ICFCItemList Outputs
        {
            get { return _outputs; }
        }

        public ICFCItemList Texts
        {
            get { return _texts; }
        }

        public IList<ICFCParameter> Parameters
        {
            get { return _parameters; }
        }

        public IList<ICFCParameter> PreparedParameters
        {
            get { return _preparedParameters; }
        }

        public IEnumerable<object> Items
        {
            get { return _inputs.Concat(_outputs).Concat(_texts).Cast<object>(); }
        }

        public KindOfCall KindOfCall
        {
            get { return _kindOfCall; }
            set { _kindOfCall = value; }
        }

        public bool EnEno
        {
            get { return _bEnEno; }
            set { _bEnEno = value; }
        }

        public virtual bool HasEnEno
        {
            get { return false; }
        }

        public virtual int MinInputPinCount { get { return 0; } }

        public virtual int MaxInputPinCount { get { return 0; } }

        public virtual int MinOutputPinCount { get { return 0; } }

        public virtual int MaxOutputPinCount { get { return 0; } }

        /// <summary>The page of the implementation object with the stored id.</summary>
        public ICFCPage OwningPage
        {
            get
            {
                ICFCImplementationObject impl = Implementation;
                return impl != null ? impl.Find(_nOwningPageId) as ICFCPage : _owningPage;
            }
            set
            {
                _owningPage = value;
                _nOwningPageId = value != null ? value.Id : -1;
            }
        }

        public long OwningPageId
        {
            get { return _nOwningPageId; }
        }

        public PageArea PageArea
        {
            get { return _pageArea; }
            set { _pageArea = value; }
        }

        public bool ContainsExtensibleInputs
        {
            get { return _bContainsExtensibleInputs; }
            set { _bContainsExtensibleInputs = value; }
        }

        public bool Forced
        {
            get { return _bForced; }
            set { _bForced = value; }
        }

        public bool CanForceValue
        {
            get { return false; }
        }

        public override bool HasExecutionOrder
        {
            get { return true; }
        }

        public string GetExpression(int index)
        {
            ICFCText text = index >= 0 && index < _texts.Count ? _texts[index] as ICFCText : null;
            return text != null ? text.Text : string.Empty;
        }

        public override IEnumerable<ICFCItem> SubItems
        {
            get { return _inputs.Concat(_outputs).Concat(_texts).Concat(_parameters).Concat(_preparedParameters); }
        }

        public override void Accept(AbstractCFCItemVisitor visitor)
        {
            if (visitor.DoAction(this))
            {
                foreach (ICFCItem item in _inputs.Concat(_outputs).Concat(_texts).ToList())
                    item.Accept(visitor);
            }
            visitor.DoActionFinal(this);
        }
    }
}
