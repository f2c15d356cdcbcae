// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IInputActionFromHotkeysDiffSnippetProvider : IDiffGenericSnippetProvider
    {
        IDiffGenericContentProviderBase Parent { get; set; }

        void Initialize(object hotkeysProvider);

        void Finish(IObject obj, bool commit);

        bool IsDirty();
    }
}
