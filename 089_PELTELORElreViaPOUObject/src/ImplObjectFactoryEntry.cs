using System;
using System.Windows.Forms;

using Components = PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.POUObject
{
	/// <summary>
	/// Encapsulates one implementation object factory and the associated combo box entries
	/// </summary>
	public class ImplObjectFactoryEntry
	{
		private ImplementationObject.IImplementationObjectFactory _factory;

		/// <summary>
		/// Creates an ImplObjectFactoryEntry
		/// </summary>
		/// <param name="factory">The encapsulated factory</param>
		public ImplObjectFactoryEntry(ImplementationObject.IImplementationObjectFactory factory)
		{
			_factory = factory;
		}

		/// <summary>
		/// Gets the encapsulated factory
		/// </summary>
		public ImplementationObject.IImplementationObjectFactory Factory
		{
			get { return _factory; }
		}

		/// <summary>
		/// Overrides object.ToString(). Returns the name the encapsulated factory.
		/// </summary>
		public override string ToString()
		{
			// The combo boxes show this text, and because they are sorted, it also sets the order
			// of the entries.
			return _factory.Name;
		}

		/// <summary>
		/// Gets the language guid of the encapsulated factory.
		/// </summary>
		public string TypeGuidString
		{
			get
			{
				// The guid comes from the factory's concrete type. A factory without a TypeGuid
				// attribute reports the empty guid's string, so all such factories match one
				// another.
				return TypeGuid(_factory.GetType()).ToString();
			}
		}

		/// <summary>
		/// Returns true, if the encapsulated factory provides the language with the specified guid.
		/// </summary>
		/// <param name="stLanguageGuid">The Guid of the language in its string representation</param>
		public bool HasLanguage(string stLanguageGuid)
		{
			// Ordinal comparison against Guid.ToString(), which is lowercase without braces. A
			// guid string in braces or upper case never matches.
			return TypeGuidString == stLanguageGuid;
		}

		/// <summary>
		/// Finds the language with the specified guid in the specified combobox.
		/// </summary>
		/// <param name="combo">The combo box to search in</param>
		/// <param name="stLanguageGuid">The language guid to find in its string representation</param>
		/// <returns>Index of the language entry or -1 if not found</returns>
		public static int FindLanguage(ComboBox combo, string stLanguageGuid)
		{
			// A null guid or an empty combo gives -1, and callers then fall back to the first
			// entry.
			if (stLanguageGuid != null && combo.Items.Count > 0)
			{
				for (int i = 0; i < combo.Items.Count; i++)
				{
					ImplObjectFactoryEntry entry = combo.Items[i] as ImplObjectFactoryEntry;
					if (entry != null && entry.HasLanguage(stLanguageGuid))
						return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Helper function to get the type guid of the specified type.
		/// </summary>
		public static Guid TypeGuid(Type type)
		{
			// Inherited attributes are ignored (false), and only the first attribute counts.
			Components.TypeGuidAttribute[] attrs = type.GetCustomAttributes(typeof(Components.TypeGuidAttribute), false) as Components.TypeGuidAttribute[];
			if (attrs != null && attrs.Length > 0)
				return attrs[0].Guid;
			return Guid.Empty;
		}
	}
}
