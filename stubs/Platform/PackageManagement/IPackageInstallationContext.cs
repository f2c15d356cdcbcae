// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackageInstallationContext
    {
        string CurrentCallDataValue { get; }

        string CurrentTargetProfile { get; }

        event System.EventHandler<PELTELOR.ElreVia.Utilities.LogItemExceptionEventArgs> LogItemException;

        event System.EventHandler<PELTELOR.ElreVia.Utilities.LogItemInfoEventArgs> LogItemInfo;

        event System.EventHandler<PELTELOR.ElreVia.Utilities.LogItemEventArgs> LogItem;

        string InstallationKey { get; }

        PELTELOR.ElreVia.Utilities.IPackage Package { get; }

        System.DateTime Timestamp { get; }

        bool NeedRestart { get; }

        event System.EventHandler<PELTELOR.ElreVia.PackageManagement.ItemProgressEventArgs> ItemProgress;

        event System.EventHandler<PELTELOR.ElreVia.PackageManagement.ComponentProgressEventArgs> ComponentProgress;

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

        bool AssertEnvironmentPrerequisites(out int componentId_1, out System.Exception ex);

        void SelectTypical();

        void SelectComplete();

        bool IsTargetProfileSelected(string stProfile);
        PELTELOR.ElreVia.PackageManagement.InstallationMode Mode { get; }

        string Log { get; set; }

        void ReportLogItemInfo(PELTELOR.ElreVia.Utilities.IItem item, string arg1);

        void ReportLogItemException(PELTELOR.ElreVia.Utilities.IItem item, System.Exception ex);

        void ReportLogItemInfo(PELTELOR.ElreVia.Utilities.IItem item, string stPattern, params object[] args);

        void ReportLogItem(PELTELOR.ElreVia.Utilities.IItem item);

        bool ReportPostInstallActionProgress(string stCurrentComponent, int nFinishedComponents, int nTotalComponents, string stCurrentAction, int nFinishedActions, int nTotalActions);

        void FlagNeedOptionProtection();

        void FlagNeedRestart();

        bool ReportItemProgress(string stCurrentComponent, string stCurrentItem, int nFinishedItems, int nTotalItems);

        bool DequeueAllFinalizations();

        bool ReportComponentProgress(string stCurrentComponent, int nFinishedComponents, int nTotalComponents);
    }
}
