/*
 * A callback delegate that takes no arguments and returns nothing.
 */
namespace EvreZo.Common
{
    public delegate void SelectedDriveChangedCallback();
}
