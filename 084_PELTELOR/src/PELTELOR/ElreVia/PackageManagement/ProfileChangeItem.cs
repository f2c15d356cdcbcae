#region Using directives

using System;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

#endregion

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Represents a profile change item.
	/// </summary>
	[Serializable]
	internal class ProfileChangeItem : AbstractItem, IProfileChangeItem2, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ProfileChangeItem"/> class that is initialized from an XML element.
		/// </summary>
		/// <param name="element">The initialization XML element.</param>
		internal ProfileChangeItem (XmlElement element)
		{
			// Precondition checks
			if (element == null)
			{
				throw new ArgumentNullException ("element");
			}
			// The element is checked before any values are read, so unknown children fail before
			// parsing.
			XmlHelper.CheckAllowedElementsNoAttributes(element, new [] { "PlugIn", "Version", "Annotation" });
			
			_plugInGuid = XmlHelper.GetRequiredGuidElement(element, "PlugIn");
			_version = XmlHelper.GetRequiredVersionElement(element, "Version");
			_stAnnotation = XmlHelper.GetOptionalStringElement(element, "Annotation");
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProfileChangeItem"/> class with default values.
		/// </summary>
		internal ProfileChangeItem()
		{
		}

		[Browsable(true)]
		[Mandatory(MandatoryCheckType.Guid)]
		[TypeConverter(typeof(GuidConverter))]
		[LocalizedDisplayName("PropertyGridProfileChangeItemDisplayNameAttributePlugIn")]
		[LocalizedDescription("PropertyGridProfileChangeItemDescriptionAttributePlugIn")]
		public Guid PlugInGuid
		{
			get
			{
				return _plugInGuid;
			}
			set
			{
				_plugInGuid = value;
			}
		}

		[Browsable(true)]
		[TypeConverter(typeof(VersionConverter))]
		[Mandatory(MandatoryCheckType.Version)]
		[LocalizedDisplayName("PropertyGridProfileChangeItemDisplayNameAttributeVersion")]
		[LocalizedDescription("PropertyGridProfileChangeItemDescriptionAttributeVersion")]
		public Version Version
		{
			get
			{
				return _version;
			}
			set
			{
				_version = value;
			}
		}


		[Browsable(false)]
		public override ItemKind Kind
		{
			get { return ItemKind.ProfileChange; }
		}

		[Browsable(false)]
		public override string NativeKindText
		{
			get { return "Profile change"; }
		}

		[Browsable(false)]
		public override IEnumerable<string> LocalizedKindTexts
		{
			get { return GetLocalizedKindTexts("ProfileChangeItem"); }
		}

		/// <summary>
		/// Returns a string that describes the kind of this item.
		/// </summary>
		/// <returns>The kind of this item.</returns>
		public override string GetKindText()
		{
			return Properties.Resources.ProfileChangeItem;
		}

		/// <summary>
		/// Gets text representing the data in this item.
		/// </summary>
		/// <returns>A string representing the data in this item.</returns>
		public override string GetDataText()
		{
			// Only the plug-in GUID is shown; the version does not appear in the data text.
			return _plugInGuid.ToString();
		}

		/// <summary>
		/// A profile change item accepts no children.
		/// </summary>
		/// <param name="child">The child object.</param>
		/// <returns>Always false.</returns>
		public bool AcceptsChild(object child)
		{
			return false;
		}

		#region IHasAssociatedOnlineHelpTopic implementation

		/// <summary>
		/// Gets the keyword associated with this object.
		/// </summary>
		/// <returns>A string giving the keyword; or <c>null</c> if you do not want to specify a keyword.</returns>
		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		/// <summary>
		/// Gets the URL of the HTML help topic appropriate for the current instance.
		/// </summary>
		/// <returns>A string giving the URL; or <c>null</c> if you do not want to specify a URL.</returns>
		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_ProfileChange.htm";
		}

		#endregion

		#region IItem Members

		/// <summary>
		/// The id combines installation key, target profile and plug-in, so the same plug-in change
		/// in another profile or installation is tracked separately.
		/// </summary>
		public override string GetDataId(IPackageInstallationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			if (context.InstallationKey == null)
			{
				throw new ArgumentNullException("context.InstallationKey");
			}
			if (context.CurrentTargetProfile == null)
			{
				throw new ArgumentNullException("context.CurrentTargetProfile");
			}
			return String.Format("InstallationKey={0}; Profile={1}; PlugIn={2};", context.InstallationKey, context.CurrentTargetProfile, _plugInGuid.ToString());
		}

		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			// The version string is the checksum and is compared with the version stored in the
			// target profile by GetTargetChecksum.
			return _version.ToString();
		}

		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			if (context.CurrentTargetProfile == null)
			{
				throw new ArgumentNullException("context.CurrentTargetProfile");
			}
	
			try
			{
				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(context.CurrentTargetProfile);
				string stOriginator = GetOriginator(context);
				// Only the extension recorded for this installation key is read; changes made by
				// other originators are ignored.
				Version extensionVersion = profile.GetControlledExtension(stOriginator, _plugInGuid);
				return extensionVersion != null ? extensionVersion.ToString() : null;
			}
			catch
			{
				return null;
			}
		}

		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			if (context.CurrentTargetProfile == null)
			{
				throw new ArgumentNullException("context.CurrentTargetProfile");
			}

			Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(context.CurrentTargetProfile);
			string stOriginator = GetOriginator(context);
			// The change is made on a loaded copy and takes effect only when SaveProfile writes it
			// back.
			profile.AddControlledExtension(stOriginator, _plugInGuid, _version);
			ComponentManager.Singleton.ProfileList.SaveProfile(context.CurrentTargetProfile, profile);
			bNeedRestart = true;
		}

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			CreateTarget(context, out bNeedRestart);
		}

		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			if (context.CurrentTargetProfile == null)
			{
				throw new ArgumentNullException("context.CurrentTargetProfile");
			}

			// All failures, such as a deleted profile, are ignored so uninstalling can go on.
			try
			{
				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(context.CurrentTargetProfile);
				string stOriginator = GetOriginator(context);
				profile.RemoveControlledExtension(stOriginator, _plugInGuid);
				ComponentManager.Singleton.ProfileList.SaveProfile(context.CurrentTargetProfile, profile);
			}
			catch
			{
			}

			bNeedRestart = true;
		}

		#endregion

		private string GetOriginator(IPackageInstallationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			if (context.InstallationKey == null)
			{
				throw new ArgumentNullException("context.InstallationKey");
			}

			// Example: key "abc" gives originator "PackageManagement:abc", which links each
			// controlled extension to the installation that added it.
			return string.Format("PackageManagement:{0}", context.InstallationKey);
		}

		/// <summary>
		/// The <see cref="ProfileChangeItem"/> requires elevation.
		/// </summary>
		public override bool RequiresElevation(IPackageInstallationContext context)
		{
			return true;
		}

		///	<summary>
		///	The <see cref="ProfileChangeItem"/> usually is not checked for option protection.
		/// </summary>
		protected override bool NeedOptionProtection(IPackageInstallationContext context)
		{
			return false;
		}

		Guid _plugInGuid;
		Version _version;
	}
}
