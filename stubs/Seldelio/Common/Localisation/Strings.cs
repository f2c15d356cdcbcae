// Stand-in for Seldelio.Common.Localisation.Strings (the drive maker's library): the texts the
// parts read, each made from its name.
namespace Seldelio.Common.Localisation
{
    public static class Strings
    {
        public static string AddMultiParameter { get { return "Add multi parameter"; } }
        public static string AddParameterToMenu { get { return "Add parameter to menu"; } }
        public static string AliasedParameterTag { get { return "Aliased parameter tag"; } }
        public static string Close { get { return "Close"; } }
        public static string DeleteAreYouSure { get { return "Delete: are you sure?"; } }
        public static string DriveCustomization { get { return "Drive customization"; } }
        public static string DriveCustomizationEditorDescription { get { return "Drive customization editor"; } }
        public static string DriveName { get { return "Drive name"; } }
        public static string Filename { get { return "Filename"; } }
        public static string Firmware { get { return "Firmware"; } }
        public static string IPAddress { get { return "IP address"; } }
        public static string LanguageModel { get { return "Language model"; } }
        public static string MonitoringError { get { return "Monitoring error"; } }
        public static string Name { get { return "Name"; } }
        public static string NotSaved { get { return "Not saved"; } }
        public static string SaveOK { get { return "Save OK"; } }
        public static string Scope { get { return "Scope"; } }
        public static string SeldelioFennotor { get { return "Seldelio Fennotor"; } }
        public static string SeldelioServiceInformation { get { return "Seldelio service information"; } }
        public static string SeldelioServiceInformationDescription { get { return "Seldelio service information description"; } }
        public static string SeldelioServiceInformationToolTip { get { return "Seldelio service information tool tip"; } }
        public static string SoftParameterEditor { get { return "Soft parameter editor"; } }
        public static string SoftParameterManagerDescription { get { return "Soft parameter manager description"; } }
        public static string TaskPageName { get { return "Task page"; } }
        public static string WizardDescription { get { return "Wizard description"; } }
        public static string WizardName { get { return "Wizard"; } }
    }
}
