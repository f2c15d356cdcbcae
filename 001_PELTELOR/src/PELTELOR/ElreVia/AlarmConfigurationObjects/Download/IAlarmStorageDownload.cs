/*
 * Contract for transferring alarm storage to an online device, reporting progress through a
 * callback.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download
{
    internal interface IAlarmStorageDownload
    {
        void Perform(IOnlineDevice3 onlineDevice, IProgressCallback cb);
        string AlarmStorageFileName { get; }
        System.IO.FileStream GetFileStream();
    }
}
