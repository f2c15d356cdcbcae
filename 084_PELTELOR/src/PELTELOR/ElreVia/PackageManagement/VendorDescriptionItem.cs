#region Using directives

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;

#endregion

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Represents a vendor description item.
	/// </summary>
	[Serializable]
	internal class VendorDescriptionItem : AbstractFileBasedItem, IVendorDescriptionItem, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="VendorDescriptionItem"/> class that is initialized from an XML element.
		/// </summary>
		/// <param name="element">The initialization XML element.</param>
		/// <param name="package">The package this item belongs to.</param>
		internal VendorDescriptionItem(XmlElement element, Package package) : base(element, package)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VendorDescriptionItem"/> class with default values.
		/// </summary>
		internal VendorDescriptionItem()
		{
		}

		/// <summary>
		/// Checks whether an XML element contains at most the expected child elements and has no attributes.
		/// </summary>
		/// <param name="element">The element to be checked.</param>
		protected override void CheckAllowedElements(XmlElement element)
		{
			// Only Path and Annotation children are accepted; any other child element or any
			// attribute on the item element fails the check.
			XmlHelper.CheckAllowedElementsNoAttributes(element, new [] { "Path", "Annotation" });
		}

		[Browsable(false)]
		public override ItemKind Kind
		{
			get { return ItemKind.VendorDescription; }
		}

		[Browsable(false)]
		public override string NativeKindText
		{
			get { return "Vendor description"; }
		}

		[Browsable(false)]
		public override IEnumerable<string> LocalizedKindTexts
		{
			get { return GetLocalizedKindTexts("VendorDescriptionItem"); }
		}

		/// <summary>
		/// Returns a string that describes the kind of this item.
		/// </summary>
		/// <returns>The kind of this item.</returns>
		public override string GetKindText()
		{
			return Properties.Resources.VendorDescriptionItem;
		}

		/// <summary>
		/// Visually enhances an item's <see cref="PropertyDescriptorCollection"/> with the custom properties/attributes of
		/// <see cref="VendorDescriptionItem"/>s.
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
					stDescription = PropertyGridStrings.PropertyGridVendorDescriptionItemDescriptionAttributePath;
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
			return "ELREVIA_Package_Designer.chm::/PD_VendorDescription.htm";
		}

		#endregion

		#region IItem implementation

		/// <summary>
		/// The vendor id read from the description file identifies the installed data, so two
		/// packages with the same vendor id target the same entry.
		/// </summary>
		public override string GetDataId(IPackageInstallationContext context)
		{
			return VendorId.ToString(CultureInfo.InvariantCulture);
		}

		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			return Common.CalculateFileChecksum(Path.ExtractedLocalPath);
		}

		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			// The target checksum is taken from vendor.xml under the repository's
			// Additional\Vendors\<id> folder, which must be where ImportVendorDescription writes
			// it for source and target checksums to compare.
			return Common.CalculateFileChecksum(GetVendorPath(VendorId));
		}

		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// The system repository is preferred; otherwise the first source is used. With no
			// sources at all, Sources[0] throws.
			IRepositorySource systemRepository = Common.GetSystemDeviceRepository(APEnvironment.DeviceRepository.Sources);
			if (systemRepository != null)
			{
				APEnvironment.DeviceRepository.ImportVendorDescription(Path.ExtractedLocalPath, systemRepository);
			}
			else
			{
				APEnvironment.DeviceRepository.ImportVendorDescription(Path.ExtractedLocalPath, APEnvironment.DeviceRepository.Sources[0]);
			}
            bNeedRestart = false;
		}

		/// <summary>
		/// Import is used for both create and overwrite, so importing must replace an existing
		/// description with the same vendor id.
		/// </summary>
		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			CreateTarget(context, out bNeedRestart);
		}

		/// <summary>
		/// Removal uses the same repository choice as CreateTarget, so an item is removed from
		/// where it was imported.
		/// </summary>
		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			IRepositorySource systemRepository = Common.GetSystemDeviceRepository(APEnvironment.DeviceRepository.Sources);
			if (systemRepository != null)
			{
				APEnvironment.DeviceRepository.RemoveVendorDescription(VendorId, systemRepository);
			}
			else
			{
				APEnvironment.DeviceRepository.RemoveVendorDescription(VendorId, APEnvironment.DeviceRepository.Sources[0]);
			}
            bNeedRestart = false;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// The vendor id is loaded from the extracted file once and then cached. Later calls never
		/// reread the file, even if it changes.
		/// </summary>
		private int VendorId
		{
			get
			{
				if (!_nnVendorId.HasValue)
				{
					_nnVendorId = APEnvironment.DeviceRepository.LoadVendorDescription(Path.ExtractedLocalPath).VendorId;
				}
				Debug.Assert(_nnVendorId.HasValue);
				return _nnVendorId.Value;
			}
		}
		int? _nnVendorId;

	    private string GetVendorPath(int nVendorId)
		{
            string stSystemRepositoryLocation;

			IRepositorySource systemRepository = Common.GetSystemDeviceRepository(APEnvironment.DeviceRepository.Sources);
			if (systemRepository != null)
			{
				// LocationUrl is a URI, and LocalPath turns a file URI into a file system path.
				stSystemRepositoryLocation = new Uri(systemRepository.LocationUrl).LocalPath;
			}
			else
			{
				stSystemRepositoryLocation = new Uri(APEnvironment.DeviceRepository.Sources[0].LocationUrl).LocalPath;
			}
			string stVendorsPath = System.IO.Path.Combine(System.IO.Path.Combine(stSystemRepositoryLocation, "Additional"), "Vendors");
			// Vendor id 42 gives <repository>\Additional\Vendors\42\vendor.xml; the invariant
			// culture keeps the digits independent of the user locale.
			string stVendorPath = System.IO.Path.Combine(System.IO.Path.Combine(stVendorsPath, nVendorId.ToString(CultureInfo.InvariantCulture)), "vendor.xml");
			return stVendorPath;
		}

		#endregion

		/// <summary>
		/// The <see cref="VendorDescriptionItem"/> does not require elevation.
		/// </summary>
		public override bool RequiresElevation(IPackageInstallationContext context)
		{
			return false;
		}
		
		///	<summary>
		///	The <see cref="VendorDescriptionItem"/> usually is not checked for option protection.
		/// </summary>
		protected override bool NeedOptionProtection(IPackageInstallationContext context)
		{
			return false;
		}
	}
}
