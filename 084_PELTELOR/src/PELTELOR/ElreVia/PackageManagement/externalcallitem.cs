/*
 * Package item that runs external programs: an optional Installation process when the target is
 * created or overwritten, and an optional Uninstallation process when it is deleted. Both are
 * parsed as ProcessInfo from the item's XML. Execute starts a process, waits for it and maps its
 * exit code through the process's Exits rules to either a normal return or an
 * ApplicationException. The fixed source and target checksums always differ. RemoveObject lets a
 * container clear either process slot by reference.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PackageManagement
{  
    // Not Undo-aware
    internal class ExternalCallItem : AbstractItem, IExternalCallItem2, IItemShouldBeExecutedUnconditionally, IContainerObject, IHasAssociatedOnlineHelpTopic
    {
        
        // Construction
        internal ExternalCallItem(XmlElement element, Package package)
        {
            // The package is not checked here; ProcessInfo passes it on to each ProcessExit, which
            // rejects null.
            if (element == null)
                throw new ArgumentNullException("element");

            // No attributes allowed
            XmlHelper.CheckAllowedElementsNoAttributes(element, new string[] {"Installation", "Uninstallation", "Annotation"});

			// Both sections are optional. An item with neither still installs and uninstalls, but
			// Execute returns at once for a null process.
			XmlElement installationElement = XmlHelper.GetOptionalSingleElement(element, "Installation");
            if (installationElement != null)
                Installation = new ProcessInfo(installationElement, package);
            XmlElement uninstallationElement = XmlHelper.GetOptionalSingleElement(element, "Uninstallation");
            if (uninstallationElement != null)
                Uninstallation = new ProcessInfo(uninstallationElement, package);

			// Annotation
			_stAnnotation = XmlHelper.GetOptionalStringElement(element, "Annotation");
        }

		// required if we implement non-generic deserialization
        internal ExternalCallItem()
        {
        }

        // IExternalCallItem Members
        [Browsable(true)]
        [TypeConverter(typeof(ProcessInfoConverter))]
        public IProcessInfo Installation { get; set; }
        [TypeConverter (typeof(ProcessInfoConverter))]
        [Browsable(true)]
        public IProcessInfo Uninstallation { get; set; }

        // IItem Members
        [Browsable(false)]
        public override ItemKind Kind
        {
            get
            {
                return ItemKind.ExternalCall;
            }
        }
        [Browsable(false)]
        public override string NativeKindText
        {
            get
            {
                return "External call";
            }
        }
        [Browsable(false)]
        public override IEnumerable<String> LocalizedKindTexts
        {
            // Returns ALL localized strings
            get
            {				
				// The key selects this item kind's entries when all localized kind texts are
				// collected.
				return GetLocalizedKindTexts("ExternalCallItem");
            }
        }
        public override string GetKindText()
        {
			return PackageManagement.Properties.Resources.ExternalCallItem;
        }
        public override string GetDataText()
        {
			// Only the file-name part is shown, with Installation preferred over Uninstallation;
			// for example "tools\setup.exe" becomes "setup.exe". Environment variables are not
			// expanded first.
			if (Installation != null)
			{
				return Path.GetFileName(Installation.FileName);
			}
			else if (Uninstallation != null)
			{
				return Path.GetFileName(Uninstallation.FileName);
			}
			else
			{
				return string.Empty;
			}
        }
		/// <summary>
		/// Builds an identity from both commands without expanding them. For example, setup.exe
		/// with "/q" and remove.exe with "/x" give: INSTALLATION: "setup.exe" /q; UNINSTALLATION:
		/// "remove.exe" /x. With neither process set, the result is an empty string.
		/// </summary>
		public override string GetDataId(IPackageInstallationContext context)
		{
			System.Text.StringBuilder sbUniqueId = new System.Text.StringBuilder();

			if (Installation != null)
			{
				sbUniqueId.AppendFormat("INSTALLATION: \"{0}\" {1}", Installation.FileName, Installation.Arguments);
			}
			if (Uninstallation != null)
			{
				if (sbUniqueId.Length > 0)
				{
					// The separator is added only when an installation part was already written.
					sbUniqueId.Append("; ");
				}
				sbUniqueId.AppendFormat("UNINSTALLATION: \"{0}\" {1}", Uninstallation.FileName, Uninstallation.Arguments);
			}

			return sbUniqueId.ToString();
		}

		// For external call items checksumming makes no sense
		// --> set checksums so that install / uninstall is always done.
		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			return "1";
		}

		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			return "0";
		}

		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// Change working directory to the package path of the package being installed
			// to be able to find the executables.
			string sCurDirs = Directory.GetCurrentDirectory();
			// The working directory is process-wide. It is switched only when the current one is
			// known and the context offers a non-empty PackagePath, so relative file names can
			// resolve against the extracted package. Otherwise they resolve against whatever
			// directory is current.
			IPackageInstallationContext6 cntxt6 = context as IPackageInstallationContext6;
			if ((!string.IsNullOrEmpty(sCurDirs)) && (cntxt6 != null) && (!string.IsNullOrEmpty(cntxt6.PackagePath)))
            {
				Directory.SetCurrentDirectory(cntxt6.PackagePath);
            }

			// The finally block restores the previous directory even when the program fails or
			// Execute throws for an error exit.
			try
			{
				Execute(Installation);

				bNeedRestart = false;
			}
			finally
			{
				// The same non-empty check as above, so a directory that was never captured is
				// never restored.
				if (!string.IsNullOrEmpty(sCurDirs))
				{
					Directory.SetCurrentDirectory(sCurDirs);
				}
			}
		}
        /// <summary>
        /// Overwriting runs the installation again, including the change of working directory.
        /// </summary>
        public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Redo installation
            CreateTarget(context, out bNeedRestart);
        }

        public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Unlike CreateTarget, this runs without switching the working directory to the
            // package path.
            Execute(Uninstallation);

            bNeedRestart = false;
        }

        private void Execute(IProcessInfo processInfo)
        {
            // avoid exception later in Common.ExpandEnvironmentVariables( ) since Arguments is a null reference
            if (processInfo == null)
                return;
            
            // A null processInfo returns before this point, so deleting or creating with an unset
            // slot does nothing.
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.Arguments = Common.ExpandEnvironmentVariables(processInfo.Arguments);
            psi.CreateNoWindow = processInfo.CreateNoWindow;
            // These entries are added to the environment the new process inherits, and an entry
            // with an existing name replaces the inherited value.
            foreach (KeyValuePair<string, string> pair in processInfo.EnvironmentVariables)
                psi.EnvironmentVariables[pair.Key] = pair.Value;
            psi.ErrorDialog = false;
            psi.FileName = Common.ExpandEnvironmentVariables(processInfo.FileName);
            // UseShellExecute must be false for ProcessStartInfo.EnvironmentVariables to reach the
            // child process.
            psi.UseShellExecute = false;

            // Blocks until the program ends, with no timeout.
            Process p = Process.Start(psi);
            p.WaitForExit();
            int nExitCode = p.ExitCode;

            IProcessExit defaultProcessExit = null;
            
            // The first rule whose Code equals the exit code decides: an error rule throws and any
            // other rule returns. Rules with a null Code are only remembered, and the last one
            // wins. Example: rules [Code 0 not error, null error]; exit 0 returns, exit 3 matches
            // nothing and falls to the error fallback, which throws. With no rules at all, every
            // exit code counts as success.
            foreach (IProcessExit exit in processInfo.Exits)
            {
                if (exit.Code != null)
                {
                    if (exit.Code.Value == nExitCode)
                    {
                        if (exit.IsError)
                        {
                            string stError;
                            if ((exit.Message != null) && (!string.IsNullOrEmpty(exit.Message.LocalizedString)))
                            {
                                stError = exit.Message.LocalizedString;
                            }
                            else
                            {
                                // The generic text is formatted with the unexpanded file name, the
                                // arguments and the exit code as arguments 0, 1 and 2.
                                stError = string.Format(PackageManagement.Properties.Resources.ExternalCallError, processInfo.FileName, processInfo.Arguments, nExitCode);
                            }
                            throw new ApplicationException(stError);
                        }
                        return;
                    }
                }
                else
                    defaultProcessExit = exit;
            }
            // With no fallback rule, or a fallback that is not an error, an unmatched exit code
            // counts as success.
            if (defaultProcessExit != null && defaultProcessExit.IsError)
            {
                string stError;
                if ((defaultProcessExit.Message != null) && (!string.IsNullOrEmpty(defaultProcessExit.Message.LocalizedString)))
                {
                    stError = defaultProcessExit.Message.LocalizedString;
                }
                else
                {
                    stError = string.Format(PackageManagement.Properties.Resources.ExternalCallError, processInfo.FileName, processInfo.Arguments, nExitCode);
                }
                throw new ApplicationException(stError);
            }
		}

        public override bool RequiresElevation(IPackageInstallationContext context)
        {
            // Elevation is needed as soon as either program fails Common.ExecuteAccess, which is
            // checked on the unexpanded file name.
            if (Installation != null)
            {
                if (!Common.ExecuteAccess(Installation.FileName))
                    return true;
            }
            if (Uninstallation != null)
            {
                if (!Common.ExecuteAccess(Uninstallation.FileName))
                    return true;
            }

            return false;
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            // Installation is preferred. The topic is given only when the process object
            // implements IHasAssociatedOnlineHelpTopic, as ProcessInfo does.
            if (Installation != null && Installation is IHasAssociatedOnlineHelpTopic)
                return "ELREVIA_Package_Designer.chm::/PD_Installation.htm";
            if (Uninstallation != null && Uninstallation is IHasAssociatedOnlineHelpTopic)
                return "ELREVIA_Package_Designer.chm::/PD_Uninstallation.htm";
            return null;
        }

		/// <summary>
		/// This container holds only its two fixed process slots and takes no added children.
		/// </summary>
		public bool AcceptsChild(object child)
		{
			return false;
		}

		/// <summary>
		/// Adding objects is not supported; only RemoveObject changes the slots.
		/// </summary>
		public void AddObject(object obj)
		{
			throw new NotSupportedException();
		}

		public void RemoveObject(object obj)
		{
			// Avoid NREs when obj is null and compare with reference equality
			// (rather than by implementing operator equals on the process info, which is an object that is exposed to the ElreVia scripting API) 
			if (Installation == obj)
			{
				// Only one slot is cleared per call, Installation first, and an object that
				// matches neither slot leaves the item unchanged.
				Installation = null;
			}
			else if (Uninstallation == obj)
			{
				Uninstallation = null;
			}
		}

		/// <summary>
		/// External call items report that they need no option protection.
		/// </summary>
		protected override bool NeedOptionProtection(IPackageInstallationContext context)
		{
			return false;
		}        
	}
}
