// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCText : ICFCItem, ICFCItem4
    {
        long Id { get; }

        string Text { get; set; }

        bool Modifiable { get; set; }

        IOwningList OwningList { get; }

        void Accept(AbstractCFCItemVisitor arg0);
    }
}
