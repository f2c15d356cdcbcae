/*
 * Keeps a case-insensitive map from names to entries holding a type name stripped of any dotted
 * prefix and an array length; Add overwrites by name, and NeedsToBeDeleted returns false only when
 * a stored entry matches all three.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
	class GVLEntryDict : LDictionary<string, GVLEntry>
	{
		internal GVLEntryDict()
			: base(StringComparer.OrdinalIgnoreCase)
		{

		}

		// entfernt ggf. Bibliotheks-Präfix mit Punkt
		internal static string NormalizeTypeName(string stType)
		{
			int iPos = stType.LastIndexOf('.');
			if (iPos == -1)
				return stType;
			// Only the last segment is kept, so "A.B.MyType" becomes "MyType".
			return stType.Substring(iPos + 1);
		}

		internal void Add(string stName, string stType, int arrayLength = -1)
		{
			string stNormalizedType = NormalizeTypeName(stType);
			// The indexer replaces an existing entry with the same name instead of throwing.
			this[stName] = new GVLEntry(stName, stNormalizedType, arrayLength);
		}

		internal bool NeedsToBeDeleted(string stName, string stType, int arrayLength = -1)
		{
			string stNormalizedType = NormalizeTypeName(stType);
			GVLEntry item;
			// An unknown name also returns true.
			if (this.TryGetValue(stName, out item) &&
				stNormalizedType.Equals(item.Type, StringComparison.OrdinalIgnoreCase) &&
				arrayLength.Equals(item.ArrayLength))
			{
				return false;
			}
			return true;
		}
	}
}
