// Stand-in for the platform's array access address info, second version: the bounds of the
// dimensions and the size of an element.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IArrayAccessAddressInfo2 : IArrayAccessAddressInfo
    {
        int BaseSize { get; }

        PELTELOR.ElreVia.Core.IArrayBounds[] Bounds { get; }
    }
}
