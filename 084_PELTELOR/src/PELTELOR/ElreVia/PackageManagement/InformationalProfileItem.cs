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
	/// Represents a informational profile item.
	/// </summary>
	[Serializable]
	internal class InformationalProfileItem : AbstractFileBasedItem, IInformationalProfileItem, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InformationalProfileItem"/> class that is initialized from an XML element.
		/// </summary>
		/// <param name="element">The initialization XML element.</param>
		/// <param name="package">The package this item belongs to.</param>
		internal InformationalProfileItem(XmlElement element, Package package) : base(element, package)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InformationalProfileItem"/> class with default values.
		/// </summary>
		internal InformationalProfileItem()
		{
		}

		/// <summary>
		/// Checks whether an XML element contains at most the expected child elements and has no attributes.
		/// </summary>
		/// <param name="element">The element to be checked.</param>
		protected override void CheckAllowedElements(XmlElement element)
		{
			// Only Path and Annotation children are allowed, with no attributes.
			XmlHelper.CheckAllowedElementsNoAttributes(element, new [] { "Path", "Annotation" });
		}

		[Browsable(false)]
		public override ItemKind Kind
		{
			get { return ItemKind.InformationalProfile; }

		}

		[Browsable(false)]
		public override string NativeKindText
		{
			get { return "Informational profile"; }
		}

		[Browsable(false)]
		public override IEnumerable<string> LocalizedKindTexts
		{
			get { return GetLocalizedKindTexts("InformationalProfileItem"); }
		}

		/// <summary>
		/// Returns a string that describes the kind of this item.
		/// </summary>
		/// <returns>The kind of this item.</returns>
		public override string GetKindText()
		{
			return Properties.Resources.InformationalProfileItem;
		}

		/// <summary>
		/// Visually enhances an item's <see cref="PropertyDescriptorCollection"/> with the custom properties/attributes of
		/// <see cref="InformationalProfileItem"/>s.
		/// </summary>
		/// <param name="attributes">An array of attributes to use as a filter.</param>
		/// <returns>The item's properties.</returns>
		protected override PropertyDescriptorCollection GetCustomProperties(Attribute[] attributes)
		{
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this, attributes, true);
			PropertyDescriptorCollection newProps = new PropertyDescriptorCollection(new PropertyDescriptor[0]);

			foreach (PropertyDescriptor prop in props)
			{
				string stDescription = string.Empty;
				if (prop.Name == "Path")
				{
					stDescription = PropertyGridStrings.PropertyGridInformationalItemDescriptionAttributePath;
				}

				newProps.Add(new CustomPropertyDescriptor(prop, stDescription));
			}

			return newProps;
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
			return "ELREVIA_Package_Designer.chm::/PD_InformationalProfile.htm";
		}

		#endregion

		#region IItem Members

		public override string GetDataId(IPackageInstallationContext context)
		{
			return System.IO.Path.GetFileNameWithoutExtension(Path.ExtractedLocalPath);
		}

		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			return Common.CalculateProfileChecksum(Profile.FromFile(Path.ExtractedLocalPath));
		}

		/// <summary>
		/// A missing or unreadable installed profile gives null, the same as no target, instead of
		/// throwing.
		/// </summary>
		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			try
			{
				string stProfileName = System.IO.Path.GetFileNameWithoutExtension(Path.ExtractedLocalPath);
				return Common.CalculateProfileChecksum(ComponentManager.Singleton.InformationalProfileList.GetProfile(stProfileName));
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Unlike ProfileItem, no restart is requested and no shortcuts are created.
		/// </summary>
		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			ComponentManager.Singleton.InformationalProfileList.ImportProfile(Path.ExtractedLocalPath);
			bNeedRestart = false;
		}

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			CreateTarget(context, out bNeedRestart);
		}

		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			string stProfileName = System.IO.Path.GetFileNameWithoutExtension(Path.ExtractedLocalPath);
			ComponentManager.Singleton.InformationalProfileList.DeleteProfile(stProfileName);
			bNeedRestart = false;
		}

        /// <summary>
        /// The <see cref="InformationalProfileItem"/> requires elevation.
        /// </summary>
        public override bool RequiresElevation(IPackageInstallationContext context)
        {
            return true;
        }

        ///	<summary>
        ///	The <see cref="InformationalProfileItem"/> usually is not checked for option protection.
        /// </summary>
        protected override bool NeedOptionProtection(IPackageInstallationContext context)
        {
            return false;
        }
        #endregion
    }
}
