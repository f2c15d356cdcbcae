/*
 * Defines the message category that the DeviceNet checks clear and fill in the message storage,
 * shown as "DeviceNet" and without an icon.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    /// <summary>
    /// Class DeviceNetMessageCategory
    /// </summary>
    [TypeGuid("{FDCDDAA5-15A5-49a2-89B0-C0DC3B0C93ED}")]
    public class DeviceNetMessageCategory : IMessageCategory
    {
        private static DeviceNetMessageCategory s_instance;

        /// <summary>
        /// Created on first access and reused after that, so ClearMessages and AddMessage receive
        /// the same instance; creation is not locked.
        /// </summary>
        public static DeviceNetMessageCategory Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new DeviceNetMessageCategory();
                return s_instance;
            }
        }

        public string Text
        {
            get { return "DeviceNet"; }
        }

        public Icon Icon
        {
            get { return null; }
        }
    }
}
