// Stand-in for the platform's CFC object: a visitor that collects the items it visits that match
// a predicate.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Utilities
{
    public class CollectItemsVisitor : AbstractCFCItemVisitor
    {
        private readonly Predicate<ICFCItem> _predicate;
        private readonly List<ICFCItem> _result = new List<ICFCItem>();

        public CollectItemsVisitor(Predicate<ICFCItem> predicate)
        {
            _predicate = predicate;
        }

        public IEnumerable<ICFCItem> Result
        {
            get { return _result; }
        }

        private void Collect(ICFCItem item)
        {
            if (item != null && _predicate(item))
                _result.Add(item);
        }

        protected internal override bool DoAction(ICFCPage item) { Collect(item); return true; }

        protected internal override bool DoAction(ICFCElement item) { Collect(item); return true; }

        protected internal override void DoAction(ICFCPin item) { Collect(item); }

        protected internal override void DoAction(ICFCText item) { Collect(item); }

        protected internal override void DoAction(ICFCConnection item) { Collect(item); }

        protected internal override void DoAction(ICFCParameter item) { Collect(item); }
    }
}
