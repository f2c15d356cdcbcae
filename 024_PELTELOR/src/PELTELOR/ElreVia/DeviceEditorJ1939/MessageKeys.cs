/*
 * Names the message key both J1939 connector editors use to report exceptions.
 */
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public abstract class MessageKeys
    {
        protected MessageKeys() { }

        public static readonly string ExceptionMessage = "ExceptionMessage";
    }
}
