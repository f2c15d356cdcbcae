// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Storage
{
    public class AbstractAlarmClassObject
    {
        public object NotificationActions { get; set; }

        public void RemoveNotificationActionAt(int arg0)
        {
            throw new NotImplementedException();
        }
    }
}
