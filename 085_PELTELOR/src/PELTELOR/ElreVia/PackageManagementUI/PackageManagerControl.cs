using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagementUI.Properties;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	/// <summary>
	/// The page of the package manager dialog: the installed packages (PackageModel), and buttons
	/// to install a package archive, to uninstall the selected packages and to search for updates.
	/// </summary>
	internal class PackageManagerControl : UserControl
	{
		private readonly InstallationMode _mode;
		private readonly PackageModel _model = new PackageModel();
		private readonly TreeTableView _view = new TreeTableView { Dock = DockStyle.Fill };
		private readonly CheckBox _displayVersions = new CheckBox { Text = "Display versions", AutoSize = true };
		private readonly Button _install = new Button { Text = "Install...", AutoSize = true };
		private readonly Button _uninstall = new Button { Text = "Uninstall...", AutoSize = true };
		private readonly Button _updates = new Button { Text = "Search updates", AutoSize = true };

		public PackageManagerControl(InstallationMode mode)
		{
			_mode = mode;
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
			buttons.Controls.AddRange(new Control[] { _install, _uninstall, _updates, _displayVersions });
			Controls.Add(_view);
			Controls.Add(buttons);
			_view.Model = _model;
			_install.Click += (s, e) => Install();
			_uninstall.Click += (s, e) => Uninstall();
			_updates.Click += (s, e) => { ((IPackageEngine3)APEnvironment.PackageEngine).SearchForNewPackageUpdates(); Refill(); };
			_displayVersions.CheckedChanged += (s, e) => Refill();
			Refill();
		}

		internal PackageModel Model
		{
			get { return _model; }
		}

		/// <summary>
		/// The store's update search is offered only where the store is shown.
		/// </summary>
		public void SetStoreControlVisibility(bool bVisible)
		{
			_updates.Visible = bVisible;
		}

		internal void Refill()
		{
			_model.Refill(0, _displayVersions.Checked);
		}

		private void Install()
		{
			using (var dialog = new OpenFileDialog { Filter = "Packages (*.package)|*.package" })
			{
				if (dialog.ShowDialog(FindForm()) != DialogResult.OK)
					return;
				IPackage package;
				using (Stream stream = File.OpenRead(dialog.FileName))
					package = APEnvironment.PackageEngine.LoadCompressedPackage(stream);
				IPackageInstallationContext context = APEnvironment.PackageEngine is IPackageEngine7
					? ((IPackageEngine7)APEnvironment.PackageEngine).CreateContext(package, _mode, false, dialog.FileName)
					: APEnvironment.PackageEngine.CreateContext(package);
				new PackageUIService().ShowInstallationWizard(FindForm(), context, dialog.FileName);
			}
			Refill();
		}

		private void Uninstall()
		{
			IPackageInstallationContext[] contexts = _view.SelectedNodes.Cast<TreeTableViewNode>()
				.Select(node => _view.GetModelNode(node) as PackageNode)
				.Where(node => node != null)
				.Select(node => APEnvironment.PackageEngine.GetInstalledPackage(node.PackageId, node.NewestVersion))
				.Where(context => context != null)
				.ToArray();
			new PackageUIService().ShowUninstallationWizard(FindForm(), contexts);
			Refill();
		}
	}
}
