// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TextList
{
    public interface IGlobalTextListObject
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        string AddText(string stGroupName);
    }
}
