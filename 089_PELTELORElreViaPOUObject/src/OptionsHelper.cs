/*
 * Keeps seven user-level settings, an ObjectType, two flags and four strings, as named values
 * under one subkey of the user option root. Every accessor fetches the key anew through OptionKey,
 * and every getter returns a default when a value is missing or stored with another type, so
 * callers always get a usable value.
 */
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.POUObject
{
	internal abstract class OptionsHelper
	{
		private static readonly string OBJECT_TYPE = "ObjectType";
		private static readonly string FB_EXTENDS = "FBExtends";
		private static readonly string FB_EXTENDS_TYPE = "FBExtendsType";
		private static readonly string IMPLEMENTS = "Implements";
		private static readonly string IMPLEMENTS_TYPES = "ImplementsTypes";
		private static readonly string RETURN_TYPE = "ReturnType";
		private static readonly string LANGUAGE = "Language";
		
		private static readonly string SUB_KEY = new string(new char[]{'{', '9', '1', 'F', '4', 'E', 'F', '5', '5', '-', '6', '1', 'B', 'F', '-', '4', 'c', 'a', 'f', '-', '9', '8', '2', 'C', '-', '5', '2', '1', '3', '3', '7', '4', '9', '9', '7', '8', '9', '}' /*{91F4EF55-61BF-4caf-982C-521337499789}*/ });
				
		public static ObjectType ObjectType
		{
			get
			{
				// Also rejects a stored null before falling back to ObjectType.Program.
				if (OptionKey.HasValue(OptionsHelper.OBJECT_TYPE, typeof(ObjectType)) && 
					OptionKey[OptionsHelper.OBJECT_TYPE] != null)
				{
					return (ObjectType)OptionKey[OptionsHelper.OBJECT_TYPE];
				}
				else
				{
					return ObjectType.Program;
				}
			}
			set
			{
				OptionKey[OptionsHelper.OBJECT_TYPE] = value;
			}
		}

		public static bool FBExtends
		{
			get
			{
				// False unless a bool is stored and it is true; Implements follows the same rule.
				return OptionKey.HasValue(OptionsHelper.FB_EXTENDS, typeof(bool)) && 
					(bool)OptionKey[OptionsHelper.FB_EXTENDS];
			}
			set
			{
				OptionKey[OptionsHelper.FB_EXTENDS] = value;
			}
		}

		public static string FBExtendsType
		{
			get
			{
				// The string settings return string.Empty when no value of type string is stored.
				if (OptionKey.HasValue(OptionsHelper.FB_EXTENDS_TYPE, typeof(string)))
				{
					return (string)OptionKey[OptionsHelper.FB_EXTENDS_TYPE];
				}
				return string.Empty;
			}
			set
			{
				OptionKey[OptionsHelper.FB_EXTENDS_TYPE] = value;
			}
		}

		public static bool Implements
		{
			get
			{
				return OptionKey.HasValue(OptionsHelper.IMPLEMENTS, typeof(bool)) && 
					(bool)OptionKey[OptionsHelper.IMPLEMENTS];
			}
			set
			{
				OptionKey[OptionsHelper.IMPLEMENTS] = value;
			}
		}

		public static string ImplementsTypes
		{
			get
			{
				if (OptionKey.HasValue(OptionsHelper.IMPLEMENTS_TYPES, typeof(string)))
				{
					return (string)OptionKey[OptionsHelper.IMPLEMENTS_TYPES];
				}
				return string.Empty;
			}
			set
			{
				OptionKey[OptionsHelper.IMPLEMENTS_TYPES] = value;
			}
		}
		
		public static string ReturnType
		{
			get
			{
				if (OptionKey.HasValue(OptionsHelper.RETURN_TYPE, typeof(string)))
				{
					return (string)OptionKey[OptionsHelper.RETURN_TYPE];
				}
				return string.Empty;
			}
			set
			{
				OptionKey[OptionsHelper.RETURN_TYPE] = value;
			}
		}
	
		public static string Language
		{
			get
			{
				if (OptionKey.HasValue(OptionsHelper.LANGUAGE, typeof(string)))
				{
					return (string)OptionKey[OptionsHelper.LANGUAGE];
				}
				return string.Empty;
			}
			set
			{
				OptionKey[OptionsHelper.LANGUAGE] = value;
			}
		}

		/// <summary>
		/// CreateSubKey runs on every access, so no key object is cached between reads and writes.
		/// </summary>
		private static IOptionKey OptionKey
		{
			get 
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).
						CreateSubKey(OptionsHelper.SUB_KEY);
			}
		}
	}
}
