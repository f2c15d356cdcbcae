/*
 * Wraps one ITargetDescription given to the constructor and returns it unchanged through a
 * read-only property.
 */
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    class DeviceNodeEventArgs
    {
        private ITargetDescription _description;

        internal DeviceNodeEventArgs(ITargetDescription description)
        {
            _description = description;
        }

        internal ITargetDescription DeviceDescription
        {
            get { return _description; }
        }
    }
}
