using System;
using PELTELOR.ElreVia.Core.Options;
using System.ComponentModel;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
    /// <summary>
    /// Help class to access the symbol configuration editor's options.
    /// </summary>
    internal static class OptionsHelper
    {
        #region fields

        /// <summary>
        /// Name of libraries option.
        /// </summary>
        internal const string SHOW_LIBRARIES = "ShowLibraries";
        /// <summary>
        /// Name of show all option.
        /// </summary>
        internal const string SHOW_ALL = "ShowAll";
        /// <summary>
        /// Name of export attribute option.
        /// </summary>
        internal const string SHOW_ATTRIBUTE_EXPORTED = "ShowAttributeExported";

        /// <summary>
        /// Sub key within option storage path for editor specific options.
        /// </summary>
        private const string SUB_KEY = "{166B68FD-5FAE-46cf-96DE-414DF9C1C532}";
        /// <summary>
        /// Property names that may change.
        /// </summary>
        private static readonly string[] ALL_PROPERTIES = new string[] { SHOW_ALL, SHOW_LIBRARIES };

        /// <summary>
        /// Stroge key for editor specific options.
        /// </summary>
        private static IOptionKey s_option_key = null;
        /// <summary>
        /// Buffered value of show libraries option.
        /// </summary>
        private static bool? s_show_libraries = null;
        /// <summary>
        /// Buffered value of show all option.
        /// </summary>
        private static bool? s_show_all = null;
        /// <summary>
        /// Buffered value of export attribute option.
        /// </summary>
        private static bool? s_show_attribute_exported = null;

        #endregion

        /// <summary>
        /// OnPropertyChanged event for editor specific options.
        /// </summary>
        internal static event PropertyChangedEventHandler PropertyChanged;

        #region properties

        /// <summary>
        /// Gets or set whether or not not to show non-user variable lists as library.
        /// </summary>
        public static bool ShowLibraries
        {
            get
            {
                // An empty cache means the value was never read or was invalidated by Refresh.
                if (!s_show_libraries.HasValue)
                {
                    // A missing or non-bool stored value falls back to the default below.
                    if (OptionKey.HasValue(SHOW_LIBRARIES, typeof(bool)))
                    {
                        s_show_libraries = (bool)OptionKey[SHOW_LIBRARIES];
                    }
                    else
                    {
                        s_show_libraries = false;
                    }
                }
                return s_show_libraries.Value;
            }
            set
            {
                if (s_show_libraries != value)
                {
                    // The cache is updated first and the same value is then stored. While the
                    // cache is empty the comparison with null is always true, so the first set
                    // always writes.
                    OptionKey[SHOW_LIBRARIES] = (s_show_libraries = value);
                }
            }
        }

        /// <summary>
        /// Gets or set whether or not not to show all variables.
        /// </summary>
        public static bool ShowAll
        {
            get
            {
                if (!s_show_all.HasValue)
                {
                    if (OptionKey.HasValue(SHOW_ALL, typeof(bool)))
                    {
                        s_show_all = (bool)OptionKey[SHOW_ALL];
                    }
                    else
                    {
                        // Show all defaults to true, unlike the other two options.
                        s_show_all = true;
                    }
                }
                return s_show_all.Value;
            }
            set
            {
                if (s_show_all != value)
                {
                    OptionKey[SHOW_ALL] = (s_show_all = value);
                }
            }
        }

        /// <summary>
        /// Gets or set whether or not to show the export attribute.
        /// </summary>
        public static bool ShowAttributeExported
        {
            get
            {
                if (!s_show_attribute_exported.HasValue)
                {
                    if (OptionKey.HasValue(SHOW_ATTRIBUTE_EXPORTED, typeof(bool)))
                    {
                        s_show_attribute_exported = (bool)OptionKey[SHOW_ATTRIBUTE_EXPORTED];
                    }
                    else
                    {
                        s_show_attribute_exported = false;
                    }
                }
                return s_show_attribute_exported.Value;
            }
            set
            {
                if (s_show_attribute_exported != value)
                {
                    OptionKey[SHOW_ATTRIBUTE_EXPORTED] = (s_show_attribute_exported = value);
                }
            }
        }

        private static IOptionKey OptionKey
        {
            get
            {
                if (s_option_key == null)
                {
                    // Editor options live under SUB_KEY below the Tools root, created on first
                    // access.
                    s_option_key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.Tools).CreateSubKey(SUB_KEY);
                    // Subscribed only when the key is first created; both handlers compare against
                    // s_option_key, so events for any other key are ignored.
                    APEnvironment.OptionStorage.OptionChanged += OptionStorage_OptionChanged;
                    APEnvironment.OptionStorage.OptionDeleted += OptionStorage_OptionDeleted;
                }
                return s_option_key;
            }
        }
        #endregion

        #region event handling

        private static void OptionStorage_OptionDeleted(object sender, OptionEventArgs e)
        {
            if (e.OptionKey != s_option_key)
            {
                return;
            }
            // Clearing the key makes the next access to OptionKey call CreateSubKey again instead
            // of using the deleted key.
            s_option_key = null;
            Refresh(sender, ALL_PROPERTIES);
        }

        private static void OptionStorage_OptionChanged(object sender, OptionEventArgs e)
        {
            if (e.OptionKey != s_option_key)
            {
                return;
            }
            // A null or empty list of names carries no specific option, so every name in
            // ALL_PROPERTIES is invalidated and reported.
            if (e.Value == null || e.Value.Length == 0)
            {
                Refresh(sender, ALL_PROPERTIES);
            }
            else
            {
                Refresh(sender, e.Value);
            }
        }
        private static void Refresh(object sender, params string[] properties)
        {
            // The handler is read once, so listeners added or removed during the loop do not
            // change this round; it is null when nobody listens.
            PropertyChangedEventHandler handler = PropertyChanged;
            foreach (string name in properties)
            {
                if (SHOW_ALL.Equals(name))
                {
                    s_show_all = null;
                }
                else if (SHOW_LIBRARIES.Equals(name))
                {
                    s_show_libraries = null;
                }
                else if (SHOW_ATTRIBUTE_EXPORTED.Equals(name))
                {
                    s_show_attribute_exported = null;
                }
                // Listeners are told about every name passed in, even one that matches none of the
                // cached options.
                if (handler != null)
                {
                    handler(sender, new PropertyChangedEventArgs(name));
                }
            }
        }
        #endregion
    }
}
