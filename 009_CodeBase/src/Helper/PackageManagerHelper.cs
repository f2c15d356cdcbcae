/*
 * Reads and writes a boolean flag in a user profile option key that controls the product rating
 * reminder. The key is opened, or created if absent, once when the type is initialized.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace CodeBase.Helper
{
    public static class PackageManagerHelper
    {
        private const string RatingSchedulerKeyName = "{717FF764-BC0D-4052-A7CF-BF5059A78206}";
        private const string SuppressRatingReminderValueName = "SuppressRatingReminderDialog";

        public static bool SuppressRatingReminder
        {
            // An absent value, or one that is not a bool, reads as false, so the reminder is
            // suppressed only after true has been written.
            get { return ratingSchedulerKey.HasValue(SuppressRatingReminderValueName, typeof (bool)) && (bool) ratingSchedulerKey[SuppressRatingReminderValueName]; }
            set { ratingSchedulerKey[SuppressRatingReminderValueName] = value; }
        }

        /// <summary>
        /// The key is opened or created during type initialization, before SuppressRatingReminder
        /// is first used.
        /// </summary>
        private static readonly IOptionKey ratingSchedulerKey = GetRatingSchedulerKey();

        public static void SuppressProductRatingWindow()
        {
            SuppressRatingReminder = true;
        }

        private static IOptionKey GetRatingSchedulerKey()
        {
            var rootKey = SystemInstances.OptionStorage.GetRootKey(OptionRoot.Profile);

            if (!rootKey.HasSubKey(RatingSchedulerKeyName))
                return rootKey.CreateSubKey(RatingSchedulerKeyName);

            return rootKey.OpenSubKey(RatingSchedulerKeyName);
        }
    }
}
