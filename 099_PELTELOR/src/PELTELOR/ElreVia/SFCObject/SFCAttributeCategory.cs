using System;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// A category of SFC attributes, as an attribute factory declares it.
	/// </summary>
	public class SFCAttributeCategory : ISFCAttributeCategory
	{
		public Guid Id { get; set; }

		public Guid ParentCategory { get; set; }

		public string Identifier { get; set; }

		public string Description { get; set; }

		public Guid Factory { get; set; }
	}
}
