/*
 * Raises separate events when the device or the drive customization changes.
 */
using System;

namespace EvreZo.Common.CustomLanguages
{
    public interface IStringsChangedNotifier
    {
        event EventHandler DeviceChanged;

        event EventHandler DriveCustomizationChanged;
    }
}
