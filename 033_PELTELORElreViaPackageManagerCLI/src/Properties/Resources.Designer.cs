namespace PELTELOR.ElreVia.PackageManagerCLI.Properties
{
    /// <summary>
    /// The texts of the package manager command line (Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.PackageManagerCLI.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static string AssertPrerequisitesFailed
        {
            get { return ResourceManager.GetString("AssertPrerequisitesFailed"); }
        }

        internal static string AtLeastOneOfInstallUninstallUninstallAllRequired
        {
            get { return ResourceManager.GetString("AtLeastOneOfInstallUninstallUninstallAllRequired"); }
        }

        internal static string CannotUseCommandLineOptionComponents
        {
            get { return ResourceManager.GetString("CannotUseCommandLineOptionComponents"); }
        }

        internal static string CannotUseCommandLineOptionTargetDirectories
        {
            get { return ResourceManager.GetString("CannotUseCommandLineOptionTargetDirectories"); }
        }

        internal static string CannotUseCommandLineOptionTargetProfiles
        {
            get { return ResourceManager.GetString("CannotUseCommandLineOptionTargetProfiles"); }
        }

        internal static string CreatePackageArchiveAndAnotherActionSpecified
        {
            get { return ResourceManager.GetString("CreatePackageArchiveAndAnotherActionSpecified"); }
        }

        internal static string IEngine6Required
        {
            get { return ResourceManager.GetString("IEngine6Required"); }
        }

        internal static string Initializing
        {
            get { return ResourceManager.GetString("Initializing"); }
        }

        internal static string InstallAndAnotherActionSpecified
        {
            get { return ResourceManager.GetString("InstallAndAnotherActionSpecified"); }
        }

        internal static string InvalidCommandLineOptionComponents
        {
            get { return ResourceManager.GetString("InvalidCommandLineOptionComponents"); }
        }

        internal static string InvalidCommandLineOptionCreatePackageArchive
        {
            get { return ResourceManager.GetString("InvalidCommandLineOptionCreatePackageArchive"); }
        }

        internal static string InvalidCommandLineOptionCulture
        {
            get { return ResourceManager.GetString("InvalidCommandLineOptionCulture"); }
        }

        internal static string InvalidCommandLineOptionTargetDirectories
        {
            get { return ResourceManager.GetString("InvalidCommandLineOptionTargetDirectories"); }
        }

        internal static string InvalidCommandLineOptionUninstall
        {
            get { return ResourceManager.GetString("InvalidCommandLineOptionUninstall"); }
        }

        internal static string LogItemException
        {
            get { return ResourceManager.GetString("LogItemException"); }
        }

        internal static string MissingCommandLineOptionProfile
        {
            get { return ResourceManager.GetString("MissingCommandLineOptionProfile"); }
        }

        internal static string NoComponentSelected
        {
            get { return ResourceManager.GetString("NoComponentSelected"); }
        }

        internal static string NoTargetProfileSelected
        {
            get { return ResourceManager.GetString("NoTargetProfileSelected"); }
        }

        internal static string PackageAlreadyInstalled
        {
            get { return ResourceManager.GetString("PackageAlreadyInstalled"); }
        }

        internal static string PackageEngineDoesNotSupportPackingPackages
        {
            get { return ResourceManager.GetString("PackageEngineDoesNotSupportPackingPackages"); }
        }

        internal static string PackageNotInstalled
        {
            get { return ResourceManager.GetString("PackageNotInstalled"); }
        }

        internal static string TargetDirectoryNotSpecified
        {
            get { return ResourceManager.GetString("TargetDirectoryNotSpecified"); }
        }

        internal static string TargetProfileNotAvailable
        {
            get { return ResourceManager.GetString("TargetProfileNotAvailable"); }
        }

        internal static string UninstallAllAndAnotherActionSpecified
        {
            get { return ResourceManager.GetString("UninstallAllAndAnotherActionSpecified"); }
        }

        internal static string UninstallAndAnotherActionSpecified
        {
            get { return ResourceManager.GetString("UninstallAndAnotherActionSpecified"); }
        }

        internal static string UninstallingPackage
        {
            get { return ResourceManager.GetString("UninstallingPackage"); }
        }

        internal static string Usage
        {
            get { return ResourceManager.GetString("Usage"); }
        }

    }
}
