/*
 * Holds the per-user setting that turns the pre-compile check on or off, stored under its own sub
 * key of the current user option root; the check stays on unless a bool value has been stored.
 */
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.NavigatorControl
{
    internal abstract class SmartCodingOptionsHelper
    {
        private static readonly string ENABLE_PRECOMCHECK = "EnablePrecomCheck";
        private static readonly string SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";

        public static bool EnablePreCompileCheck
        {
            get 
            { 
                if (OptionKey.HasValue(ENABLE_PRECOMCHECK, typeof(bool)))
                {
                    return (bool)OptionKey[ENABLE_PRECOMCHECK];
                }
                else
                {
                    return true;
                }
            }
            set 
            {
                OptionKey[ENABLE_PRECOMCHECK] = value;
            }
        }

		private static IOptionKey OptionKey
		{
			get
			{
                // Fetched again on each access, so the getter reads the key twice when the value
                // exists.
                IOptionKey projectRootKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUser);
                return projectRootKey.CreateSubKey(SUB_KEY);
			}
		}

        protected SmartCodingOptionsHelper()
		{
		}
    }
}
