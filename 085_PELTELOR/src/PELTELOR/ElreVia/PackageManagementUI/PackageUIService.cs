/*
 * Opens the package manager, installation and uninstallation dialogs modally. Whether an owner
 * window is given decides how each dialog appears; with no owner it shows in the taskbar.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	#region class PackageUIService

	[TypeGuid("{CCCE94F1-FD8D-433a-8BF5-1FD0EF68DDFD}")]
	public class PackageUIService : IPackageUIService2
	{
		#region IPackageUIService Members

		public void ShowPackageManager(System.Windows.Forms.IWin32Window owner)
		{
			PackageManagerDialog dlg;
			// With an owner, the store controls stay visible and the mode is InstallationOnly.
			// Without one, the store and the automatic update search are turned off and the enum's
			// default mode is used.
			if (owner != null)
			{
				dlg = new PackageManagerDialog(true, InstallationMode.InstallationOnly);
				dlg.ShowInTaskbar = false;
			}
			else
			{
				dlg = new PackageManagerDialog(false, default(InstallationMode));
				dlg.ShowInTaskbar = true;
			}
			dlg.ShowDialog(owner);
		}

		public System.Windows.Forms.DialogResult ShowInstallationWizard(System.Windows.Forms.IWin32Window owner, IPackageInstallationContext context)
		{
			return ShowInstallationWizard(owner, context, null);
		}

		public System.Windows.Forms.DialogResult ShowInstallationWizard(System.Windows.Forms.IWin32Window owner, IPackageInstallationContext context, string packageFile)
		{
			InstallationWizardDialog dlg = new InstallationWizardDialog();
			dlg.Initialize(context, packageFile);
			dlg.ShowInTaskbar = owner == null;
			return dlg.ShowDialog(owner);
		}

		public System.Windows.Forms.DialogResult ShowUninstallationWizard(System.Windows.Forms.IWin32Window owner, IPackageInstallationContext[] contexts)
		{
			// A null or empty list shows no dialog and reports OK, as if the wizard had finished.
			if (contexts == null || contexts.Length==0)
				return System.Windows.Forms.DialogResult.OK;

			UninstallationWizardDialog dlg = new UninstallationWizardDialog();
			dlg.Initialize(contexts);
			dlg.ShowInTaskbar = owner == null;
			return dlg.ShowDialog(owner);
		}

		#endregion
	}

	#endregion class PackageUIService
}
