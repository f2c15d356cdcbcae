// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IClientSideLayoutCalculatorDescription
    {
        System.Guid TypeGuid { get; }

        string Description { get; }

        System.Exception CheckAvailability(PELTELOR.ElreVia.Core.Objects.ISymbolConfigObject8 instance, PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject);
    }
}
