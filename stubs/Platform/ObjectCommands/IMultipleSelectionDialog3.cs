// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ObjectCommands
{
    public interface IMultipleSelectionDialog3 : PELTELOR.ElreVia.ObjectCommands.IMultipleSelectionDialog2
    {
        bool AllSelected { get; }

        void Dispose();

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Core.Objects.IMultipleSelectionItem> GetSelectedItems();

        System.Windows.Forms.DialogResult ShowDialog(object form);

        void Initialize(System.Collections.Generic.ICollection<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub> owningObjects, System.Type typeForDialog, object icon, object icon3, string stTypeName, string[] selectedObjects, bool bAllObjectsSelected, PELTELOR.ElreVia.Core.Objects.ISelectionConfiguration selectionConfiguration, PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic onlineHelpTopics);

        void Initialize(PELTELOR.ElreVia.Core.Objects.IMultipleSelectionProvider multipleSelectionProvider, object icon, object icon2, string stTypeName, string[] selectedObjects, bool bAllObjectsSelected, PELTELOR.ElreVia.Core.Objects.ISelectionConfiguration selectionConfiguration, PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic onlineHelpTopics);
    }
}
