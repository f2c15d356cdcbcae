// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.ObjectCommands
{
    public interface IMultipleSelectionDialog3 : IMultipleSelectionDialog2
    {
        bool AllSelected { get; }

        void Dispose();

        ICollection<IMultipleSelectionItem> GetSelectedItems();

        DialogResult ShowDialog(object form);

        void Initialize(ICollection<IMetaObjectStub> owningObjects, Type typeForDialog, object icon, object icon3, string stTypeName, string[] selectedObjects, bool bAllObjectsSelected, ISelectionConfiguration selectionConfiguration, IHasAssociatedOnlineHelpTopic onlineHelpTopics);

        void Initialize(IMultipleSelectionProvider multipleSelectionProvider, object icon, object icon2, string stTypeName, string[] selectedObjects, bool bAllObjectsSelected, ISelectionConfiguration selectionConfiguration, IHasAssociatedOnlineHelpTopic onlineHelpTopics);
    }
}
