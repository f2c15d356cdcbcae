// Stand-in for the platform's action editor plug-in: as the POU editor, for the body of an action.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ActionEditor
{
    [TypeGuid("{cde46cd3-c5a2-409d-91ce-5e74d22f761a}")]
    public class ActionEditor : POUEditor.POUEditor, IActionEditor
    {
    }
}
