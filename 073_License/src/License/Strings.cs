// The plug-in's texts (Strings.resx beside this file), in the form the resource designer writes.
namespace License
{
    using System.Resources;
    using System.Globalization;

    internal class Strings
    {
        /// <summary>
        /// Created on the first read of ResourceManager and then reused for every lookup.
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// Stays null until Culture is set; a null culture makes GetString use the current UI
        /// culture.
        /// </summary>
        private static CultureInfo resourceCulture;

        internal Strings()
        {
        }

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // "License.Strings" is the manifest name of the compiled resources, searched
                    // for in the assembly that holds this class.
                    resourceMan = new ResourceManager("License.Strings", typeof(Strings).Assembly);
                }

                return resourceMan;
            }
        }

        /// <summary>
        /// Setting this changes the language of every text returned afterwards, because each
        /// property passes it on every lookup.
        /// </summary>
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string LicenseCommand_Caption
        {
            // GetString returns null if the key is missing from the resources.
            get { return ResourceManager.GetString("LicenseCommand_Caption", resourceCulture); }
        }

        internal static string LicenseCommand_Description
        {
            get { return ResourceManager.GetString("LicenseCommand_Description", resourceCulture); }
        }

        internal static string LicenseForm_KeyValidate
        {
            get { return ResourceManager.GetString("LicenseForm_KeyValidate", resourceCulture); }
        }

        internal static string LicenseForm_KeyValidateNoExpiration
        {
            get { return ResourceManager.GetString("LicenseForm_KeyValidateNoExpiration", resourceCulture); }
        }

        /// <summary>
        /// Like the other texts, this is looked up again on each read, so a change of Culture takes
        /// effect at once.
        /// </summary>
        internal static string LicenseForm_OpenedProject
        {
            get { return ResourceManager.GetString("LicenseForm_OpenedProject", resourceCulture); }
        }
    }
}
