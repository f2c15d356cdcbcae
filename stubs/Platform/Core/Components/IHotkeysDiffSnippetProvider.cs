// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IHotkeysDiffSnippetProvider
    {
        PELTELOR.ElreVia.ProjectCompare.IDiffGenericContentProviderBase Parent { get; set; }

        void Finish(PELTELOR.ElreVia.Core.Objects.IObject obj, bool commit);

        bool IsDirty();

        PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode GetTree(PELTELOR.ElreVia.Core.Objects.IObject obj, PELTELOR.ElreVia.ProjectCompare.IDiffGenericSnippetContext ctx);

        void Initialize(PELTELOR.ElreVia.Core.Components.IHotkeysConfigurationProvider arg0);
    }
}
