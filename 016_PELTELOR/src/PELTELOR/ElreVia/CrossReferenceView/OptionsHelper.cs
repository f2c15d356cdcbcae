using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>The views' settings of the user: the column the cross references are sorted by, its order, the recently searched names.</summary>
	internal static class OptionsHelper
	{
		private static readonly string SUB_KEY = "{2DB0A98A-C05D-41c7-99E6-B6D97D45AF55}";
		private static readonly string LAST_SORTED_COLUMN = "LastSortedColumn";
		private static readonly string LAST_SORT_ORDER_ASCENDING = "LastSortOrderAscending";

		private static IOptionKey OptionKey
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
		}

		/// <summary>-1 while nothing was sorted.</summary>
		internal static int LastSortedColumn
		{
			get { return OptionKey.HasValue(LAST_SORTED_COLUMN, typeof(int)) ? (int)OptionKey[LAST_SORTED_COLUMN] : -1; }
			set { OptionKey[LAST_SORTED_COLUMN] = value; }
		}

		internal static bool LastSortOrderAscending
		{
			get { return !OptionKey.HasValue(LAST_SORT_ORDER_ASCENDING, typeof(bool)) || (bool)OptionKey[LAST_SORT_ORDER_ASCENDING]; }
			set { OptionKey[LAST_SORT_ORDER_ASCENDING] = value; }
		}

		/// <summary>The names stored under the key, as a cache whose most recent entry comes first.</summary>
		internal static LRUCache<string, string> GetLRUCache(string stName)
		{
			LRUCache<string, string> cache = new LRUCache<string, string>();
			if (OptionKey.HasValue(stName, typeof(string[])))
			{
				string[] names = (string[])OptionKey[stName];
				for (int i = names.Length - 1; i >= 0; i--)
					cache.Add(names[i], names[i]);
			}
			return cache;
		}

		internal static void UpdateLRUCache(string stName, LRUCache<string, string> cache)
		{
			string[] names = new string[cache.Count];
			cache.Keys.CopyTo(names, 0);
			OptionKey[stName] = names;
		}
	}
}
