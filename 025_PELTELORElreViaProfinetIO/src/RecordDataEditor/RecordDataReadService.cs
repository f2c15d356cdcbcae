/*
 * Reads a PROFINET record through the online services and turns the raw reply into a result
 * object. It also parses IEC duration and number text for a given reference type. ReadRecordData
 * stores the caller's callback and sends the command with RecordDataReadServiceFinished as its
 * completion handler. That handler closes the service, builds a RecordDataReadResult from the
 * command's bytes, and may resend once with the other instance ID before it calls the callback.
 * The callback field is shared between the send and its completion, so a second read started
 * before the first completes replaces the callback the first one reports to.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.ProfinetIO.GSDML;


namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    /// <summary>
    /// Converts text into typed values according to the RefTypeEnumT it was built with.
    /// </summary>
    class IECValue
    {
        private RefTypeEnumT dataType;

        internal IECValue(RefTypeEnumT dataType)
        {
            this.dataType = dataType;
        }

        /// <summary>
        /// Adds an IEC duration prefix to the text, scans the first token as a long duration, and
        /// divides the scanned value by 100 to get TimeSpan ticks.
        /// </summary>
        internal TimeSpan ReadTimeSpan(string stValue)
        {
            string valueString = string.Empty;

            if (dataType == RefTypeEnumT.NetworkTimeDifference)
                valueString = "LTIME#" + stValue; //as defined by PNIO specification for LTIME ... Network Time Difference
            else
                valueString = "T#" + stValue;

            IScanner scanner = SystemInstances.LanguageModelMgr.CreateScanner(valueString, false, false, false, false);
            IToken tok = null;
            scanner.GetNext(out tok);

            ulong lwTimeResult = 0;
            bool ov = false;
            scanner.GetLDuration(tok, ref lwTimeResult, ref ov);

            // The scanned value is cast to Int64 before dividing. For example, a scanned value of
            // 1,000,000 becomes 10,000 ticks, which is 1 ms.
            TimeSpan resultTimeSpan = new TimeSpan((Int64)lwTimeResult / 100);

            // Note: this is one place where milliseconds are not 
            //       input/output as values, but as a TimeSpan

            return resultTimeSpan;
        }

        /// <summary>
        /// Parses the text with the IEC converter, as a real for Double and Single type codes and
        /// as an integer otherwise, and then converts the parsed value to the type code of
        /// dataType. It returns true with conv set on success, and false with conv null otherwise.
        /// </summary>
        internal bool TryConvertNumber(string stValue, out IConvertible conv)
        {
            TypeCode code = ValueRef.GetTypeCode(dataType);
            TypeClass tc = ValueRef.GetIECTypeClass(code);
            IConverterFromIEC converter = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
            object retValue = null;
            TypeClass tcResult;

            try
            {
                // DOUBLE and REAL must be converted to minimal accuracy ---
                if (code == TypeCode.Double || code == TypeCode.Single)
                    converter.GetReal(stValue, out retValue, out tcResult);
                else
                    converter.GetInteger(stValue, out retValue, out tcResult);
            }
            catch (Exception)
            {
            }

            // If parsing threw, retValue is still null, and ChangeType throws for a numeric type
            // code, so the method returns false. A parsed value that is out of range for the
            // target type also ends here as false.
            try
            {
                retValue = Convert.ChangeType(retValue, code);

                conv = retValue as IConvertible;
                return true;
            }
            catch (Exception)
            {
            }


            conv = null;

            return false;
        }

    }

    /// <summary>
    /// Links one ReadRecordData call to its asynchronous completion through the callback field.
    /// </summary>
    class RecordDataReadService
    {
        private RecordDataReadCallback callback;
        private ProfinetServices _service;

        internal RecordDataReadService(ProfinetServices service)
        {
            this._service = service;
        }
      
        /// <summary>
        /// Stores the callback before sending, because the completion handler reads it. Returns
        /// false when there is no primary project or the send is refused; in both refused cases the
        /// service is closed, and a refused send is reported to the callback as failed.
        /// </summary>
        internal bool ReadRecordData(RecordDataReadCommand cmd, RecordDataReadCallback callback) 
        {
            this.callback = callback;

            try
            {
                if (SystemInstances.Engine.Projects.PrimaryProject != null )
                {
                    if (_service.SendRecordDataReadService(cmd, RecordDataReadServiceFinished))
                        return true;
                    else
                    {
                        _service.CloseService();
                        callback(RecordDataReadResult.CreateFailed(Strings.ErrorFailedSendingRequest));
                    }
                }
            }
            catch(Exception ex)
            {
                // The service is closed before the exception is passed on to the caller.
                _service.CloseService();
                throw ex;
            }

            return false;
        }

        /// <summary>
        /// Closes the service on every path before it calls the callback. If result is null, or its
        /// AsyncState is not a ProfinetOnlineService, the callback is not called at all.
        /// </summary>
        public void RecordDataReadServiceFinished(IAsyncResult result)
        {
            RecordDataReadCommand cmd = null;

            if (result != null)
            {
                ProfinetOnlineService service = result.AsyncState as ProfinetOnlineService;

                if ( service != null)
                {
                    // A service exception is reported to the callback here, and processing ends.
                    if (service.ServiceException != null)
                    {
                        RecordDataReadResult ret = new RecordDataReadResult();
                        ret.ServiceException = service.ServiceException;
                        if (_service != null)
                            _service.CloseService();
                        callback(ret);
                        return;
                    }

                    // The sent command is recovered from the service object. Its Error value is
                    // copied onto the command so that the RecordDataReadResult constructor can
                    // check cmd.error.
                    cmd = service.service as RecordDataReadCommand;
                    cmd.error = service.Error;
                }
            }

            if (_service != null)
            {
                _service.CloseService();
            }

            if (cmd != null)
            {
                // When the status is 0xC00C0061 and Pnio is zero, the constructor has already set
                // error to the stack message. If no resend happens, the callback receives that
                // failed result.
                RecordDataReadResult result1 = new RecordDataReadResult(cmd);
                
                //retry one time ---
                //if error pnio status 0xA0     0xFF   0x08   0x00 (2P-Device was changed)
                //or 2P-BFRBs are not the same, retry reading ...
                //result1.header contains the correct BFRB
                if (result1.header != null && result1.header.Status == 0xC00C0061) 
                { 
                    if (cmd.retry == true)
                    {
                        // Flips the instance ID: 0 becomes 1, and any other value becomes 0.
                        cmd.retry = false;
                        //if slot0 --> first BFRB was used... change to 2nd BFRB and repeat
                        if (cmd.InstanceID == 0)
                            cmd.InstanceID = 1;
                        else
                            cmd.InstanceID = 0;
                        
                        // The same handler is passed again, so the retried read completes through
                        // this method and cannot retry a second time. A refused retry reports the
                        // first result.
                        if (_service.SendRecordDataReadService(cmd, RecordDataReadServiceFinished))
                            return;
                    }
                }
                // Reached for every completion that is not resent. That includes successes, other
                // errors, and the second try after a retry.
                callback(result1);
            }
        }
    }

    /// <summary>
    /// Holds the outcome of a read. On success, header and recordData are set. On failure, error is
    /// true and errorMessage explains why. header may still be set when the device answered with an
    /// error status.
    /// </summary>
    class RecordDataReadResult
    {
        internal RecordDataReadCommand cmd;
        private Exception _ServiceException;
        internal RecordDataReadResponseHeader header;
        internal ByteData recordData;
        
        internal bool error;
        internal string errorMessage;

        /// <summary>
        /// Setting a non-null exception also sets error and copies the exception's message. Setting
        /// null leaves any earlier error state unchanged.
        /// </summary>
        public Exception ServiceException 
        { 
            get 
            { 
                return _ServiceException; 
            }
            
            set 
            {
                _ServiceException = value;
                if (_ServiceException != null)
                {
                    error = true;
                    errorMessage = _ServiceException.Message;
                }
            }
        }

        internal RecordDataReadResult()
        {   
        }
      
        internal RecordDataReadResult(RecordDataReadCommand cmd)
        {
            this.cmd = cmd;

            // Responses shorter than 32 bytes or with a transport error leave header and
            // recordData null and set error.
            if (cmd.error == 0 && cmd.bytes.Length >= RecordDataReadResponseHeader.HEADER_LENGTH)
            {
                // The header is read in big-endian order. After Read, data.Pos serves as the
                // offset where the payload starts.
                ByteData data = new ByteData(cmd.bytes, TargetByteOrder.BigEndian);
                header = RecordDataReadResponseHeader.Read(data);

                // A nonzero Status with a zero Pnio is a stack-level error. A nonzero Pnio takes
                // precedence over Status, and its message is wrapped with the slot, subslot and
                // index.
                if (header.Status != 0 && header.Pnio == 0)
                {
                    error = true;
                    errorMessage = GetStackError(header.Status);
                    return;
                }

                //pnio status ---
                if (header.Pnio != 0)
                {
                    error = true;
                    PNIOStatus pnioStatus = new PNIOStatus(header.Pnio);
                    errorMessage = PNIOStatus.CreateErrorMessage(pnioStatus);
                    errorMessage = string.Format(Strings.ScanGetIMData_StackError, header.Slot, header.SubSlot, header.Index, errorMessage);
                    return;
                }

                if (header.Status == 0 && header.Pnio == 0)
                {
                    // The length is compared in long arithmetic against the bytes left after the
                    // header. For example, with 40 bytes received and Pos at 32, available is 8: a
                    // DataLength of 10 fails, and a DataLength of 8 copies everything.
                    long dataLength = header.DataLength;
                    long available = (long)cmd.bytes.Length - (long)data.Pos;
                    if (dataLength < 0 || dataLength > available)
                    {
                        error = true;
                        errorMessage = "Record data length exceeds the received data.";
                        return;
                    }

                    byte[] values = new byte[header.DataLength];
                    Array.Copy(cmd.bytes, data.Pos, values, 0, header.DataLength);//remaining data
                    // The payload is wrapped as little-endian, unlike the big-endian header.
                    recordData = new ByteData(values, TargetByteOrder.LittleEndian);
                }
            }
            else
            {
                error = true;
                errorMessage = String.Format("Record data read failed (error {0}, {1} bytes received).", cmd.error, cmd.bytes == null ? 0 : cmd.bytes.Length);
            }
        }

        /// <summary>
        /// Maps three known stack codes to fixed texts. Any other code is formatted as eight hex
        /// digits; for example, 0xC00C0001 gives "Stack reported error 0xC00C0001".
        /// </summary>
        internal static string GetStackError(UInt32 status)
        {
            string error = string.Empty;
            switch (status)
            {
                case 0xC00C0032:
                    error = "Slave not projected !";
                    break;

                case 0xC00C0056:
                    error = "Service failed: Slave is not in cyclic data exchange !";
                    break;

                case 0xC00C0061:
                    error = "The acyclic service failed.";
                    break;

                default:
                    error = String.Format("Stack reported error 0x{0:X8}", status);
                    break;
            }

            return error;
        }
        
        /// <summary>
        /// Used for failures that have no response, so cmd, header and recordData all stay null.
        /// </summary>
        internal static RecordDataReadResult CreateFailed(string errorMessage)
        {
            RecordDataReadResult result = new RecordDataReadResult();
            result.error = true;
            result.errorMessage = errorMessage;
            return result;
        }

    }
}
