using System;
using System.Collections;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// The entry of the location list of the device repository dialog that shows the descriptions
	/// of all repository sources.
	/// </summary>
	internal class AllRepositorySource : IRepositorySource
	{
		public string RepositoryName
		{
			get { return "<All repositories>"; }
			set { throw new InvalidOperationException("Cannot change the name of this entry"); }
		}

		public string LocationUrl
		{
			get { return string.Empty; }
			set { throw new InvalidOperationException("Cannot change the location of this entry"); }
		}

		public bool Internal
		{
			get { return true; }
		}

		public override string ToString()
		{
			return RepositoryName;
		}
	}

	/// <summary>
	/// An entry of the vendor list of the device repository dialog.
	/// </summary>
	internal class VendorObject
	{
		internal VendorObject(string stVendor)
		{
			Vendor = stVendor;
		}

		internal string Vendor { get; private set; }

		public override string ToString()
		{
			return Vendor;
		}

		public override bool Equals(object obj)
		{
			VendorObject other = obj as VendorObject;
			return other != null && other.Vendor == Vendor;
		}

		public override int GetHashCode()
		{
			return Vendor == null ? 0 : Vendor.GetHashCode();
		}
	}

	/// <summary>
	/// Orders repository sources by name.
	/// </summary>
	internal class RepositorySourceComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			return string.Compare(((IRepositorySource)x).RepositoryName, ((IRepositorySource)y).RepositoryName, StringComparison.OrdinalIgnoreCase);
		}
	}
}
