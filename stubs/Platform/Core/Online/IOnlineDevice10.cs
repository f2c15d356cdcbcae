// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice10 : IOnlineDevice9
    {
        Guid DeviceObjectGuid { get; }

        void ReadApplicationList(out string[] stAppNames, out ApplicationState[] appStates);
    }
}
