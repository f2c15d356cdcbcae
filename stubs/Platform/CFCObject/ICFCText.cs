// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCText : ICFCItem, ICFCItem4
    {

        string Text { get; set; }

        bool Modifiable { get; set; }


    }
}
