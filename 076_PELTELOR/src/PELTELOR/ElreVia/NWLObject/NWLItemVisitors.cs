using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// The instance operand of a function block call names a variable of the box's type: its
    /// type follows the box type.
    /// </summary>
    internal class NWLInstanceOperandVisitor : AbstractNWLItemVisitor
    {
        protected override void DoAction(IBoxTreeBox ibtb)
        {
            if (ibtb.CallType == Operator.FB_Call && ibtb.Instance != null)
                ibtb.Instance.Type = ibtb.BoxType;
        }
    }

    /// <summary>Groups the branches (demuxes) of a tree by their branch number: number to element ids.</summary>
    internal class NWLBranchReferenceFinder : AbstractNWLItemVisitor
    {
        readonly LDictionary<int, LList<long>> _references;

        public NWLBranchReferenceFinder(LDictionary<int, LList<long>> references)
        {
            _references = references;
        }

        protected override void DoAction(IBoxTreeDemux ibtdm)
        {
            LList<long> ids;
            if (!_references.TryGetValue(ibtdm.VarId, out ids))
            {
                ids = new LList<long>();
                _references[ibtdm.VarId] = ids;
            }
            ids.Add(ibtdm.Id);
        }
    }

    /// <summary>Collects the elements of a network that match a condition.</summary>
    internal class CollectItemsVisitor : AbstractNWLItemVisitor
    {
        readonly Predicate<INWLItem> _match;
        readonly LList<INWLItem> _result = new LList<INWLItem>();

        public CollectItemsVisitor(Predicate<INWLItem> match)
        {
            _match = match;
        }

        public LList<INWLItem> Result
        {
            get { return _result; }
        }

        void Check(INWLItem item)
        {
            if (_match(item))
                _result.Add(item);
        }

        protected override void DoAction(IBoxTreeBox ibtb)
        {
            Check(ibtb);
        }

        protected override void DoAction(IBoxTreeOperand ibto)
        {
            Check(ibto);
        }

        protected override void DoAction(IBoxTreeAssign ibta)
        {
            Check(ibta);
        }

        protected override void DoAction(IOperand iop)
        {
            Check(iop);
        }

        protected override void DoAction(IILStatement iILStatement)
        {
            Check(iILStatement);
        }
    }
}
