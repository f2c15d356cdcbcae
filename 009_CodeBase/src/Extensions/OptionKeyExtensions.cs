using PELTELOR.ElreVia.Core.Options;

namespace CodeBase.Extensions
{
	// ncrunch: no coverage start
	/// <summary>Extend methods of <see cref="IOptionKey"/> object</summary>
	public static class OptionKeyExtensions
	{
		/// <summary>Return a sub key, given multiple names in a sequence, with first argument the higher level</summary>
		/// <param name="optionKey">The option key that will be extended</param>
		/// <param name="subKeyNames">The set of key names</param>
		/// <returns>The sub key, or null if doesn't exists some of the names</returns>
		public static IOptionKey OpenSubKeyByPath(this IOptionKey optionKey, params string[] subKeyNames)
		{
			// A null starting key returns null instead of throwing, so chained lookups can stop
			// quietly.
			if (optionKey == null)
			{
				return null;
			}

			var retKey = optionKey;

			// The names are walked from the top level down; the first missing one ends the search
			// with null. With no names the starting key itself is returned.
			foreach (string key in subKeyNames)
			{
				if (retKey.HasSubKey(key))
				{
					retKey = retKey.OpenSubKey(key);
				}
				else
				{
					return null;
				}
			}

			return retKey;
		}
	}

	// ncrunch: no coverage end
}
