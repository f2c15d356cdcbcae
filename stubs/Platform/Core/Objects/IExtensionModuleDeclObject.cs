// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IExtensionModuleDeclObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        PELTELOR.ElreVia.Core.Objects.IDeclText DeclText { get; }
    }
}
