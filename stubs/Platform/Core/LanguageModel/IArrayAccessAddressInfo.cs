// Stand-in for the platform's array access address info: an element of an array, by the base and the
// index expressions.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IArrayAccessAddressInfo : IAddressInfo
    {
        IAddressInfo[] Indexes { get; }

        IAddressInfo Base { get; }
    }
}
