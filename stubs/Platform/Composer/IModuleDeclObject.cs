// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleDeclObject
    {
        ITextDocument DeclText { get; }

        IMetaObject MetaObject { get; }

        string Signature { get; }
    }
}
