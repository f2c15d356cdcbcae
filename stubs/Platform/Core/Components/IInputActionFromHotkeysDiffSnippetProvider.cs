// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IInputActionFromHotkeysDiffSnippetProvider : PELTELOR.ElreVia.ProjectCompare.IDiffGenericSnippetProvider
    {
        PELTELOR.ElreVia.ProjectCompare.IDiffGenericContentProviderBase Parent { get; set; }

        void Initialize(object hotkeysProvider);

        void Finish(PELTELOR.ElreVia.Core.Objects.IObject obj, bool commit);

        bool IsDirty();
    }
}
