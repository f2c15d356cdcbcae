// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleDeclObject
    {
        PELTELOR.ElreVia.TextDocument.ITextDocument DeclText { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        string Signature { get; }
    }
}
