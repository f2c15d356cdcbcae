/*
 * Stores the wizard's device id and device type as global options under a fixed sub-key, so later
 * reads can return the values last written.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Composer
{
    static class WizardOptionsHelper
    {
        static readonly string DEVICE_ID = "DeviceId";
        static readonly string DEVICE_TYPE = "DeviceType";
        static readonly string SUB_KEY = "{6C6439A4-07F0-4515-97AC-B87346B08ACF}";

        static IOptionKey OptionKey
        {
            get
            {
                // The sub-key is fetched or created on every access rather than cached.
                return SystemInstances.OptionStorage.GetRootKey(OptionRoot.Global).CreateSubKey(SUB_KEY);
            }
        }

        public static string DeviceId
        {
            get 
            {
                // A missing value, or one of another type, reads as null; DeviceType likewise
                // falls back to 0.
                if (OptionKey.HasValue(DEVICE_ID, typeof(string)))
                    return (string)OptionKey[DEVICE_ID];
                else
                    return null;
            }
            set 
            {
                OptionKey[DEVICE_ID] = value;
            }
        }

        public static int DeviceType
        {
            get 
            {
                if (OptionKey.HasValue(DEVICE_TYPE, typeof(int)))
                    return (int)OptionKey[DEVICE_TYPE];
                else
                    return 0;
            }
            set
            {
                OptionKey[DEVICE_TYPE] = value;
            }
        }


    }
}
