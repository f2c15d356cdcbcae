/*
 * Fills a tree table with the installed packages. Refill groups installations by package Id and
 * turns each group into a PackageNode root, whose children are PackageVersionNode rows when
 * versions are shown, then sorts the roots through PackageModelComparer. Each PackageNode shows
 * the newest installation of its group and, for IPackageInstallationInfo2 installations, starts an
 * asynchronous license query whose completion stores the result and raises a change event on the
 * model. The five columns added in the constructor are indexed 0 to 4 by GetValue and Compare in
 * both node types, so their order must stay in step.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PackageManagement;

using PELTELOR.ElreVia.PackageManagementUI.Properties;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	#region class PackageModel

	internal class PackageModel : AbstractTreeTableModel
	{
		#region members

		/// <summary>
		/// Count of package groups whose newest installation reports an update; it is reset and
		/// recomputed on every Refill.
		/// </summary>
		private int _numberOfAvailableUpdates = 0;

		#endregion members

		#region constructor

		/// <summary>
		/// Initializes a new instance of the PackageModel class.
		/// </summary>
		internal PackageModel()
		{
			// Column order fixes the indexes used by the nodes: 0 name with icon, 1 version, 2
			// installation date, 3 update info, 4 license info.
			UnderlyingModel.AddColumn(Resources.Name,			HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Resources.Version,		HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,     TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Resources.InstallationDate, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Resources.UpdateInfo,		HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,     TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Resources.LicenseInfo,	HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,     TextBoxTreeTableViewEditor.TextBox, false);
		}

		#endregion constructor

		#region methods

		internal void Refill(int nSortByColumn, bool bDisplayVersions)
		{
			// Clears the existing rows and the update count first, so calling Refill again
			// replaces the previous content rather than adding to it.
			UnderlyingModel.ClearRootNodes();
			_numberOfAvailableUpdates = 0;

			// A null result leaves the dictionary empty, so the model ends up with no rows and a
			// zero update count.
			IPackageInstallationInfo[] pkgs = APEnvironment.PackageEngine.GetInstalledPackages();
			Dictionary<Guid, List<IPackageInstallationInfo>> packages = new Dictionary<Guid, List<IPackageInstallationInfo>>();

			if (pkgs != null)
			{
				foreach (IPackageInstallationInfo pkg in pkgs)
				{
					// Installations flagged HideInUI are dropped before grouping, so they neither
					// appear as rows nor count as updates.
					if (pkg is IPackageInstallationInfo3 && ((IPackageInstallationInfo3)pkg).HideInUI)
						continue;
					List<IPackageInstallationInfo> installs;
					// Groups installations by Id: the first installation of an Id creates its list
					// and later ones are appended. Example: A 1.0, B 2.0, A 1.1 give two groups, A
					// with two entries and B with one.
					packages.TryGetValue(pkg.Id, out installs);
					if (installs == null)
					{
						installs = new List<IPackageInstallationInfo>();
						packages[pkg.Id] = installs;
					}
					installs.Add(pkg);
				}
				foreach (List<IPackageInstallationInfo> pkgs2 in packages.Values)
				{
					// Only the highest Version in a group decides whether the group counts as an
					// update. In the example, A is counted only if A 1.1 reports an update type
					// other than NoUpdate.
					IPackageInstallationInfo latest = null;
					foreach (IPackageInstallationInfo pi in pkgs2)
					{
						if (latest == null || pi.Version > latest.Version)
							latest = pi;
					}
					if (latest != null)
					{
						if ((latest is IPackageInstallationInfo2) && ((IPackageInstallationInfo2)latest).UpdateInfo.UpdateType != UpdateType.NoUpdate)
							_numberOfAvailableUpdates++;
					}
				}
			}

			// One root node per Id; bDisplayVersions decides whether the node gets one child per
			// installation.
			foreach (KeyValuePair<Guid, List<IPackageInstallationInfo>> kvp in packages)
			{
				PackageNode packageNode = new PackageNode(kvp.Value, bDisplayVersions, this);
				UnderlyingModel.AddRootNode(packageNode);
			}
			// Roots are ordered by the column passed to Refill, through PackageModelComparer.
			UnderlyingModel.Sort(null, true, new PackageModelComparer(nSortByColumn));
		}
		#endregion methods

		#region properties
		
		internal int NumberOfAvailableUpdates
		{
			get { return _numberOfAvailableUpdates; }
		}
		
		#endregion properties
	}

	#endregion class PackageModel

	#region class PackageModelComparer

	/// <summary>
	/// Passes the comparison on to the Compare method of the matching node type.
	/// </summary>
	internal class PackageModelComparer : IComparer
	{
		#region members

		private int _nSortByColumn;

		#endregion members

		#region constructor

		/// <summary>
		/// Initializes a new instance of the PackageModelComparer class.
		/// </summary>
		/// <param name="nSortByColumn"></param>
		internal PackageModelComparer(int nSortByColumn)
		{
			_nSortByColumn = nSortByColumn;
		}

		#endregion constructor

		#region IComparer members
		
		public int Compare(object x, object y)
		{
			if (x is PackageNode && y is PackageNode)
			{
				return ((PackageNode)x).Compare((PackageNode)y, _nSortByColumn);
			}
			else if (x is PackageVersionNode && y is PackageVersionNode)
			{
				return ((PackageVersionNode)x).Compare((PackageVersionNode)y, _nSortByColumn);
			}
			// Two nodes of different types, or objects that are not these nodes, compare as equal.
			return 0;
		}

		#endregion IComparer members
	}

	#endregion class PackageModelComparer

	#region class PackageNode

	/// <summary>
	/// One row per package Id, showing the name, icon, date and update info of its newest
	/// installation, plus a license state that arrives asynchronously.
	/// </summary>
	internal class PackageNode : ITreeTableNode
	{
		#region members

		private string _infoText = String.Empty;
		private string _updateURL = String.Empty;
		private string _updateInfo = String.Empty;
		private string _updateVersion = String.Empty;
		/// <summary>
		/// Empty array when versions are hidden, so ChildCount, HasChildren and GetChild behave as
		/// they would for a leaf.
		/// </summary>
		private PackageVersionNode[] _childNodes;
		private Guid _packageId;
		private Version _newestVersion;
		private Bitmap _bitmap;
		private string _stName;
		private DateTime _dtTimestamp;
		/// <summary>
		/// License code shown in column 4: -3 until the asynchronous query completes, then the
		/// query's result.
		/// </summary>
		private int _licenseStatus;
		private UpdateType _updateType;
		private bool _isStorePackage;
		private string _skuNumber;

		private AbstractTreeTableModel _model;
		/// <summary>
		/// Started in the constructor for installations implementing IPackageInstallationInfo2;
		/// completion is reported through GetLicenseStateCompleted.
		/// </summary>
		private AsyncOperationCallManager _asyncCallManager = new AsyncOperationCallManager();
		
		#endregion members

		#region constructor

		/// <summary>
		/// Initializes a new instance of the PackageNode class.
		/// </summary>
		/// <param name="packages"></param>
		internal PackageNode(List<IPackageInstallationInfo> packages, bool bDisplayVersions, AbstractTreeTableModel model)
		{
			// A null or empty list throws, because the row needs at least one installation to take
			// its data from.
			if (packages == null)
			{
				throw new ArgumentNullException("packages");
			}
			if (packages.Count == 0)
			{
				throw new ArgumentException("packages is empty.");
			}
			_model = model;
			IPackageInstallationInfo p = null;
			// Picks the installation with the highest Version. With equal versions, the earlier
			// one in the list is kept because the comparison is strict.
			foreach (IPackageInstallationInfo pkg in packages)
			{
				if (p == null || pkg.Version > p.Version)
					p = pkg;
			}

			System.Diagnostics.Debug.Assert(p != null);

			_newestVersion	= p.Version;
			_packageId		= p.Id;
			if (p is IPackageInstallationInfo2)
			{
				IPackageInstallationInfo2 pi2 = (IPackageInstallationInfo2)p;
				// Store packages get update text in column 3 only for free or paid updates; the
				// resource string is formatted with the update's version.
				if (pi2.StorePackage)
				{
					if (pi2.UpdateInfo.UpdateType == UpdateType.FreeUpdateAvailable)
						_infoText = String.Format(Properties.Resources.FreeUpdateAvailable, pi2.UpdateInfo.Version);
					else if (pi2.UpdateInfo.UpdateType == UpdateType.UpdateAvailable)
						_infoText = String.Format(Properties.Resources.UpdateAvailable, pi2.UpdateInfo.Version);
					else
						_infoText = String.Empty;

					if (p.Icon != null)
					{
						// The package's own icon is redrawn with bicubic interpolation into a new
						// 16x16 bitmap, so icons of any size fit the row.
						Bitmap bm = Bitmap.FromHicon(p.Icon.Handle);
						_bitmap = new Bitmap(16, 16);
						using (Graphics g = Graphics.FromImage(_bitmap))
						{
							g.InterpolationMode = InterpolationMode.HighQualityBicubic;
							g.DrawImage(bm, 0, 0, 16, 16);
						}
					}
					else
					{
						// Without an icon of their own, store packages use the store icon, or its
						// update variant when any update type other than NoUpdate is reported.
						if (pi2.UpdateInfo.UpdateType == UpdateType.NoUpdate)
							_bitmap = Bitmap.FromHicon(Resources.Ico_PackageManager_Store.Handle);
						else
							_bitmap = Bitmap.FromHicon(Resources.Ico_PackageManager_Store_Update.Handle);
					}
				}
				else
				{
					if (p.Icon != null)
					{
						Bitmap bm = Bitmap.FromHicon(p.Icon.Handle);
						_bitmap = new Bitmap(16, 16);
						using (Graphics g = Graphics.FromImage(_bitmap))
						{
							g.InterpolationMode = InterpolationMode.HighQualityBicubic;
							g.DrawImage(bm, 0, 0, 16, 16);
						}
					}
					else
						_bitmap = Bitmap.FromHicon(Resources.Ico_PackageManager.Handle);
					// Non-store packages never show update text, although their update data is
					// still stored below.
					_infoText = String.Empty;
				}
				_updateType = pi2.UpdateInfo.UpdateType;
				_updateURL = pi2.UpdateInfo.UpdateURL;
				_updateInfo = pi2.UpdateInfo.Info;
				_updateVersion = pi2.UpdateInfo.Version;
				_isStorePackage	= pi2.StorePackage;
				_skuNumber = String.Empty;
				if (pi2.StoreInfo != null)
				{
					_skuNumber = pi2.StoreInfo.SKUNumber;
				}
				// Marks the license state as being searched until GetLicenseStateCompleted
				// replaces it.
				_licenseStatus = -3;
				// The handler is attached before the call, so a completion raised during
				// GetLicenseStateAsync is still received.
				_asyncCallManager.GetLicenseStateCompleted += new System.ComponentModel.AsyncCompletedEventHandler(GetLicenseStateCompleted);
				_asyncCallManager.GetLicenseStateAsync(pi2);
			}
			else
			{
				// Installations without IPackageInstallationInfo2 have no update or store data and
				// start no license query. _licenseStatus therefore stays 0, and column 4 shows
				// LicenseActive.
				if (p.Icon != null)
				{
					Bitmap bm = Bitmap.FromHicon(p.Icon.Handle);
					_bitmap = new Bitmap(16, 16);
					using (Graphics g = Graphics.FromImage(_bitmap))
					{
						g.InterpolationMode = InterpolationMode.HighQualityBicubic;
						g.DrawImage(bm, 0, 0, 16, 16);
					}
				}
				else
					_bitmap = Bitmap.FromHicon(Resources.Ico_PackageManager.Handle);
				_infoText = String.Empty;
			}
			// Name and timestamp also come from the newest installation.
			_stName			= p.Name.LocalizedString;
			_dtTimestamp	= p.Timestamp;

			if (bDisplayVersions)
			{
				// Children follow the order of the input list, one per installation, the newest
				// included.
				_childNodes = new PackageVersionNode[packages.Count];
				for (int i = 0; i < packages.Count; i++)
				{
					_childNodes[i] = new PackageVersionNode(this, packages[i]);
				}
			}
			else
			{
				_childNodes = new PackageVersionNode[0];
			}
		}

		private void GetLicenseStateCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
		{
			// The event args are cast to LicenseStateAsyncCompletedEventArgs to read the integer
			// license code.
			_licenseStatus = (e as LicenseStateAsyncCompletedEventArgs).Result;
			if (_model != null)
			{
				// Parent is always null for a PackageNode, so the index passed is 0.
				int parentIndex = Parent != null ? Parent.GetIndex(this) : 0;
				// Notifies the model's listeners that this node has changed, now that the license
				// column has a new value.
				_model.RaiseChanged(new TreeTableModelEventArgs(this, parentIndex, this));
			}
			if (_asyncCallManager != null)
			{
				// Detaches the handler after the completion. A new delegate for the same method
				// and target removes the one added in the constructor.
				_asyncCallManager.GetLicenseStateCompleted -= new System.ComponentModel.AsyncCompletedEventHandler(GetLicenseStateCompleted);
			}
		}
		#endregion constructor

		#region methods
		#endregion methods

		#region properties
		
		internal Guid PackageId
		{
			get { return _packageId; }
		}

		internal string Name
		{
			get { return _stName; }
		}

		internal string SKUNumber
		{
			get { return _skuNumber; }
		}

		internal Version NewestVersion
		{
			get { return _newestVersion; }
		}

		internal UpdateType UpdateType
		{
			get { return _updateType; }
		}

		internal bool IsStorePackage
		{
			get { return _isStorePackage; }
		}
					
		internal string UpdateURL
		{
			get { return _updateURL; }
		}

		internal string UpdateInfo
		{
			get { return _updateInfo; }
		}

		internal string UpdateVersion
		{
			get { return _updateVersion; }
		}

		#endregion properties

		#region ITreeTableNode members

		public int ChildCount
		{
			get { return _childNodes.Length; }
		}

		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
		{
			return _childNodes[nIndex];
		}

		public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
		{
			// Returns -1 when the node is not one of this row's children.
			return Array.IndexOf<ITreeTableNode>(_childNodes, node);
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					// Pairs the scaled icon with the localized name; this cell data type matches
					// the IconLabel renderer given to the first column.
					return new IconLabelTreeTableViewCellData(_bitmap, _stName);
				case 1:
					return _newestVersion.ToString();
				case 2:
					// Date of the newest installation, formatted with the current culture's short
					// date pattern.
					return _dtTimestamp.ToShortDateString();
				case 3:
					return _infoText;
				case 4:
					// Any code outside -3 to 2 shows an empty cell.
					switch (_licenseStatus)
					{
						case -3:
							return Resources.LicenseInfoSearching;
						case -2:
							return Resources.LicenseInfoNotAvailable;
						case -1:
							return Resources.LicenseNotRequired;
						case 0:
							return Resources.LicenseActive;
						case 1:
							return Resources.LicenseInactive;
						case 2:
							return Resources.LicenseMissing;
						default:
							return string.Empty;
					}
				default:
					// Any index outside 0 to 4 throws.
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get { return _childNodes.Length > 0; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
		{
			get { return null; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			PackageVersionNode n = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = n;
		}

		#endregion ITreeTableNode members

		#region internal methods

		/// <summary>
		/// Column 0 sorts by name ignoring case and column 1 by timestamp. Every other column falls
		/// back to the name, so the version, update and license columns do not order the roots by
		/// their own values.
		/// </summary>
		internal int Compare(PackageNode other, int nSortByColumn)
		{
			switch (nSortByColumn)
			{
				case 0:
					return String.Compare(_stName, other._stName, true);
				case 1:
					return _dtTimestamp.CompareTo(other._dtTimestamp);
			}
			return String.Compare(_stName, other._stName, true);
		}

		#endregion internal methods
	}

	#endregion class PackageNode

	#region class PackageVersionNode

	/// <summary>
	/// Leaf row for a single installation, showing the parent's name with its own icon, version and
	/// date; its update and license cells stay empty.
	/// </summary>
	internal class PackageVersionNode : ITreeTableNode
	{
		#region members

		private PackageNode _parentNode;

		private Bitmap _bitmap;
		private Version _version;
		private DateTime _dtTimestamp;

		#endregion members

		#region constructor

		/// <summary>
		/// Initializes a new instance of the PackageVersionNode class.
		/// </summary>
		/// <param name="package"></param>
		internal PackageVersionNode(PackageNode parentNode, IPackageInstallationInfo package)
		{
			if (package == null)
			{
				throw new ArgumentNullException("package");
			}
			_parentNode = parentNode;

			// The installation's own icon is scaled to 16x16 as in the parent. Otherwise it gets
			// the store or plain package icon, with no update variant here.
			if (package.Icon != null)
			{
				Bitmap bm = Bitmap.FromHicon(package.Icon.Handle);
				_bitmap = new Bitmap(16, 16);
				using (Graphics g = Graphics.FromImage(_bitmap))
				{
					g.InterpolationMode = InterpolationMode.HighQualityBicubic;
					g.DrawImage(bm, 0, 0, 16, 16);
				}
			}
			else if (package is IPackageInstallationInfo2 && ((IPackageInstallationInfo2)package).StorePackage == true)
			{
				_bitmap = Bitmap.FromHicon(Resources.Ico_PackageManager_Store.Handle);
			}
			else
			{
				_bitmap = Bitmap.FromHicon(Resources.Ico_PackageManager.Handle);
			}
			_version		= package.Version;
			_dtTimestamp	= package.Timestamp;
		}

		#endregion constructor

		#region methods
		#endregion methods

		#region properties

		internal Version Version
		{
			get { return _version; }
		}
		
		#endregion properties


		#region ITreeTableNode members

		public int ChildCount
		{
			get { return 0; }
		}
	
		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					// Uses the parent's name, so each version row carries the name of the package
					// it belongs to.
					return new IconLabelTreeTableViewCellData(_bitmap, _parentNode.Name);
				case 1:
					return _version.ToString();
				case 2:
					return _dtTimestamp.ToShortDateString();
				case 3:
					return String.Empty;
				case 4:
					return String.Empty;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
		{
			get { return _parentNode; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}

		#endregion ITreeTableNode members


		/// <summary>
		/// Column 1 orders by timestamp; column 0 and all other columns order by version.
		/// </summary>
		internal int Compare(PackageVersionNode other, int nSortByColumn)
		{
			switch (nSortByColumn)
			{
				case 0:
				default:
					return _version.CompareTo(other._version);
				case 1:
					return _dtTimestamp.CompareTo(other._dtTimestamp);
			}
		}
	}

	#endregion class PackageVersionNode
}
