/*
 * Helpers used by the profile dialogs: an administrator check, a lookup of the installed packages
 * that contain a plug-in, the folder and file writing for profiles, and storage of missing-type
 * lists in a project's auxiliary file. The installed-package list is fetched once through a Lazy
 * and shared by GetOwningPackages and ProfileExtensionDialog. Profiles are written with
 * BinaryFormatter into a stream from AuthFile.Create. Custom profiles go under
 * CustomInformationalProfilePath, whose folder is created first when absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Principal;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    internal static class Common
    {
        /// <summary>
        /// Returns false when no identity is available or when any exception is thrown while
        /// checking the role, so callers never see an error from it.
        /// </summary>
        internal static bool IsAdministrator()
        {
            try
            {
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = identity != null ? new WindowsPrincipal(identity) : null;
                return principal != null && principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The package engine is queried on first access, and that same list is returned for the
        /// rest of the process.
        /// </summary>
        internal static Lazy<IList<IPackageInstallationInfo>> InstalledPackages = new Lazy<IList<IPackageInstallationInfo>>(() => APEnvironment.PackageEngine.GetInstalledPackages());
        /// <summary>
        /// Lazy iterator: nothing is enumerated until the caller iterates. Packages not
        /// implementing IPackageInstallationInfo2 are skipped, and a package is yielded once even
        /// when several of its plug-ins match.
        /// </summary>
        internal static IEnumerable<IPackageInstallationInfo> GetOwningPackages(Guid plugInGuid)
        {
            foreach (IPackageInstallationInfo package in InstalledPackages.Value)
            {
                IPackageInstallationInfo2 ipackag2 = package as IPackageInstallationInfo2;

                if (ipackag2 != null && ipackag2.PluginInfos.Any(p => p.PluginGuid == plugInGuid))
                    yield return package;
            }
        }

        /// <summary>
        /// An OEM value for ObjectManagerUtils/CustomInformationalProfilePath is returned as is.
        /// Otherwise the path is built under common application data from the OEM product path
        /// component, or "ELREVIA" if none is set, e.g.
        /// &lt;CommonApplicationData&gt;\ELREVIA\CustomInformationalProfiles.
        /// </summary>
        internal static string CustomInformationalProfilePath
        {
            get
            {
                string stProductPathComponent = string.Empty;

                string stFolderName = @"CustomInformationalProfiles";

                // An OEM-configured full path wins outright, and the product component and folder
                // name are not applied to it.
                if (APEnvironment.Engine.OEMCustomization.HasValue(@"ObjectManagerUtils", @"CustomInformationalProfilePath"))
                {
                    return APEnvironment.Engine.OEMCustomization.GetStringValue(@"ObjectManagerUtils", @"CustomInformationalProfilePath");
                }
                else
                {
                    if (APEnvironment.Engine.OEMCustomization.HasValue(null, @"ProductPathComponent"))
                        stProductPathComponent 
                            = APEnvironment.Engine.OEMCustomization.GetStringValue(null, @"ProductPathComponent");
                    else
                        stProductPathComponent = @"ELREVIA";
                }

                // For example, with ProductPathComponent "Acme" this gives
                // <CommonApplicationData>\Acme\CustomInformationalProfiles.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), stProductPathComponent, stFolderName);
            }
        }

        /// <summary>
        /// The stream is closed in the finally block even when serialization throws. The exception
        /// itself still propagates to the caller.
        /// </summary>
        internal static void SaveProfile(Profile profile, string stPath)
        {
            Stream stream = null;
            try
            {
                stream = AuthFile.Create(stPath);
                BinaryFormatter format = new BinaryFormatter();
                format.Serialize(stream, profile);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

        }

        /// <summary>
        /// Any exception from creating the folder or writing the file is shown through the message
        /// service and is not rethrown to the caller.
        /// </summary>
        internal static void SaveCustomInformationalProfile(Profile profile, string stProfileName)
        {
            string stFilePath = string.Empty;
            // For example, profile name "Std_ext" becomes
            // <CustomInformationalProfilePath>\Std_ext.profile.
            stFilePath = Path.Combine(CustomInformationalProfilePath, stProfileName + ".profile");

            try
            {
                if (!Directory.Exists(CustomInformationalProfilePath))
                    Directory.CreateDirectory(CustomInformationalProfilePath);

                SaveProfile(profile, stFilePath);
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "ExceptionOnSaveCustomProfile");
            }
        }

        /// <summary>
        /// The whole list is serialized into memory first. The stream is then rewound to position 0
        /// so the object manager reads the entry from its start under the key
        /// "MissingTypeInformation".
        /// </summary>
        internal static void SaveToAuxilaryFile(int projectHandle, IList<MissingTypeInformation2> missingTypes)
        {
            var stream = new ChunkedMemoryStream();
            IFormatter fmt = new BinaryFormatter();
            fmt.Serialize(stream, missingTypes);
            stream.Flush();
            stream.Position = 0L;

            APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(projectHandle, "MissingTypeInformation", stream);
        }

        internal static IArchiveWriter CreateArchiveWriter(Stream stream)
        {
            var archiveWriter = APEnvironment.CreateNewBinaryArchiveWriter();
            // The writer is bound to the caller's stream with UTF-8 text encoding before being
            // returned.
            archiveWriter.Initialize(stream, Encoding.UTF8);
            return archiveWriter;
        }
    }
}
