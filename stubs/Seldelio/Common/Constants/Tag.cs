// Stand-in for Seldelio.Common.Constants.Tag (the drive maker's library): the tags of the drive's
// own parameters that the plug-ins name. The maker's tag numbers are not in this repository; these
// only keep the names apart.
namespace Seldelio.Common.Constants
{
    public enum Tag : long
    {
        SelectedMacroID = 1
    }
}
