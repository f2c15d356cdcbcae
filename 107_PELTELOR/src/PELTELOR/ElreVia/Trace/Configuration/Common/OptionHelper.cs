/*
 * Saves and restores a SplitContainer's splitter distance under a per-GUID sub key of a fixed sub
 * key in the user-project option root. Store writes the distance as an int, and Restore applies it
 * only if that sub key exists and holds an Int32 value.
 */
using System.Windows.Forms;
using System;
using PELTELOR.ElreVia.Core.Options;


namespace PELTELOR.ElreVia.Trace.Configuration.Common
{
    /// <summary>
    /// Helper to read and write options.
    /// </summary>
    static class OptionHelper
    {

        private const string SUB_KEY = "{C1158DCF-A656-4E34-B4E6-5183D1EAE18E}";

        // option strings

        private const string RESTORED_SPLITTER_DISTANCE = "RestoredSplitterDistance";

        #region methods

        internal static void StoreSplitContainerExState(Guid persistenceGuid, SplitContainer splitContainer)
        {
            if (splitContainer != null)
            {
                IOptionKey key = OptionKeyUserProject.CreateSubKey(persistenceGuid.ToString());
                key[RESTORED_SPLITTER_DISTANCE] = splitContainer.SplitterDistance;
            }
        }

        internal static void RestoreSplitContainerExState(Guid persistenceGuid, SplitContainer splitContainer)
        {
            // A null container, or a GUID that was never stored, leaves the splitter where it is.
            if (splitContainer != null && OptionKeyUserProject.HasSubKey(persistenceGuid.ToString()))
            {
                IOptionKey key = OptionKeyUserProject.OpenSubKey(persistenceGuid.ToString());

                if (key.HasValue(RESTORED_SPLITTER_DISTANCE, typeof(Int32)))
                {
                    int SplitterDistance = (Int32)key[RESTORED_SPLITTER_DISTANCE];
                    splitContainer.SplitterDistance = SplitterDistance;
                }
            }
        }


        #endregion

        #region properties

        /// <summary>
        /// Evaluated anew on every access, so each Store or Restore call fetches the key from
        /// option storage again.
        /// </summary>
        private static IOptionKey OptionKeyUserProject
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.USER_PROJECT).CreateSubKey(SUB_KEY); }
        }
        #endregion
    }
}
