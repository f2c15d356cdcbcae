/*
 * Holds six editor on/off switches as bool values under one sub-key of the current-user option
 * root, not the plugin-user root used by the two helpers above. Each getter returns the stored
 * value only when it is a bool; otherwise it returns that switch's fixed default. Setters write
 * the value straight to the key.
 */
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.IECTextEditor
{
    internal abstract class SmartCodingOptionsHelper
    {
        private static readonly string ENABLE_AUTODECLARE = "EnableAutoDeclare";
        private static readonly string ENABLE_INTELLISENSE = "EnableIntelliSense";
        private static readonly string ENABLE_COOLINTELLISENSE = "EnableCoolIntelliSense";
        private static readonly string ENABLE_INTELLISENSEWITHNAMESPACE = "EnableIntelliSenseWithNamespace";
        private static readonly string ENABLE_AUTOFORMAT = "EnableAutoFormat";
        private static readonly string ENABLE_PRECOMCHECK = "EnablePrecomCheck";
        private static readonly string SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";

        public static bool EnablePreCompileCheck
        {
            set
            {
                OptionKey[ENABLE_PRECOMCHECK] = value;
            }
            get
            {
                // Defaults to true when no bool is stored, so pre-compile checking stays on until
                // it is switched off.
                if (OptionKey.HasValue(ENABLE_PRECOMCHECK, typeof(bool)) == true)
                    return (bool)OptionKey[ENABLE_PRECOMCHECK];
                else
                    return true;
            }
        }
            
        public static bool EnableAutoDeclare
        {
            set
            {
                OptionKey[ENABLE_AUTODECLARE] = value;
            }
            get
            {
                // Defaults to true, as do EnableIntelliSense and EnableAutoFormat.
                if (OptionKey.HasValue(ENABLE_AUTODECLARE, typeof(bool)) == true)
                    return (bool)OptionKey[ENABLE_AUTODECLARE];
                else
                    return true;
            }
        }
            
        public static bool EnableIntelliSense
        {
            set
            {
                OptionKey[ENABLE_INTELLISENSE] = value;
            }
            get
            {
                if (OptionKey.HasValue(ENABLE_INTELLISENSE, typeof(bool)) == true)
                    return (bool)OptionKey[ENABLE_INTELLISENSE];
                else
                    return true;
            }
        }
        
        public static bool EnableCoolIntelliSense
        {
            set
            {
                OptionKey[ENABLE_COOLINTELLISENSE] = value;
            }
            get
            {
                // Defaults to false, as does EnableIntelliSenseWithNamespace. A stored value of
                // another type is ignored in the same way as a missing one.
                if (OptionKey.HasValue(ENABLE_COOLINTELLISENSE, typeof(bool)) == true)
                    return (bool)OptionKey[ENABLE_COOLINTELLISENSE];
                else
                    return false;
            }
        }
        
        public static bool EnableIntelliSenseWithNamespace
        {
            set
            {
                OptionKey[ENABLE_INTELLISENSEWITHNAMESPACE] = value;
            }
            get
            {
                if (OptionKey.HasValue(ENABLE_INTELLISENSEWITHNAMESPACE, typeof(bool)) == true)
                    return (bool)OptionKey[ENABLE_INTELLISENSEWITHNAMESPACE];
                else
                    return false;
            }
        }
        
        public static bool EnableAutoFormat
        {
            set
            {
                OptionKey[ENABLE_AUTOFORMAT] = value;
            }
            get
            {
                if (OptionKey.HasValue(ENABLE_AUTOFORMAT, typeof(bool)) == true)
                    return (bool)OptionKey[ENABLE_AUTOFORMAT];
                else
                    return true;
            }
        }

        /// <summary>
        /// The sub-key is fetched again on each access, so every property read or write repeats the
        /// lookup from the root and no handle is held between calls.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUser).CreateSubKey(SUB_KEY);
            }
        }
    }
}
