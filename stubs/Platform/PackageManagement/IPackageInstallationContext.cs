// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageInstallationContext
    {
        string CurrentCallDataValue { get; }

        string CurrentTargetProfile { get; }

        event EventHandler<LogItemExceptionEventArgs> LogItemException;

        event EventHandler<LogItemInfoEventArgs> LogItemInfo;

        event EventHandler<LogItemEventArgs> LogItem;

        string InstallationKey { get; }

        IPackage Package { get; }

        DateTime Timestamp { get; }

        bool NeedRestart { get; }

        event EventHandler<ItemProgressEventArgs> ItemProgress;

        event EventHandler<ComponentProgressEventArgs> ComponentProgress;

        string GetTargetDirectory(int id);

        string[] GetSelectedTargetProfiles();

        int[] GetSelectedComponents();

        void SelectComponent(int id, bool bSelect);

        bool IsComponentSelected(int nComponentId);

        void SetTargetDirectory(int targetDirectoryId, string targetDirectory);

        int[] GetRequiredTargetDirectoryIdsToConfigure();

        void SelectTargetProfile(string targetProfileName, bool bSelect);

        string[] CalculatePossibleTargetProfiles();

        bool RequiresTargetProfile();

        bool AssertEnvironmentPrerequisites(out int componentId_1, out Exception ex);

        void SelectTypical();

        void SelectComplete();

        bool IsTargetProfileSelected(string stProfile);
        InstallationMode Mode { get; }

        string Log { get; }

    }
}
