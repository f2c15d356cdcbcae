/*
 * Sends a record write through the online services and hands the completed command back to the
 * caller. WriteRecordData stores the callback and sends with RecordDataWriteServiceFinished as the
 * completion handler. That handler copies the service error onto the command, closes the service,
 * and passes the command itself, not a result object, to the callback. Unlike the read, a refused
 * send only closes the service and returns false, without calling the callback.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    class RecordDataWriteService
    {
        private RecordDataWriteCallback callback;
        private ProfinetServices _service = new ProfinetServices();
 
        internal RecordDataWriteService(ProfinetServices service)
        {
            this._service = service;
        }

        internal bool WriteRecordData(RecordDataWriteCommand cmd, RecordDataWriteCallback callback) 
        {
            this.callback = callback;

            try
            {
                if (SystemInstances.Engine.Projects.PrimaryProject != null)
                {
                    if (_service.SendRecordDataWriteService(cmd, RecordDataWriteServiceFinished))
                        return true;
                    else
                        _service.CloseService();
                }
            }
            catch (Exception ex)
            {
                _service.CloseService();
                throw ex;
            }

            return false;
        }

        /// <summary>
        /// The service is closed even when no command can be recovered, and in that case the
        /// callback is not called. Callers read the outcome from cmd.error.
        /// </summary>
        public void RecordDataWriteServiceFinished(IAsyncResult result)
        {
            RecordDataWriteCommand cmd = null;

            if (result != null)
            {
                ProfinetOnlineService service = result.AsyncState as ProfinetOnlineService;

                if (service != null)
                {
                    cmd = service.service as RecordDataWriteCommand;
                    cmd.error = service.Error;
                }
            }

            if (_service != null)
            {
                _service.CloseService();
            }

            if(cmd != null)
            {
                callback(cmd);
            }
        }
    }
}
