namespace PELTELOR.ElreVia.PropertyObject {
	/// <summary>
	/// A property that a base function block or interface declares, offered by the wizard.
	/// </summary>
	internal class PropertySuggestion {
		public string Name { get; set; }
		public string ReturnType { get; set; }
		public string AccessModifier { get; set; }
	}
}
