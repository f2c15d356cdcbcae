// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IInputActionFromHotkeysDiffSnippetProvider : IDiffGenericSnippetProvider
    {

        void Initialize(object hotkeysProvider);
    }
}
