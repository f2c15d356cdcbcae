// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleDeclObject : IObject
    {
        ITextDocument DeclText { get; }

        string Signature { get; }
    }
}
