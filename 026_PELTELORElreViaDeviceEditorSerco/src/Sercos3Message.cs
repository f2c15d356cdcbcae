using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;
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
