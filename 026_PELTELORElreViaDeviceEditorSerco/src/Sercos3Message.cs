using System;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class Sercos3Message
    {
        public Sercos3Message(string stMessage, Severity error, Guid empty, long lPositionId)
        {
        }
    }
}
