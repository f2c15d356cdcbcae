// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class LocalizationEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.ProjectLocalization.LocalizationContent Content { get; set; }
    }
}
