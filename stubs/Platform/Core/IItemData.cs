// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IItemData
    {
        string sDescription { get; }
        object usSubIndex { get; }

        object uiIndex { get; }

        string sValue { get; set; }

        string sDataType { get; }
    }
}
