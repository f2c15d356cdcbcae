using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// The user's options of the network editors: what a new network holds (0 nothing, 1 an
    /// assignment, 2 a box; for IL 0 an empty line, 1 a load and a store, 2 a call) and whether IL
    /// may be chosen.
    /// </summary>
    internal abstract class OptionsHelper
    {
        static readonly string DEFAULT_FBD_NETWORK_CONTENT = "DefaultFBDNetworkContent";
        static readonly string DEFAULT_LD_NETWORK_CONTENT = "DefaultLDNetworkContent";
        static readonly string DEFAULT_IL_NETWORK_CONTENT = "DefaultILNetworkContent";
        static readonly string ENABLE_IL = "EnableIL";

        static readonly string SUB_KEY = "{25E509DE-33D4-4447-93F8-C9E4EA381C8B}";

        public static int DefaultFBDNetworkContent
        {
            get { return GetInt(DEFAULT_FBD_NETWORK_CONTENT); }
        }

        public static int DefaultLDNetworkContent
        {
            get { return GetInt(DEFAULT_LD_NETWORK_CONTENT); }
        }

        public static int DefaultILNetworkContent
        {
            get { return GetInt(DEFAULT_IL_NETWORK_CONTENT); }
        }

        /// <summary>IL is offered unless the option turns it off.</summary>
        public static bool EnableIL
        {
            get
            {
                return !OptionKey.HasValue(ENABLE_IL, typeof(bool)) || (bool)OptionKey[ENABLE_IL];
            }
        }

        static int GetInt(string stName)
        {
            if (OptionKey.HasValue(stName, typeof(int)))
                return (int)OptionKey[stName];
            return 0;
        }

        static IOptionKey OptionKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
            }
        }
    }
}
