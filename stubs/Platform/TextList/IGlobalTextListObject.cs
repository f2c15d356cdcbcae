// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    public interface IGlobalTextListObject
    {
        IMetaObject MetaObject { get; }

        string AddText(string stGroupName);
    }
}
