/*
 * Represents a package entry that carries a visualization style file and installs it into, or
 * removes it from, the first source of the visualization styles repository. The style's display
 * name is read once from the file and cached. It locates the installed style for the target
 * checksum and for removal. Checksums hash the folder holding the style file. For the source, the
 * style is first installed into a throwaway repository source in a fresh temp folder, which is
 * removed again on dispose. Overwrite repeats create, and no step asks for a restart.
 */
using System;
using System.Xml;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	class VisualizationStyleItem
		: AbstractFileBasedItem, IVisualizationStyleItem
	{
		/// <summary>
		/// Cached display name read from the style file on the first access to DisplayName.
		/// </summary>
		private String _stDisplayName;

		public VisualizationStyleItem(XmlElement element, Package package)
			: base(element, package)
		{
		}

		public VisualizationStyleItem()
		{
		}

		protected override void CheckAllowedElements(XmlElement element)
		{
			// Only Path and Annotation child elements are accepted, and no attributes.
			XmlHelper.CheckAllowedElementsNoAttributes(element, new string[] { "Path", "Annotation" });
		}

		[Browsable(false)]
		public override ItemKind Kind
		{
			get { return ItemKind.VisualizationStyle; }
		}

		[Browsable(false)]
		public override string NativeKindText
		{
			get { return "Visualization syle"; }
		}

		[Browsable(false)]
		public override IEnumerable<string> LocalizedKindTexts
		{
			get { return GetLocalizedKindTexts("VisualizationStyle"); }
		}

		public override string GetKindText()
		{
			return Properties.Resources.VisualizationStyle;
		}

		/// <summary>
		/// Copies each property descriptor into a CustomPropertyDescriptor without an editor; only
		/// Path gets a description text.
		/// </summary>
		protected override PropertyDescriptorCollection GetCustomProperties(Attribute[] attributes)
		{
			PropertyDescriptorCollection col = TypeDescriptor.GetProperties(this, attributes, true);
			PropertyDescriptorCollection tmpCol = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
			foreach (PropertyDescriptor prop in col)
			{
				String stDescription = String.Empty;
				if (prop.Name == "Path")
				{
					stDescription = PropertyGridStrings.PropertyGridVisualisationStyleItemDescriptionAttributePath;
				}
				tmpCol.Add(new CustomPropertyDescriptor(prop, stDescription));
			}

			return tmpCol;
		}

		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_VisualizationStyle.htm";
		}

		public override string GetDataId(IPackageInstallationContext context)
		{
			return DisplayName;
		}

		/// <summary>
		/// Registers a repository source in a new GUID-named folder under the temp path and removes
		/// it again on dispose, so a style can be installed and hashed without touching the real
		/// sources.
		/// </summary>
		private class TempRepository : IDisposable
		{
			private IRepositorySource _repos;
			public TempRepository()
			{
				string stLocation = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
				_repos = APEnvironment.VisualizationStylesRepository.Sources.AddRepositorySource("TemporaryStylesRepositorySource", stLocation, false);
				Debug.Assert(_repos != null, "_repos != null");
			}

			public IRepositorySource Repository
			{
				get { return _repos; }
			}

			#region IDisposable Members

			public void Dispose()
			{
				APEnvironment.VisualizationStylesRepository.Sources.RemoveRepositorySource(_repos, true);
			}

			#endregion
		}

		/// <summary>
		/// Installing into the temporary source gives the same folder layout as a real install, so
		/// source and target hashes are comparable; the using block removes the source after
		/// hashing.
		/// </summary>
		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			using (TempRepository tempRepos = new TempRepository())
			{
				IVisualizationStyle style = APEnvironment.VisualizationStylesRepository.InstallVisualizationStyle(tempRepos.Repository, Path.ExtractedLocalPath);
				return GetStyleChecksum(tempRepos.Repository, style);
			}
		}

		/// <summary>
		/// Uses FindStyleUnchecked when the repository implements IVisualizationStylesRepository2,
		/// otherwise FindStyle; a style that is not found yields null instead of a hash.
		/// </summary>
		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			IRepositorySource mainRepos = APEnvironment.VisualizationStylesRepository.Sources[0];
			IVisualizationStyle style = null;
			if (APEnvironment.VisualizationStylesRepository is IVisualizationStylesRepository2)
			{
				style = ((IVisualizationStylesRepository2)APEnvironment.VisualizationStylesRepository).FindStyleUnchecked(DisplayName, mainRepos);
			}
			else
			{
				style = APEnvironment.VisualizationStylesRepository.FindStyle(DisplayName, mainRepos);
			}
			if (style == null)
			{
				return null;
			}
			return GetStyleChecksum(mainRepos, style);
		}

		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// Installs into Sources[0], the same source that the target checksum and delete
			// consult.
			IRepositorySource mainRepos = APEnvironment.VisualizationStylesRepository.Sources[0];
			APEnvironment.VisualizationStylesRepository.InstallVisualizationStyle(mainRepos, Path.ExtractedLocalPath);
			bNeedRestart = false;
		}

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			CreateTarget(context, out bNeedRestart);
		}

		/// <summary>
		/// Uninstalls only when a style with this display name is found in the first source; here
		/// plain FindStyle is used even when FindStyleUnchecked is available.
		/// </summary>
		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			IRepositorySource mainRepos = APEnvironment.VisualizationStylesRepository.Sources[0];
			IVisualizationStyle style = APEnvironment.VisualizationStylesRepository.FindStyle(DisplayName, mainRepos);
			if (style != null)
			{
				APEnvironment.VisualizationStylesRepository.UninstallVisualizationStyle(mainRepos, style);
			}
			bNeedRestart = false;
		}

		/// <summary>
		/// Hashes the whole directory containing the style's file, not the file alone.
		/// </summary>
		private string GetStyleChecksum(IRepositorySource repos, IVisualizationStyle style)
		{
			Debug.Assert(repos != null, "repos != null");
			Debug.Assert(style != null, "style != null");
			string stTargetPath = repos.GetFilePath(style.Identification);
			Debug.Assert(stTargetPath != null, "stTargetPath != null");
			return Common.CalculateDirectoryChecksum(System.IO.Path.GetDirectoryName(stTargetPath));
		}

		/// <summary>
		/// Creates a style object from the file only to read its identification's display name;
		/// caching it means later calls do not read the file again.
		/// </summary>
		private String DisplayName
		{
			get
			{
				if (_stDisplayName == null)
				{
					IVisualizationStyle style = APEnvironment.VisualizationStylesRepository.CreateVisualizationStyle(Path.ExtractedLocalPath);
					Debug.Assert(style != null, "style != null");
					Debug.Assert(style.Identification != null, "style.Identification != null");
					_stDisplayName = style.Identification.DisplayName;
				}
				Debug.Assert(_stDisplayName != null, "_stDisplayName != null");
				return _stDisplayName;
			}
		}

		public override Boolean RequiresElevation(IPackageInstallationContext context)
		{
			return false; // Nothing to do with the file system
		}

		protected override Boolean NeedOptionProtection(IPackageInstallationContext context)
		{
			return false; // Nothing to do with the file system
		}
	}
}
