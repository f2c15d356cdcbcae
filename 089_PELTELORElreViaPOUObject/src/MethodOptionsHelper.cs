/*
 * Stores the implementation language chosen for methods under a user-level option subkey of its
 * own, separate from OptionsHelper's.
 */
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.POUObject
{
	internal abstract class MethodOptionsHelper
	{
		private static readonly string LANGUAGE = "Language";

		private static readonly string SUB_KEY = new string(new char[] { '{', '1', '8', '0', '5', '6', 'F', 'E', 'F', 
			'-', 'E', '9', '1', 'C', '-', '4', '2', 'a', '2', '-', 'B', '5', '2', '9', '-', '1', '6', '1', '8', '8', 
			'2', 'E', 'A', '7', '5', '2', 'E', '}' /*{18056FEF-E91C-42a2-B529-161882EA752E}*/ });

		public static string Language
		{
			get
			{
				// When no string value is stored, the general language from OptionsHelper is
				// returned instead, which is itself empty if unset.
				if (OptionKey.HasValue(MethodOptionsHelper.LANGUAGE, typeof(string)))
				{
					return (string)OptionKey[MethodOptionsHelper.LANGUAGE];
				}
				return OptionsHelper.Language;
			}
			set
			{
				OptionKey[MethodOptionsHelper.LANGUAGE] = value;
			}
		}

		private static IOptionKey OptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).
						CreateSubKey(MethodOptionsHelper.SUB_KEY);
			}
		}	
	}
}
