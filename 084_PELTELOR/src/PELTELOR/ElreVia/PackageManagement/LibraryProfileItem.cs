/*
 * Represents a package item that carries a library profile file. On install, the file's Resolution
 * entries are imported into the managed library manager's profile. The source checksum is fixed at
 * "1". GetTargetChecksum returns null when an entry that LoadProfile reads from the package file
 * is missing from the first repository's profile, and "1" in all other cases, so the two differ
 * exactly when something is missing. CreateTarget and OverwriteTarget run the same import, and
 * deleting writes nothing. The item element may hold only Path and Annotation children and no
 * attributes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	internal class LibraryProfileItem : AbstractFileBasedItem, ILibraryProfileItem, IHasAssociatedOnlineHelpTopic 
	{
		internal LibraryProfileItem(XmlElement element, Package package)
			: base(element, package)
		{
		}

		public LibraryProfileItem()
			: base()
		{
		}
		
		#region AbstractFileBasedItem Members

		#region XML parsing

		/// <summary>
		/// Any other child element, any direct text under the item element, or any attribute on it
		/// raises an XmlSchemaException through XmlHelper.
		/// </summary>
		protected override void CheckAllowedElements(XmlElement element)
		{
			XmlHelper.CheckAllowedElementsNoAttributes(element, "Path", "Annotation");			
		}
		#endregion

		#endregion

		#region IDesignEntity Members

		[Browsable(false)]
		public override ItemKind Kind
		{
			get {
				return ItemKind.LibraryProfile;
			}
		}

		[Browsable(false)]
		public override String NativeKindText
		{
			get {
				return "LibraryProfile";
			}
		}

		[Browsable(false)]
		public override IEnumerable<String> LocalizedKindTexts
		{
			get {
				return GetLocalizedKindTexts("LibraryProfileItem");
			}
		}

		public override String GetKindText()
		{
			return Properties.Resources.LibraryProfileItem;
		}

		#endregion

		#region LibraryManager Members

		#region PropertyGrid		

		protected override PropertyDescriptorCollection GetCustomProperties(Attribute[] attributes)
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this, attributes, true);
			
			// Every property is kept but wrapped in a CustomPropertyDescriptor. Only Path gets a
			// description resource id; all others are wrapped with an empty id.
			PropertyDescriptorCollection retProps = new PropertyDescriptorCollection( new PropertyDescriptor[0] );

			foreach (PropertyDescriptor pd in properties) {				
				String resId = String.Empty;
				switch (pd.Name) {
					case ("Path"):
						resId = PropertyGridStrings.PropertyGridLibraryProfileItemDescriptionAttributePath;
						break;
				}
				retProps.Add(new CustomPropertyDescriptor(pd, resId));					 
			}
			return retProps;
		}
		#endregion
		#endregion
	
		#region IHasAssociatedOnlineHelpTopic Members

		public String GetOnlineHelpKeyword()
		{
			return null;
		}

		public String GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_LibraryProfile.htm";
		}
		#endregion

		#region IPackageManagementItem Members

		/// <summary>
		/// The id is the bare file name of the extracted profile, so "profiles/Base.xml" gives
		/// "Base".
		/// </summary>
		public override String GetDataId(IPackageInstallationContext context)
		{
			return System.IO.Path.GetFileNameWithoutExtension(this.Path.ExtractedLocalPath);
		}

		public override String GetSourceChecksum(IPackageInstallationContext context)
		{		
			return "1";
		}

		/// <summary>
		/// Builds the repository's entry strings with LoadProfile and looks up each entry string
		/// from the package file in that list. Having no repository skips the comparison. Any
		/// exception on the way also falls through to the final "1": a missing file, malformed XML,
		/// or a repository that is not IManagedLibraryRepository3 so the as-cast yields null.
		/// </summary>
		public override String GetTargetChecksum(IPackageInstallationContext context)
		{		
			if (APEnvironment.ManagedLibraryMgr.RepositoryCount > 0) {			
				IManagedLibraryRepository repository = APEnvironment.ManagedLibraryMgr.GetRepository(0);				
				try {				
					using (AuthFileStream fileStream = new AuthFileStream(Path.ExtractedLocalPath, FileMode.Open)) {					
						using (Stream repositoryStream = (repository as IManagedLibraryRepository3).OpenLibraryProfileStream()) {							
							List<String> profileEntries = new List<string>();							
							profileEntries.AddRange(LoadProfile(repositoryStream));						
							foreach (String stEntry in LoadProfile(fileStream)) {								
								if (!profileEntries.Contains(stEntry)) {									
									// A single missing entry is enough to report a differing
									// target. The using blocks still dispose both streams on this
									// early return.
									return null;								
								}							
							}						
						}					
					}				
				} catch {								
				}			
			}
			return "1";
		}

		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{		
			// The conflict callback answers true for every pair of existing and new entry the
			// import hands it.
			using (AuthFileStream stream = new AuthFileStream(Path.ExtractedLocalPath, FileMode.Open)) {							
				((IManagedLibraryManager5)APEnvironment.ManagedLibraryMgr).LibraryProfileMgr.Import(stream, delegate(ILibraryProfileEntry existingEntry, ILibraryProfileEntry newEntry) {
					return true;
				});			
			}			
			bNeedRestart = false;
		}		

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			CreateTarget(context, out bNeedRestart);
		}

		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			bNeedRestart = false;
		}

		/// <summary>
		/// Flattens each Resolution child of the root into one space-separated string: placeholder
		/// name, library text, compiler version, group name. For example, PlaceholderName="P",
		/// CompilerVersion="V", GroupName="G" with inner text "L" give "P L V G". A null or empty
		/// stream yields an empty array, and a missing attribute contributes an empty string.
		/// </summary>
		private static String[] LoadProfile(Stream stream)
		{
			List<String> entries = new List<String>();
			if (stream != null && stream.Length > 0) {
				XmlDocument document = new XmlDocument();
				// With no resolver, DTDs and external entities referenced by the profile are not
				// fetched.
				document.XmlResolver = null;
				document.Load(stream);
				foreach (XmlNode node in document.DocumentElement.ChildNodes) {
					XmlElement resolution = node as XmlElement;
					if (resolution != null && resolution.Name == "Resolution") {
						String stPlaceholderName = resolution.GetAttribute("PlaceholderName");
						String stCompilerVersion = resolution.GetAttribute("CompilerVersion");
						String stGroupName = resolution.GetAttribute("GroupName");
						String stLibrary = resolution.InnerText;
						entries.Add(String.Format("{0} {1} {2} {3}", stPlaceholderName, stLibrary, stCompilerVersion, stGroupName));
					}
				}
			}
			return entries.ToArray();
		}
		
		public override bool RequiresElevation(IPackageInstallationContext context)	
		{		
			return false;	
		}

		protected override bool NeedOptionProtection(IPackageInstallationContext context)
		{
			return false;
		}
		#endregion
	}
}
