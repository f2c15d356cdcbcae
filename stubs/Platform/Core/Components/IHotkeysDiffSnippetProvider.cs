// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IHotkeysDiffSnippetProvider
    {
        IDiffGenericContentProviderBase Parent { get; set; }

        void Finish(IObject obj, bool commit);

        bool IsDirty();

        IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx);

        void Initialize(IHotkeysConfigurationProvider arg0);
    }
}
