using System;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Marks a property of a package element that the package check requires, and how it is
	/// checked.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	internal class Mandatory : Attribute
	{
		public Mandatory(MandatoryCheckType type)
		{
			Type = type;
		}

		public MandatoryCheckType Type { get; private set; }
	}
}
