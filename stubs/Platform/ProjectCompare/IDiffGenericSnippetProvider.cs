// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffGenericSnippetProvider : IDiffGenericContentProviderBase
    {
        IDiffGenericContentProviderBase Parent { get; set; }

        void Finish(IObject obj, bool commit);

        bool IsDirty();

        IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx);
    }
}
