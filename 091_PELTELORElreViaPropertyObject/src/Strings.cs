namespace PELTELOR.ElreVia.PropertyObject {
	/// <summary>
	/// A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	internal class Strings {
		/// <summary>
		/// Used only as the type key for resource string lookups.
		/// </summary>
		public Strings()
		{
		}
	}
}
