// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IProject
    {
        string Id { get; set; }

        int Handle { get; }

        Guid ActiveApplication { get; set; }

        bool Library { get; }

        ISVNode[] SelectedSVNodes { get; set; }

        bool Primary { get; }

        event ProjectChangedEventHandler ActiveApplicationChanged;

        string Path { get; set; }

        bool Dirty { get; }

        bool ContainsObjects { get; }

        event ProjectChangedEventHandler PathChanged;

        event ProjectChangedEventHandler DirtyChanged;

        bool HasAttribute(Guid providesLanguageModel);

        bool Close();

        void SelectSVNode(ISVNode2 driveCustomizationFolderNode, bool arg1);

        bool Save();

        IMetaObject Find(Guid projInfoProvider, bool arg1);

        IMetaObject GetObject(object communicationChannel, bool arg1);

        void SetDirty();

        void GetProfile(out Profile oldProfile, out string stOldProfileName);
    }
}
