/*
 * Reads and writes the default implementation language of new methods, stored as a guid string in
 * the environment option storage.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.MethodObject
{
	#region IEC POUs

	#region OptionsHelper

	internal abstract class OptionsHelper
	{
		private static readonly string LANGUAGE = "Language";
		private static readonly string SUB_KEY = "{18056FEF-E91C-42a2-B529-161882EA752E}";
		private static readonly string SUB_KEY_POU = "{91F4EF55-61BF-4caf-982C-521337499789}";


		#region properties
		public static string Language
		{
			// The getter reads the method key first, then the POU key, and otherwise returns
			// empty. The setter writes only the method key.
			get
			{
				if(OptionKey.HasValue(LANGUAGE, typeof(string)))
				{
					return (string)OptionKey[LANGUAGE];
				}
				else if(OptionKeyPOU.HasValue(LANGUAGE, typeof(string)))
				{
					return (string)OptionKeyPOU[LANGUAGE];
				}
				else
					return string.Empty;
			}
			set
			{
				OptionKey[LANGUAGE] = value;
			}
		}
		#endregion

		#region OptionKeys
		private static IOptionKey OptionKey
		{
			get
			{
				// The subkey is created or opened again on each access.
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Environment).CreateSubKey(SUB_KEY);
			}
		}

		private static IOptionKey OptionKeyPOU
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Environment).CreateSubKey(SUB_KEY_POU);
			}
		}
		#endregion
	}

	#endregion OptionsHelper

	#endregion


}
