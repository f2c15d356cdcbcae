/*
 * Stores one zoom factor per editor view. Each view is identified by a Guid, and the Guid's string
 * form names that view's own sub-key beneath SUB_KEY in the plugin-user option root. Reading,
 * writing and removing a view's factor all go through that per-Guid sub-key. GetAllEditorViews
 * turns the sub-key names back into Guids.
 */
using PELTELOR.ElreVia.Core.Options;
using System;
using System.Linq;

namespace PELTELOR.ElreVia.IECTextEditor
{
    internal abstract class OptionsEditorView
    {
        #region Vars

        public static readonly string SUB_KEY = "{32E22E36-9884-4C79-B335-EF295608EBBA}";

        private static readonly string ZOOM_FACTOR = "ZoomFactor";

        #endregion

        #region Properties

        public static float GetZoomFactor(Guid guid)
        {
            var stGuid = guid.ToString();
            var fRetVal = 1.0f;
            // Falls back to 1.0 when no float is stored for this view, and also when a value of
            // another type is stored there.
            if (GetOptionKeyObjectGuid(stGuid).HasValue(ZOOM_FACTOR, typeof(float)))
                fRetVal = (float)GetOptionKeyObjectGuid(stGuid)[ZOOM_FACTOR];

            return fRetVal;
        }
        public static void SetZoomFactor(Guid guid, float fZoomFactor)
        {
            var stGuid = guid.ToString();
            GetOptionKeyObjectGuid(stGuid)[ZOOM_FACTOR] = fZoomFactor;
        }

        public static void RemoveObject(Guid stGuid)
        {
            OptionKey.DeleteSubKey(stGuid.ToString());
        }

        public static Guid[] GetAllEditorViews
        {
            get
            {
                // Each sub-key name goes through Guid.Parse, which throws FormatException for a
                // name that is not in GUID form.
                string[] stKeyNames = OptionKey.SubKeyNames;
                if(stKeyNames.Any())
                    return stKeyNames.Select(stGuid => Guid.Parse(stGuid)).ToArray();

                return new Guid[]{};
            }
        }

        #endregion

        #region Private

        private static IOptionKey OptionKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.PluginUser).CreateSubKey(SUB_KEY);
            }
        }

        private static IOptionKey GetOptionKeyObjectGuid(string stGuid)
        {
            return OptionKey.CreateSubKey(stGuid);
        }

        #endregion
    }
}
