// Stand-in for the platform's "Load and save" options: kept in the user's options (root User, key
// "LoadAndSave"), each with the plain default of an unset option.
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Core.OptionPages
{
    public static class OptionsHelper
    {
        const string SUB_KEY = "LoadAndSave";

        internal static IOptionKey Key
        {
            get { return SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
        }

        static T Get<T>(string stName, T defaultValue)
        {
            IOptionKey key = Key;
            return key.HasValue(stName, typeof(T)) ? (T)key[stName] : defaultValue;
        }

        /// <summary>The projects opened or saved last, the latest first.</summary>
        public static PickList PickList
        {
            get { return new PickList(); }
        }

        /// <summary>Whether saving keeps the previous project file as PROJECT.backup.</summary>
        public static bool CreateBackup
        {
            get { return Get("CreateBackup", false); }
            set { Key["CreateBackup"] = value; }
        }

        /// <summary>Whether the project is saved before it is compiled or downloaded.</summary>
        public static bool SaveBeforeBuild
        {
            get { return Get("SaveBeforeBuild", false); }
            set { Key["SaveBeforeBuild"] = value; }
        }

        public static AtStartup2 AtStartup
        {
            get { return (AtStartup2)Get("AtStartup", (int)AtStartup2.ShowEmptyEnvironment); }
            set { Key["AtStartup"] = (int)value; }
        }

        public static int OpenProjectFilterIndex
        {
            get { return Get("OpenProjectFilterIndex", 1); }
            set { Key["OpenProjectFilterIndex"] = value; }
        }

        public static string OpenProjectInitialDirectory
        {
            get { return Get("OpenProjectInitialDirectory", string.Empty); }
            set { Key["OpenProjectInitialDirectory"] = value; }
        }
    }
}
