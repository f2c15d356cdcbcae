// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ILibManEditorViewFactory4 : PELTELOR.ElreVia.LibManEditor.ILibManEditorViewFactory3
    {
        bool SupportsVariableSelection { get; }

        System.Windows.Forms.Control CreateView(PELTELOR.ElreVia.LibManObject.ILibManItem item, int nProjectHandle, System.Guid objectGuid, PELTELOR.ElreVia.Core.LanguageModel.ILibManEditor owner, bool bTopLevelItem);

        System.Windows.Forms.Control CreateView(PELTELOR.ElreVia.LibManObject.ILibManItem item, int nProjectHandle, System.Guid objectGuid, PELTELOR.ElreVia.Core.LanguageModel.ILibManEditor owner, bool bTopLevelItem, string variableToSelect, out System.Windows.Forms.Control variableControlToFocus);
    }
}
