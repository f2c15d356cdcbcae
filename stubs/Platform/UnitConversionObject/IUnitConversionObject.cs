// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.UnitConversionObject
{
    public interface IUnitConversionObject
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.IUnitConversionBase> ConversionList { get; }
    }
}
