// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProject
    {
        string Id { get; set; }

        int Handle { get; }

        System.Guid ActiveApplication { get; set; }

        bool Library { get; }

        PELTELOR.ElreVia.Core.Objects.ISVNode[] SelectedSVNodes { get; set; }

        bool Primary { get; }

        event PELTELOR.ElreVia.Core.Objects.ProjectChangedEventHandler ActiveApplicationChanged;

        string Path { get; set; }

        bool Dirty { get; }

        bool ContainsObjects { get; }

        event PELTELOR.ElreVia.Core.Objects.ProjectChangedEventHandler PathChanged;

        event PELTELOR.ElreVia.Core.Objects.ProjectChangedEventHandler DirtyChanged;

        bool HasAttribute(System.Guid providesLanguageModel);

        bool Close();

        void SelectSVNode(PELTELOR.ElreVia.Core.Objects.ISVNode2 driveCustomizationFolderNode, bool arg1);

        bool Save();

        PELTELOR.ElreVia.Core.Objects.IMetaObject Find(System.Guid projInfoProvider, bool arg1);

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObject(object communicationChannel, bool arg1);

        void SetDirty();

        void GetProfile(out PELTELOR.ElreVia.Core.Components.Profile oldProfile, out string stOldProfileName);
    }
}
