// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IIECArrayType
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Composer.IArrayRange> Ranges { get; }
        PELTELOR.ElreVia.Composer.IIECType Base { get; }
    }
}
