using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
	/// <summary>
	/// The packages whose types a project uses and the chosen profile lacks: per package whether
	/// to add it to the profile, its name, and the installed version to add.
	/// </summary>
	public class AddOnModel : AbstractTreeTableModel
	{
		public const int COLUMN_USE = 0;
		public const int COLUMN_PACKAGE = 1;
		public const int COLUMN_VERSION = 2;

		public AddOnModel()
		{
			UnderlyingModel.AddColumn(Strings.ColumnUse, HorizontalAlignment.Center, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
			UnderlyingModel.AddColumn(Strings.ColumnPackage, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, false);
			UnderlyingModel.AddColumn(Strings.ColumnVersion, HorizontalAlignment.Left, GenericCellTreeTableViewRenderer.Generic, GenericCellTreeTableViewEditor.Silent, true);
		}

		/// <summary>
		/// One node per package that owns a missing type, checked. Its versions are the installed
		/// ones, newest first (the version the project used when none is installed); the version
		/// the project used is selected when installed.
		/// </summary>
		public void Refill(IEnumerable<MissingTypeInformation2> missingTypes)
		{
			UnderlyingModel.ClearRootNodes();
			foreach (IGrouping<Guid, MissingTypeInformation2> package in missingTypes.Where(m => Guid.Empty != m.OwningPackageId).GroupBy(m => m.OwningPackageId))
			{
				Version usedVersion = package.Select(m => m.OwningPackageVersion).Where(v => null != v).DefaultIfEmpty().Max();
				List<Version> versions = Common.InstalledPackages.Value.Where(p => p.Id == package.Key).Select(p => p.Version).Distinct().OrderByDescending(v => v).ToList();
				if (0 == versions.Count && null != usedVersion)
					versions.Add(usedVersion);
				int nSelection = Math.Max(0, versions.IndexOf(usedVersion));
				UnderlyingModel.AddRootNode(new AddOnNode(this, package.Key, package.First().OwningPackageName,
					new FixedChoiceCellTreeTableViewCellData(nSelection, versions)));
			}
		}
	}
}
