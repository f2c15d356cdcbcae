using System;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// How an SFC attribute is shown and edited, as an attribute factory declares it.
	/// </summary>
	public class SFCAttributeDescription : ISFCAttributeDescription2
	{
		public Guid Id { get; set; }

		public Guid ParentCategory { get; set; }

		public string Identifier { get; set; }

		public string Description { get; set; }

		public bool Hidden { get; set; }

		public bool ReadOnly { get; set; }

		public bool EditorVisibilityHint { get; set; }

		public bool MultiLineEdit { get; set; }
	}
}
